using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// base class for the browse buttons
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.BrowseButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public abstract class BrowseButton : PopupCallerBGI
    {
        #region Constructors

        /// <summary>
        /// Constructs a new instance of BrowseButton
        /// </summary>
        /// <param name="ownerPopup"></param>
        public BrowseButton(Popup ownerPopup)
            : base(ownerPopup)
        { }

        #endregion

        /// <summary>
        /// Has the value "browse" for this class
        /// </summary>
        public override string Name
        {
            get
            {
                return "browse";
            }
        }


        protected override string DefaultText
        {
            get { return "Browse"; }
        }

    }

    /// <summary>
    /// Browse button that opens the given related popup.
    /// </summary>
    [ToolboxItem(false)]
    public class CommonBrowseButton : BrowseButton
    {
        Popup _relatedPopup;

        /// <summary>
        /// Constructs a new instance of CommonBrowseButton
        /// </summary>
        /// <param name="ownerPopup"></param>
        public CommonBrowseButton(Popup ownerPopup, Popup relatedPopup)
            : base(ownerPopup)
        {
            _relatedPopup = relatedPopup;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Popup RelatedPopup
        {
            get { return _relatedPopup; }
        }

    }
}
