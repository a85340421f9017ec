/*
 * Gives the ImageZoom control its design-time look. The preview is a plain img tag built from
 * ImageUrl and ThumbnailWidth, and resizing the control in the designer is turned off.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using System.Web.Configuration;

namespace DrameTec.ImageZoom
{
    [SupportsPreviewControl(true)]
    public class ImageZoomDesigner : DataBoundControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            ImageZoom t = (ImageZoom)Component;
            return string.Format("<img src='{0}' width='{1}' />", t.ImageUrl, t.ThumbnailWidth);            
        }

        public override bool AllowResize
        {
            get { return false; }
        }
    }
}
