/*
 * Shows a FileManager at design time as a static image loaded from an embedded web resource,
 * instead of rendering the control.
 */
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using Obout.Ajax.UI;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI.WebControls.WebParts;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Security;
using System.Web.Services;
using Obout.Ajax.UI.FileManager;

namespace Obout.Ajax.UI.FileManager
{
	public sealed class FileManagerDesigner : ControlDesigner
	{
		private FileManager FileManager
		{
			get { return (FileManager)this.Component; }
		}

		/// <summary>
		/// Writes a single img tag whose src is the resource URL resolved through the control's
		/// page; regions is not used.
		/// </summary>
		public override string GetDesignTimeHtml(DesignerRegionCollection regions)
		{
			StringBuilder sb = new StringBuilder(1024);
			StringWriter sw = new StringWriter(sb);
			HtmlTextWriter tw = new HtmlTextWriter(sw);
			
			tw.AddAttribute(HtmlTextWriterAttribute.Src, this.FileManager.Page.ClientScript.GetWebResourceUrl(typeof(FileManager), "Obout.Ajax.UI.FileManager.FileManagerInDesign.gif"));
			
			tw.RenderBeginTag(HtmlTextWriterTag.Img);
			tw.RenderEndTag(); //Img tag

			return sb.ToString();
		}

		/// <summary>
		/// Delegates to the overload with no regions.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
			return GetDesignTimeHtml(null);
		}
	}	
}
