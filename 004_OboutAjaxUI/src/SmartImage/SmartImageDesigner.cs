using System.Web.UI.Design;
using System.Web.UI;
using System.IO;
using System.Text;

namespace Obout.Ajax.UI.SmartImage {
	/// <summary>
	/// Design-time support for the SmartImage control
	/// </summary>
	public sealed class SmartImageDesigner : ControlDesigner {

		private SmartImage SmartImage {
			get {
				return (SmartImage)Component;
			}
		}

		/// <summary>
		/// Function that returns the HTML to be used when rendering our control at design-time
		/// </summary>
		public override string GetDesignTimeHtml(DesignerRegionCollection regions) {
			StringBuilder sb = new StringBuilder(1024);
			StringWriter sw = new StringWriter(sb);
			HtmlTextWriter writer = new HtmlTextWriter(sw);

			writer.AddAttribute(HtmlTextWriterAttribute.Src,
							    this.SmartImage.Page.ClientScript.GetWebResourceUrl(typeof(SmartImage), "Obout.Ajax.UI.SmartImage.SmartImageInDesign.gif"));
			writer.AddAttribute(HtmlTextWriterAttribute.Width, this.SmartImage.Width.Value.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Height, this.SmartImage.Height.Value.ToString());
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();

			return sb.ToString();
		}
		public override string GetDesignTimeHtml() {
			return GetDesignTimeHtml(null);
		}
	}
}
