/*
 * Context-menu item for 'a' elements that opens an AnchorProperties popup. It registers its own
 * client script type from the shared ContextMenuCommon.js resource.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represents an HTML link object
	/// </summary>
	[ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.EditAnchorItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ParseChildren(false)]
	public class EditAnchorItem : DesignModePopupItem {
		public sealed override string ElementTagName {
			get {
				return "a";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.Edit_link.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				// Creates the default popup on first read. A popup already set through
				// RelatedPopupType is kept, because only a null value is replaced.
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new AnchorProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit anchor";
			}
		}
	}
}
