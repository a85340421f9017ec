/*
 * Context-menu item for 'form' elements that opens a FormProperties popup. RemoveFormItem and
 * RemoveFormWithoutContentItem target the same tag without a popup.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represent HTML form element
	/// </summary>
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class EditFormItem : DesignModePopupItem {
		public sealed override string ElementTagName {
			get {
				return "form";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.DialogWindow.form.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				// Lazy default: a new popup is created only while none is set.
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new FormProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit Form";
			}
		}
	}
}
