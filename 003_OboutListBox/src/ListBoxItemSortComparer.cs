using System;
using System.Collections;

namespace Obout.ListBox
{
    /// <summary>
    /// Orders ListBoxItems by their text, ignoring case.
    /// </summary>
    public class ListBoxItemSortComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return String.Compare(((ListBoxItem)x).Text, ((ListBoxItem)y).Text, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
