using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.ListBox
{
    [ToolboxItem(false)]
    public class ListBoxItemTemlateContainer : WebControl, INamingContainer
    {
        private ListBoxItem _item;

        public ListBoxItemTemlateContainer(ListBoxItem item)
        {
            _item = item;
        }

        /// <summary>
        /// Gets the item to which this template is bound.
        /// </summary>
        public ListBoxItem Item
        {
            get
            {
                return _item;
            }
        }
    }
}
