/*
 * Item without a popup whose target is the marker '#contenteditable#' rather than an element name.
 * It has its own client script type.
 */
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.MakeEditable", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class MakeEditable : DesignModeItem {
		/// <summary>
		/// Sealed, and not a tag name like the ones the other items use; it is passed on exactly as
		/// written.
		/// </summary>
		public sealed override string ElementTagName {
			get {
				return "#contenteditable#";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.MakeEditable.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Make editable";
			}
		}
	}
}
