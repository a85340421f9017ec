/*
 * Defines a menu item whose type tag is set to SlideMenuItemType.Child when it is constructed.
 */
namespace DrameTec.SlideMenu
{
    public class Child : SlideMenuItem
    {
        public Child()
        {
            base._itemType = SlideMenuItemType.Child;
        }
    }
}
