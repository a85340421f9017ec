/*
 * Context-menu item for 'ul' elements whose dialog is a BulletedListProperties popup. Unlike some
 * sibling items, it declares no client script resource of its own.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ParseChildren(false)]
	[ToolboxItem(false)]
	public class EditBulletedListItem : DesignModePopupItem {
		public sealed override string ElementTagName {
			get {
				return "ul";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.DialogWindow.bullist.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				// The default popup is made on first read and kept from then on.
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new BulletedListProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Bulleted list properties";
			}
		}
	}
}
