/*
 * Supplies the Flash popup's browse button, which differs from its base button only in the popup
 * it opens: a FlashBrowser created the first time RelatedPopup is read and returned on every later
 * read.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    using System.ComponentModel;
    using System.Web.UI;

    /// <summary>
    /// Represents the Browse Button behavior for the Flash popup.
    /// </summary>
    [ToolboxItem(false)]
    public class FlashBrowseButton : BrowseButton
    {
        /// <summary>
        /// Initializes a new instance of the FlashBrowseButton class.
        /// </summary>
        /// <param name="ownerPopup">The popup that contains the current BrowseButton instance.</param>
        public FlashBrowseButton(Popup ownerPopup)
            : base(ownerPopup)
        { }

        /// <summary>
        /// Gets the popup to be launched when the user presses the BrowseButton.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public sealed override Popup RelatedPopup
        {
            get
            {
                // Lazy creation gives one FlashBrowser per button instance, and the sealed
                // override means subclasses cannot swap in another popup.
                if (this._relatedPopup == null)
                {
                    this._relatedPopup = new FlashBrowser();
                }

                return this._relatedPopup;
            }
        }

        private Popup _relatedPopup;
    }
}
