/*
 * Remove item for password inputs. RemoveInputItem supplies the tag and the descriptor; this class
 * fixes the input type, icon and tooltip.
 */
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu {
	[ToolboxItem(false)]
	[ParseChildren(false)]
	public class RemovePasswordItem : RemoveInputItem {
		protected override string ImageSrc {
			get {
				return "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.RemovePassword.gif,image/gif %>";
			}
		}

		/// <summary>
		/// Input type
		/// </summary>
		public sealed override string InputType {
			get {
				// Constant added as inputType by RemoveInputItem; sealed against further change.
				return "password";
			}
		}

		/// <summary>
		/// Default tooltip
		/// </summary>
		public override string DefaultToolTip {
			get {
				return "Remove Password field";
			}
		}
	}
}
