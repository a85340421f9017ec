/*
 * Context-menu item for 'table' elements whose dialog is a TableProperties popup; EditCellItem
 * covers 'td' separately.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represents HTML table object
	/// </summary>
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class EditTableItem : DesignModePopupItem {
		public sealed override string ElementTagName {
			get {
				return "table";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.Table.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				// Builds the default popup on first read; a popup set earlier is kept.
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new TableProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit table";
			}
		}
	}
}
