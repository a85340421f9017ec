/*
 * Shared base for the remove items of 'input' elements. The tag is fixed and the attribute name
 * and value are empty. Each subclass gives a constant InputType, which is added to the descriptor
 * before the base properties.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.RemoveInputItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ParseChildren(false)]
	public abstract class RemoveInputItem : DesignModeItem {
		public sealed override string ElementTagName {
			get {
				return "input";
			}
		}
		
		public sealed override string ElementAttributeName {
			get {
				return "";
			}
		}
		
		public sealed override string ElementAttributeValue {
			get {
				return "";
			}
		}
		/// <summary>
		/// Input type
		/// </summary>
		public abstract string InputType {
			// Unlike EditInputItem, no popup is involved: each subclass returns a constant here.
			get;
		}

		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor) {
			descriptor.AddProperty("inputType", InputType);
			base.DescribeComponent(descriptor);
		}
	}
}
