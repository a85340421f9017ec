/*
 * Popup close button: an image button whose base image name and name are both "CloseButton", with
 * its client behaviour in the shared popup script.
 */
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ParseChildren(true)]
	[PersistChildren(false)]
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.CloseButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[ToolboxItem(false)]
	public class CloseButton : PopupImageButton
	{
		protected override string BaseImageName
		{
			get { return "CloseButton"; }
		}

		public override string Name
		{
			get { return "CloseButton"; }
		}
	}
}
