/*
 * Item for table cells, without a popup, that adds one flag, after, to the client descriptor.
 * InsertColumnBeforeItem reuses everything here and only turns the flag off.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ToolboxItem(false)]
	[ParseChildren(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertColumnAfterItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class InsertColumnAfterItem : DesignModeItem {
		/// <summary>
		/// True here; the override in InsertColumnBeforeItem returns false.
		/// </summary>
		protected virtual bool After {
			get {
				return true;
			}
		}
		public sealed override string ElementTagName {
			get {
				return "td";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertColumnAfter.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Insert column after";
			}
		}

		/// <summary>
		/// The flag is added ahead of the base class's properties.
		/// </summary>
		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor) {
			descriptor.AddProperty("after", After);
			base.DescribeComponent(descriptor);
		}
	}
}
