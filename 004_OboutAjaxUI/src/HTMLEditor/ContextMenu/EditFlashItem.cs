/*
 * Context-menu item for embedded flash objects, with a FlashProperties popup. It matches two tags,
 * two attribute names and two attribute values, each given as a comma-separated list.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.EditFlashItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ParseChildren(false)]
	public class EditFlashItem : DesignModePopupItem {
	
		public sealed override string ElementTagName {
			get {
				return "object,embed";
			}
		}
		
		/// <summary>
		/// Holds two names in the same order as the tags 'object' and 'embed'. The values list
		/// below has the same count and order, so an entry added to one list needs its partner in
		/// the others.
		/// </summary>
		public sealed override string ElementAttributeName {
			get {
				return "classid,type";
			}
		}
		
		public sealed override string ElementAttributeValue {
			get {
				return "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000,application/x-shockwave-flash";
			}
		}

		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.Edit_Flash.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new FlashProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit flash";
			}
		}
	}
}
