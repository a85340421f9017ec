/*
 * Context-menu item for 'img' elements with an ImageProperties dialog, created once on the first
 * read of RelatedPopup.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represent HTML image element
	/// </summary>
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class EditImageItem : DesignModePopupItem {
		/// <summary>
		/// Sealed, so derived items keep targeting 'img'.
		/// </summary>
		public sealed override string ElementTagName {
			get {
				return "img";
			}
		}
		
		/// <summary>
		/// Expression text for an embedded gif among the DialogWindow resources, returned
		/// unchanged.
		/// </summary>
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.DialogWindow.image.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new ImageProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit image";
			}
		}
	}
}
