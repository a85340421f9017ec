/*
 * Declares a context menu item for hyperlinks in the editor's design mode. It ties the "a" element
 * to the Link Properties pop-up, a link icon and a fixed tooltip. DesignModePopupItem supplies the
 * rest of the behaviour and reads these overrides, so this class only provides the values.
 */
using System.ComponentModel;
using System.Web.UI;
using Obout.Ajax.UI.HTMLEditor.Popups;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    /// <summary>
    /// Represents a context menu item related to hyperlinks.
    /// Opens the Link Properties pop-up.
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.EditLinkItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
    [ParseChildren(false)]
    public class EditLinkItem : DesignModePopupItem
    {
        /// <summary>
        /// Gets the name of the element represented by the context menu control.
        /// </summary>
        public sealed override string ElementTagName
        {
            get
            {
                // Sealed, so no subclass can point this item at an element other than the anchor
                // tag.
                return "a";
            }
        }

        /// <summary>
        /// Gets the image src for the pop-up item.
        /// </summary>
        protected override string ImageSrc
        {
            get
            {
                return ResourceManager.GetContextMenuImage(ContextMenuImage.Link);
            }
        }

        /// <summary>
        /// Gets or sets the Popup the context menu item will open.
        /// </summary>
        public override Popups.Popup RelatedPopup
        {
            get
            {
                // Creates the pop-up lazily on the first read when none was assigned, then returns
                // whatever the base property holds, so an assigned pop-up is kept rather than
                // replaced.
                if (base.RelatedPopup == null)
                {
                    base.RelatedPopup = new LinkProperties();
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
                return "Edit link";
            }
        }
    }
}
