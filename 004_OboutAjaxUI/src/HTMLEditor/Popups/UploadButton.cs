/*
 * Builds the image button that opens an upload-file popup from a gallery manager. The constructor
 * links the button to that popup and derives a description-field flag from the owner's
 * DescriptionExtension. The flag is copied onto the popup and also sent to the client component as
 * showDescriptionField.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;


namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Summary description for UploadButton
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.UploadButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ParseChildren(true), PersistChildren(false), ToolboxItem(false)]
    public class UploadButton : PopupCallerImage
    {
        private Popup _relatedPopup;
        /// <summary>
        /// The default of true is always replaced in the constructor.
        /// </summary>
        private bool _ShowDescriptionField = true;
        
        public UploadButton(GalleryManager ownerPopup, UploadFilePopup relatedPopup)
            : base(ownerPopup)
        {
            RelatedPopup = relatedPopup; 
            // An empty extension (length 0) turns the field off, and any non-empty value turns it
            // on. DescriptionExtension must not be null here.
            _ShowDescriptionField = ownerPopup.DescriptionExtension.Length > 0;
            // Keeps the popup's flag the same as the button's, so both sides show or hide the
            // field together.
            relatedPopup.ShowDescriptionField = _ShowDescriptionField;
        }
                
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]        
        public override Popup RelatedPopup
        {
            get
            {
                return _relatedPopup;
            }
            // An internal setter lets only code in this assembly repoint the button.
            internal set {
                _relatedPopup = value;
            }
        }
        
        protected override string BaseImageName
        {
            get
            {
                return ("UploadButton");
            }
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // Adds the flag for the client component before the base class adds its own
            // properties.
            descriptor.AddProperty("showDescriptionField", this._ShowDescriptionField);
            base.DescribeComponent(descriptor);
        }
        
        protected override void OnPreRender(EventArgs e)
        {
            // Set before the base pre-render step runs.
            this.Attributes.Add("align", "middle");
            base.OnPreRender(e);
        }

    }
}
