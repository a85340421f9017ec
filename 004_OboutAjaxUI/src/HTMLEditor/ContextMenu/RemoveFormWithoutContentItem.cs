/*
 * Item without a popup for 'form' elements. It differs from RemoveFormItem by its client script
 * type, icon and tooltip.
 */
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveFormWithoutContentItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class RemoveFormWithoutContentItem : DesignModeItem {
		/// <summary>
		/// Not sealed, unlike most items here, so a subclass may still pick another tag.
		/// </summary>
		public override string ElementTagName {
			get {
				return "form";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveFormNoDelete.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Remove Form (without content)";
			}
		}
	}
}
