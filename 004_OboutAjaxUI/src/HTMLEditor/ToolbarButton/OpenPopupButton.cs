/*
 * Defines OpenPopupButton, the abstract base for buttons tied to a popup. Setting RelatedPopupType
 * stores the name in view state, resolves it to a type and creates a popup instance. If an earlier
 * popup with a holder was attached, the new popup and all its nested popups join that holder. When
 * the component is described, the popup's type name, identity and holder ID go to the client, or
 * the button registers for late binding if the holder has no client ID yet.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// OpenPopupButton
    /// </summary>
    [
    RequiredScript(typeof(CommonToolkitScripts)),
    ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.OpenPopupButton",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    ParseChildren(true),
    PersistChildren(false)
    ]
    public abstract class OpenPopupButton : ImageButton
    {
        #region Properties
        /// <summary>
        /// Contains a reference to the associated popup to open/close
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)    
        ]
        public virtual Obout.Ajax.UI.HTMLEditor.Popups.Popup RelatedPopup
        {
            get
            {
                // Returns the backing field as is. ColorButton overrides this getter to create a
                // popup on first read.
                return _relatedPopup;
            }
            protected set
            {
                _relatedPopup = value;
            }
        }

        /// <summary>
        /// Assembly-qualified name of the associated popup's type
        /// </summary>
        [
        Category("Apperance"),
        Description("Assembly-qualified name of the associated popup's type"),
        DefaultValue("")
        ]
        public virtual string RelatedPopupType
        {
            get
            {
                return (string)(ViewState["RelatedPopupType"] ?? "");
            }
            set
            {
                ViewState["RelatedPopupType"] = value;

                Type popupType = null;
                try
                {
                    // Type.GetType returns null instead of throwing when an assembly-qualified
                    // name is not found, so the null check below is needed in addition to the
                    // catch.
                    popupType = Type.GetType(value);
                }
                catch (Exception ex)
                {
                    throw new Exception("'" + value + "' type: " + ex.Message);
                }

                if (popupType == null)
                {
                    throw new Exception("'" + value + "' type is not found");
                }

                Obout.Ajax.UI.HTMLEditor.Popups.Popup popup = null;
                try
                {
                    // Requires a public parameterless constructor. The as-cast yields null rather
                    // than an exception when the created object is not a Popup, and the next check
                    // reports that case.
                    popup = Activator.CreateInstance(popupType) as Obout.Ajax.UI.HTMLEditor.Popups.Popup;
                }
                catch (Exception ex)
                {
                    throw new Exception("'" + value + "' type: " + ex.Message);
                }

                if (popup == null)
                {
                    throw new Exception("'" + value + "' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.Popup'");
                }

                // Reads the field, not the RelatedPopup property, and does so before the
                // assignment below, so the holder comes from the previously attached popup. For
                // ColorButton, the lazily created default is seen here only if its getter has
                // already run.
                if (_relatedPopup != null && _relatedPopup.PopupHolder != null)
                {
                    popup.PopupHolder = _relatedPopup.PopupHolder;
                    popup.PopupHolder.AddPopup(popup);
                    popup.EnsureChildControls(this.Page);
                    // divePopup registers the new popup and, recursively, each of its inner popups
                    // with the same holder, preparing each one's child controls against this page.
                    divePopup(popup, popup.PopupHolder);
                }

                // When there is no earlier popup or it has no holder, the new popup is attached
                // without a holder.
                RelatedPopup = popup;
            }
        }
        #endregion

        #region Overriden properties

        #region ActiveModes


        /// <summary>
        /// Contains modes of HTML Editor in which this toolbar button is enabled
        /// </summary>
        public override Collection<ActiveModeType> ActiveModes
        {
            get
            {
                return new Collection<ActiveModeType>() { ActiveModeType.Design };
            }
        }
        #endregion

        #region DefaultToolTip

        /// <seealso cref="M:ToolbarButton.DefaultToolTip"/>
        public override string DefaultToolTip
        {
            get
            {
                return "";
            }
        }
        #endregion
        #endregion

        #region Overriden methods
        #region DescribeComponent

        /// <seealso cref="SelectingControl.DescribeComponent"/>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);

            if (RelatedPopup != null && !IsDesign)
            {
                descriptor.AddProperty("relatedPopupClassName", RelatedPopup.GetType().AssemblyQualifiedName);
                descriptor.AddProperty("popupIdentity", RelatedPopup.Identity);

                if (RelatedPopup.PopupHolder != null)
                {
                    // If the holder has no ClientID yet, the button adds its own ClientID to the
                    // holder's late-bind list instead of sending popupHolderId.
                    if (!string.IsNullOrEmpty(RelatedPopup.PopupHolder.ClientID))
                    {
                        descriptor.AddProperty("popupHolderId", RelatedPopup.PopupHolder.ClientID);
                    }
                    else
                    {
                        RelatedPopup.PopupHolder.AddLateBindControlIDs(this.ClientID);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Private methods
        private void divePopup(Obout.Ajax.UI.HTMLEditor.Popups.Popup popup, PopupHolder popupHolder)
        {
            popupHolder.AddPopup(popup);
            popup.EnsureChildControls(this.Page);

            // Works depth-first: a popup is registered before its inner popups, and each inner
            // popup's own inner popups are handled before its next sibling.
            foreach (Obout.Ajax.UI.HTMLEditor.Popups.Popup p in popup.InnerPopups)
            {
                divePopup(p, popupHolder);
            }
        }
        #endregion

        #region Data
        private Obout.Ajax.UI.HTMLEditor.Popups.Popup _relatedPopup;
        #endregion
    }
}
