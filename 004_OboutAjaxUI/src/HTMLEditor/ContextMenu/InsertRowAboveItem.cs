/*
 * Row-insert item with Below fixed to false. It reuses the 'tr' tag and the DescribeComponent of
 * InsertRowBelowItem.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ToolboxItem(false)]
	[ParseChildren(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertRowBelowItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class InsertRowAboveItem : InsertRowBelowItem {
		protected sealed override bool Below {
			get {
				return false;
			}
		}

		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertRowAbove.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Insert row above";
			}
		}
	}
}
