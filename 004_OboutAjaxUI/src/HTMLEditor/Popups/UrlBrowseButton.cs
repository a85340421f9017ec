/*
 * Browse button whose related popup is a URL browser, created on first access and then reused; the
 * owner popup goes to the base constructor.
 */
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ToolboxItem(false)]
	public class UrlBrowseButton : BrowseButton
	{
		public UrlBrowseButton(Popup ownerPopup) : base(ownerPopup) { }

		Popup _relatedPopup;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Popup RelatedPopup
		{
			get
			{
				if (_relatedPopup == null)
					_relatedPopup = new UrlBrowser();
				return _relatedPopup;
			}
		}
	}
}
