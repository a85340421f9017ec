/*
 * Upload popup for media; only its default title differs from the base upload popup.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.UploadMediaPopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	public class UploadMediaPopup : UploadFilePopup
	{
		protected override string DefaultTitle
		{
			get
			{
				return "Upload a media";
			}
		}
	}
}
