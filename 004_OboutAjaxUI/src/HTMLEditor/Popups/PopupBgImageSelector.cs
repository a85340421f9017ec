using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{

    /// <summary>
    /// Button that opens the background image popup
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupBgImageSelector", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class PopupBgImageSelector : PopupCallerBGI
    {
        Popup _relatedPopup;

        /// <summary>
        /// Constructs a new instance of PopupBgImageSelector
        /// </summary>
        /// <param name="ownerPopup"></param>
        public PopupBgImageSelector(Popup ownerPopup)
            : base(ownerPopup)
        { }

        /// <summary>
        /// The popup window that is related to this control 
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public sealed override Popup RelatedPopup
        {
            get
            {
                if (_relatedPopup == null)
                {

                    this._relatedPopup = new BgImageProperties();
                }
                return this._relatedPopup;
            }
        }

        protected override string DefaultText
        {
            get { return "Not set"; }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            (this.TextSpan.Parent as TableCell).CssClass = "oae_popup_nobgibutton";
        }

    }
}
