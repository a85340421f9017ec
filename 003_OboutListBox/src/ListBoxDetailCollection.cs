/*
 * A typed list of ListBox controls that adds nothing to Collection<ListBox>.
 */
using System.Web.UI;
using System.Collections.ObjectModel;

namespace Obout.ListBox
{
    public class ListBoxDetailCollection : Collection<ListBox>
    {
        #region Constructors

        public ListBoxDetailCollection()
        {
        }

        #endregion
    }
}
