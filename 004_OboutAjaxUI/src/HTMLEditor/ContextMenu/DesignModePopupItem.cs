/*
 * Gives a context-menu item a dialog popup. The popup comes either from a subclass's RelatedPopup
 * getter or from reflection on the type name assigned to RelatedPopupType. When the current popup
 * already sits in a holder, a replacement joins that same holder together with every nested inner
 * popup, depth first. DescribeComponent then adds the popup's type name, identity and holder id to
 * the client descriptor.
 */
using System;
using Obout.Ajax.UI.HTMLEditor.Popups;
using Obout.Ajax.UI.HTMLEditor;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Holder's item with associated popup (dialog) window
	/// </summary>
	public abstract class DesignModePopupItem : DesignModeItem {
		/// <summary>
		/// The RelatedPopupType setter reads this field directly. A default popup from a subclass
		/// getter is therefore seen there only if that getter has already run.
		/// </summary>
		Popup _relatedPopup;

		/// <summary>
		/// The setter is protected, so outside code can change the popup only through
		/// RelatedPopupType.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		/// <summary>
		/// Popup associated with this item
		/// </summary>
		public virtual Popup RelatedPopup {
			get {
				return _relatedPopup;
			}
			protected set {
				_relatedPopup = value;
			}
		}

		[Category("Apperance"), Description("Assembly-qualified name of the associated popup's type")]
		[DefaultValue("")]
		public virtual string RelatedPopupType {
			get {
				// Yields an empty string when no name has been stored.
				return (string)(ViewState["RelatedPopupType"] ?? "");
			}
			set {
				// The name is stored in view state before any check, so it stays there even when
				// one of the exceptions below is thrown.
				ViewState["RelatedPopupType"] = value;
				Type type = null;
				try {
					// A null or malformed name throws and is rewrapped here. An unknown name makes
					// this call return null, which the next check catches. Only the message of the
					// original exception is kept.
					type = Type.GetType(value);
				} catch (Exception e) {
					throw new Exception("'" + value + "' type: " + e.Message);
				}
				if (type == null) {
					throw new Exception("'" + value + "' type is not found");
				}
				Popup popup = null;
				try {
					// The type needs a public parameterless constructor. A type that is not a
					// Popup gives null through the as cast.
					popup = Activator.CreateInstance(type) as Popup;
				} catch (Exception e) {
					throw new Exception("'" + value + "' type: " + e.Message);
				}
				if (popup == null) {
					throw new Exception("'" + value + "' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.Popup'");
				}
				// The new popup joins a holder only when the current popup is already in one;
				// otherwise it is just stored.
				if (_relatedPopup != null && _relatedPopup.PopupHolder != null) {
					popup.PopupHolder = _relatedPopup.PopupHolder;
					popup.PopupHolder.AddPopup(popup);
					popup.EnsureChildControls(Page);
					divePopup(popup, popup.PopupHolder);
				}
				RelatedPopup = popup;
			}
		}

		/// <summary>
		/// Adds a popup to the holder and builds its child controls against the page, then repeats
		/// for each inner popup, so the whole tree is registered. InnerPopups must not lead back to
		/// an ancestor, or the recursion never ends.
		/// </summary>
		private void divePopup(Popup popup, PopupHolder popupHolder) {
			popupHolder.AddPopup(popup);
			popup.EnsureChildControls(Page);
			foreach (Popup innerPopup in popup.InnerPopups) {
				divePopup(innerPopup, popupHolder);
			}
		}

		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor) {
			base.DescribeComponent(descriptor);
			// Nothing about the popup is added in design mode or when there is no popup.
			if (RelatedPopup != null && !IsDesign) {
				descriptor.AddProperty("relatedPopupClassName", RelatedPopup.GetType().AssemblyQualifiedName);
				if (RelatedPopup.Identity.Length > 0) {
					descriptor.AddProperty("popupIdentity", RelatedPopup.Identity);
				}
				if (RelatedPopup.PopupHolder != null) {
					if (!string.IsNullOrEmpty(RelatedPopup.PopupHolder.ClientID)) {
						descriptor.AddProperty("popupHolderId", RelatedPopup.PopupHolder.ClientID);
					} else {
						// When the holder has no client id yet, this item's own ClientID is handed
						// to the holder instead of writing an empty popupHolderId.
						RelatedPopup.PopupHolder.AddLateBindControlIDs(this.ClientID);
					}
				}
			}
		}
	}
}
