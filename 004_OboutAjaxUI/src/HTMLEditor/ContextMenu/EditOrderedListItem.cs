/*
 * Declares a design-mode context menu item for numbered lists. It binds the "ol" element to the
 * Ordered List Properties pop-up, the list icon and a fixed tooltip. DesignModePopupItem does the
 * remaining work and reads these overrides.
 */
using System.ComponentModel;
using System.Web.UI;
using Obout.Ajax.UI.HTMLEditor.Popups;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    /// <summary>
    /// Represents a context menu item related to ordered lists.
    /// Opens the Ordered List Properties pop-up.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(false)]
    public class EditOrderedListItem : DesignModePopupItem
    {
        /// <summary>
        /// Gets the name of the element represented by the context menu control.
        /// </summary>
        public sealed override string ElementTagName
        {
            get
            {
                // Sealed, so subclasses cannot retarget this item to another element.
                return "ol";
            }
        }

        /// <summary>
        /// Gets the image src for the pop-up item.
        /// </summary>
        protected override string ImageSrc
        {
            get
            {
                // Looks up the icon by the List enum value through ResourceManager rather than by
                // a fixed path.
                return ResourceManager.GetContextMenuImage(ContextMenuImage.List);
            }
        }

        /// <summary>
        /// Gets or sets the Popup the context menu item will open.
        /// </summary>
        public override Popups.Popup RelatedPopup
        {
            get
            {
                // The pop-up is built on the first read only when none was assigned, and an
                // assigned one is returned unchanged.
                if (base.RelatedPopup == null)
                {
                    base.RelatedPopup = new OrderedListProperties();
                }

                return base.RelatedPopup;
            }
        }

        /// <summary>
        /// Gets the default tooltip that will be activated when the mouse pointer hovers over the control.
        /// </summary>
        public override string DefaultToolTip
        {
            get
            {
                return "Ordered list properties";
            }
        }
    }
}
