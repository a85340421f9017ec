/*
 * Upload popup for Flash video; only its default title differs from the base upload popup.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.UploadFlashVideoPopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	public class UploadFlashVideoPopup : UploadFilePopup
	{
		protected override string DefaultTitle
		{
			get
			{
				return "Upload a flash video";
			}
		}
	}
}
