/*
 * Shared base for the edit items of 'input' elements. It fixes the tag and leaves the attribute
 * name and value empty. It also adds the input type, read from the subclass's popup, to the client
 * descriptor before the base properties.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Base class for input element items
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.EditInputItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public abstract class EditInputItem : DesignModePopupItem {
	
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
		public string InputType {
			get {
				// RelatedPopup must be an InputProperties. Otherwise the as cast gives null and
				// this read throws NullReferenceException, which also breaks DescribeComponent.
				return (RelatedPopup as InputProperties).InputType;
			}
		}

		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor) {
			descriptor.AddProperty("inputType", InputType);
			base.DescribeComponent(descriptor);
		}
	}
}
