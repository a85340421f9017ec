using System.Resources;
using System.Timers;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;

namespace DrameTec.SlideMenu
{
    /// <summary>
    /// Need for handling <parent> tags. Derived from SlideMenuItem.
    /// </summary>
    public class Parent : SlideMenuItem
    {
        public Parent()
        {
            _itemType = SlideMenuItemType.Parent;
        }
    }
}
