/*
 * Supplies a browse button whose related popup is an ImageBrowser. The ImageBrowser is created the
 * first time RelatedPopup is read and reused after that.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ToolboxItem(false)]
    public class ImageBrowseButton : BrowseButton
    {

        /// <summary>
        /// Hides the base class field of the same name, so the lazily built ImageBrowser is stored
        /// here and not in the base field.
        /// </summary>
        private new Popup _relatedPopup = null;

		public ImageBrowseButton(Popup ownerPopup)
            : base(ownerPopup)
        {
            
        }

        /// <summary>
        /// Gets the related popup
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override Popup RelatedPopup
        {
            get
            {
                if (this._relatedPopup == null)
                {                    
                    this._relatedPopup = new ImageBrowser();
                }
                return this._relatedPopup;
            }
        }

        
    }
}
