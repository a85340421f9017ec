/*
 * Item for table rows ('tr'), without a popup, that adds a below flag to the client descriptor.
 * InsertRowAboveItem derives from it and sets the flag to false.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ToolboxItem(false)]
	[ParseChildren(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertRowBelowItem", "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
	public class InsertRowBelowItem : DesignModeItem {
		/// <summary>
		/// Virtual so that the 'above' variant can override it; here it is true.
		/// </summary>
		protected virtual bool Below {
			get {
				return true;
			}
		}
		public sealed override string ElementTagName {
			get {
				return "tr";
			}
		}

		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.InsertRowBelow.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Insert row below";
			}
		}

		/// <summary>
		/// The flag is added first, then the base properties.
		/// </summary>
		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor) {
			descriptor.AddProperty("below", Below);
			base.DescribeComponent(descriptor);
		}
	}
}
