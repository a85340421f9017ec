/*
 * Declares option enums for the image check. Noise runs from None up to High in declared order.
 * The image is served either by the page or by an HTTP handler. The brush style is Solid,
 * Confetti, Vertical or Horizontal.
 */
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.SessionState;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Resources;
using System.Web;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Caching;
using System.Security.Permissions;

namespace Obout.Ajax.UI.Captcha
{
	public enum NoiseLevel
	{
		/// <summary>
		/// No noise lines.
		/// </summary>
		None,
		Low,
		Medium,
		High
	}
	public enum GetImageModes
	{
		Page,
		HttpHandler
	}
	public enum BrushType
	{
		Solid,
		Confetti,
		Vertical,
		Horizontal
	}
}
