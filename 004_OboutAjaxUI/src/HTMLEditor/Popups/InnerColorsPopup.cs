/*
 * Reuses ColorPickerPopup unchanged; only its type differs, and DescribeComponent passes that type
 * to the client as className.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ToolboxItem(false)]
	[ParseChildren(true)]
	public class InnerColorsPopup : ColorPickerPopup
	{



		public InnerColorsPopup():base()
		{
		}

	}
}
