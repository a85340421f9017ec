/*
 * Web control that keeps a reference to the ImageZoom passed to its constructor. Creating its
 * child controls is left entirely to the WebControl base behaviour.
 */
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using System.Web.Configuration;

namespace DrameTec.ImageZoom
{
    internal class ImageZoomPager: WebControl
    {
        private ImageZoom _imageZoom;
        #region ImageZoom

        public ImageZoomPager(ImageZoom iz)
        {
            _imageZoom = iz;
        }
        #endregion
        #region Overriden Control Methods

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
        }
        #endregion
    }
}
