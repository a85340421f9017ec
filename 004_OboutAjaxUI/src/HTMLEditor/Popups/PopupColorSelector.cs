/*
 * Provides a color-selector button for editor popups. Its related popup is a ColorPickerPopup,
 * built on first access and then cached. The button shows Not set as its default text. After the
 * base builds its child controls, the cell around the text span gets the oae_popup_nobgibutton
 * class.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupColorSelector", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ToolboxItem(false)]
    public class PopupColorSelector : PopupCallerBGI
    {

        /// <summary>
        /// Hides the base class field of the same name, so the cached ColorPickerPopup is kept
        /// here.
        /// </summary>
        private new Popup _relatedPopup = null;

        public PopupColorSelector(Popup ownerPopup)
            : base(ownerPopup)
        {

        }


        /// <summary>
        /// Gets the related popup
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public sealed override Popup RelatedPopup
        {
            get
            {
                if (this._relatedPopup == null)
                {
                    this._relatedPopup = new ColorPickerPopup();
                }
                return this._relatedPopup;
            }
        }

        protected override string DefaultText
        {
            get
            {
                return "Not set";
            }
        }



        protected override void CreateChildControls()
        {
            // The base call runs first so that TextSpan has a parent when the next statement reads
            // it. If that parent is not a TableCell, the as-cast yields null and setting CssClass
            // throws a NullReferenceException.
            base.CreateChildControls();

            (this.TextSpan.Parent as TableCell).CssClass = "oae_popup_nobgibutton";


        }
    }
}
