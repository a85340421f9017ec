/*
 * Variant of the column-insert item with After fixed to false, plus a different icon and tooltip.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Registers under the same client script type name as InsertColumnAfterItem, so both share one
	/// client script type and are told apart by the after flag.
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertColumnAfterItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class InsertColumnBeforeItem : InsertColumnAfterItem {
		protected sealed override bool After {
			get {
				return false;
			}
		}

		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertColumnBefore.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Insert column before";
			}
		}
	}
}
