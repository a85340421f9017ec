/*
 * Item without a popup for 'form' elements, with a client script type of its own;
 * RemoveFormWithoutContentItem targets the same tag.
 */
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represent HTML form element
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveFormItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class RemoveFormItem : DesignModeItem {
		/// <summary>
		/// Sealed here, while RemoveFormWithoutContentItem leaves its override open.
		/// </summary>
		public sealed override string ElementTagName {
			get {
				return "form";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveForm.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Remove Form";
			}
		}
	}
}
