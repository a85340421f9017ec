/*
 * Handles image requests by passing the HttpContext to ImageZoomImageFactory, which writes the
 * response. The handler keeps no per-request fields, which is why IsReusable returning true lets
 * one instance serve many requests.
 */
using System.Web;
using System.Web.SessionState;
using DrameTec.ImageZoom.ImageFactory;

namespace DrameTec.ImageZoom.Handlers
{
    public class ImageZoomHandler : IHttpHandler
    {
        #region IHttpHandler Members

        public void ProcessRequest(HttpContext context)
        {
            ImageZoomImageFactory izf = new ImageZoomImageFactory {IzhttpContext = context};
            izf.Drow();
        }

        public bool IsReusable
        {
            get { return true; }
        }

        #endregion
    }
}
