/*
 * Edit item for reset inputs on EditInputItem, adding its own icon, tooltip and ResetProperties
 * popup.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class EditResetItem : EditInputItem {

		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.DialogWindow.reset.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				// Created on first read. It must pass EditInputItem's InputProperties cast, or
				// reading InputType throws.
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new ResetProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit Reset button";
			}
		}
	}
}
