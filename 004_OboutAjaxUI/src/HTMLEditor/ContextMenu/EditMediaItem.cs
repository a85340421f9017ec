/*
 * Context-menu item for embedded media objects, opening a MediaProperties popup. It matches
 * 'object' or 'embed' tags with comma-separated attribute names and values.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	/// <summary>
	/// Represents HMTL Media element (object or embed with windows media player CLSID)
	/// </summary>
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class EditMediaItem : DesignModePopupItem {
		public sealed override string ElementTagName {
			get {
				return "object,embed";
			}
		}
		
		public sealed override string ElementAttributeName {
			get {
				return "classid,type";
			}
		}
		
		/// <summary>
		/// Holds two entries in the same order as the attribute names: the first goes with classid,
		/// the second with type. The tags and attribute names are the same as in the flash items;
		/// only these values differ.
		/// </summary>
		public sealed override string ElementAttributeValue {
			get {
				return "clsid:22d6f312-b0f6-11d0-94ab-0080c74c7e95,application/x-mplayer2";
			}
		}
		
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.Edit_Media.gif,image/gif %>";
			}
		}

		public override Popup RelatedPopup {
			get {
				if (base.RelatedPopup == null) {
					base.RelatedPopup = new MediaProperties();
				}
				return base.RelatedPopup;
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Edit media";
			}
		}
	}
}
