/*
 * Upload popup for Flash files; only its default title differs from the base upload popup.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.UploadFlashPopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	public class UploadFlashPopup : UploadFilePopup
	{
		protected override string DefaultTitle
		{
			get
			{
				return "Upload a flash";
			}
		}
	}
}
