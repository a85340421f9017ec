/*
 * Context-menu item for 'div' elements. RelatedPopup hands back one DivProperties popup, created
 * the first time it is read.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represents HTML div element
	/// </summary>
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class EditDivItem : DesignModePopupItem {
		public sealed override string ElementTagName {
			get {
				return "div";
			}
		}
		
		/// <summary>
		/// Returned as literal expression text that names an embedded gif resource and its MIME
		/// type; nothing here resolves it.
		/// </summary>
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.Div.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new DivProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit DIV";
			}
		}
	}
}
