/*
 * A browse button whose related popup is a MediaBrowser, created on first access and then reused;
 * the owner popup goes to BrowseButton. RelatedPopup is sealed, so subclasses cannot change the
 * target.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Obout.Ajax.UI.HTMLEditor.Popups;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ToolboxItem(false)]
	public class MediaBrowseButton:BrowseButton
	{
		public MediaBrowseButton(Popup ownerPopup)
			: base(ownerPopup)
		{
		}
		private Popup _relatedPopup;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public sealed override Popup RelatedPopup
		{
			get
			{
				if (_relatedPopup == null)
					_relatedPopup = new MediaBrowser();
				return _relatedPopup;
			}
		}
	}
}
