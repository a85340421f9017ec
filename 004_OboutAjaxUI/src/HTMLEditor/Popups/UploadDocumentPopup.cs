/*
 * Upload popup for documents; only its default title differs from the base upload popup.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.UploadDocumentPopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	public class UploadDocumentPopup : UploadFilePopup
	{
		protected override string DefaultTitle
		{
			get
			{
				return "Upload a document";
			}
		}
	}
}
