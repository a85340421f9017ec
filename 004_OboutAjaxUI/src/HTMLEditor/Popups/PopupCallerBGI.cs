using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{

    /// <summary>
    /// Base class for the Buttons that open other popups
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupCallerBGI", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public abstract class PopupCallerBGI : PopupBGIButton
    {
        Popup _ownerPopup;

        /// <summary>
        /// The Popup that this control is attached to
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract Popup RelatedPopup
        {
            get;
        }

        /// <summary>
        /// The default text to be displayed on this control
        /// </summary>
        protected abstract string DefaultText
        {
            get;
        }

        /// <summary>
        /// The default constructor
        /// </summary>
        /// <param name="ownerPopup">the Popup that this control is attached to</param>
        public PopupCallerBGI(Popup ownerPopup)
            : base()
        {
            _ownerPopup = ownerPopup;
        }

        /// <summary>
        /// Returns the Text for this control
        /// </summary>
        public override string Text
        {
            get
            {
                if (base.Text.Length > 0)
                    return base.Text;
                else
                    return _ownerPopup.internalGetButton(this.Name, DefaultText);
            }
        }

        /// <summary>
        /// Returns the ClientId of the owner popup
        /// </summary>
        [Browsable(false)]
        [ExtenderControlProperty]
        [ClientPropertyName("ownerPopupClientID")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string OwnerPopupClientID
        {
            get
            {
                return _ownerPopup.ClientID;
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeOwnerPopupClientID()
        {
            return IsRenderingScript;
        }


        /// <summary>
        /// overrides this method to define the client properties of this clientControl
        /// </summary>
        /// <param name="descriptor">The ScriptComponentDescriptor object that handles the client components mechanism.</param>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);

            if (RelatedPopup != null && !IsDesign)
            {
                this.RelatedPopup.PopupHolder = _ownerPopup.PopupHolder;

                descriptor.AddProperty("relatedPopupClassName", RelatedPopup.GetType().AssemblyQualifiedName);
                descriptor.AddProperty("popupIdentity", RelatedPopup.Identity);

                if (RelatedPopup.PopupHolder != null)
                {
                    if (!string.IsNullOrEmpty(RelatedPopup.PopupHolder.ClientID))
                    {
                        descriptor.AddProperty("popupHolderId", RelatedPopup.PopupHolder.ClientID);
                    }
                    else
                    {
                        RelatedPopup.PopupHolder.AddLateBindControlIDs(base.ClientID);
                    }
                }
            }
        }
    }
}
