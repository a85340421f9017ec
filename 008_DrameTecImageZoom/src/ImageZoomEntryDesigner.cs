/*
 * Builds the design-time preview of an ImageZoomEntry by having the control render itself into a
 * string, and stops the designer from resizing it.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.Security.Permissions;
using System.IO;

namespace DrameTec.ImageZoom
{
	class ImageZoomEntryDesigner : ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			StringWriter sw = new StringWriter();
			HtmlTextWriter output = new HtmlTextWriter(sw);
			ImageZoomEntry iz = (ImageZoomEntry)this.Component;
			// Markup written to output goes into sw, whose text is returned below.
			iz.RenderInDesign(output);
			return sw.ToString();
		}


		public override bool AllowResize
		{
			get
			{
				// disable the resizing at design time.
				return false;
			}
		}
	}
}
