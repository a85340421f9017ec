/*
 * Upload popup for images; only its default title differs from the base upload popup.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.UploadImagePopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	public class UploadImagePopup : UploadFilePopup
	{
		protected override string DefaultTitle
		{
			get
			{
				return "Upload an image";
			}
		}
	}
}
