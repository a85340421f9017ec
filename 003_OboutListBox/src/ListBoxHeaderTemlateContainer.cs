using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.ListBox
{
    [ToolboxItem(false)]
    public class ListBoxHeaderTemlateContainer : WebControl, INamingContainer
    {
        private ListBox _parent;

        public ListBoxHeaderTemlateContainer(ListBox parent)
        {
            _parent = parent;
        }
    }
}
