/*
 * Edit item for button inputs. The tag, the attributes and the inputType value come from
 * EditInputItem; only the icon, tooltip and popup are set here.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ParseChildren(false)]
	[ToolboxItem(false)]
	public class EditButtonItem : EditInputItem {
	
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.EditInput.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				// EditInputItem casts this popup to InputProperties to read InputType, so whatever
				// popup is used must be of that kind.
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new ButtonProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit Button";
			}
		}
	}
}
