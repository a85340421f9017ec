/*
 * Serves images by a key taken from the query string. If the session holds a value under that key,
 * it is cast to a byte array and written as image/jpeg. Otherwise a light blue "Session lost"
 * placeholder JPEG is drawn at the requested width and height. ProcessGuid is static, so the
 * page-hosted SmartImage control can call it from its own OnInit as well as from ProcessRequest.
 * Once ProcessGuid has written its output it ends the response.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;
using System.Drawing;

namespace Obout.Ajax.UI.SmartImage {
	/// <summary>
	/// Http handler that returns images stored in the session
	/// </summary>
	public class GetImageHandler : IHttpHandler, IRequiresSessionState, IReadOnlySessionState {

		/// <summary>
		/// SmartImage appends this same parameter name when it builds image URLs, so both sides
		/// read and write the key under one name.
		/// </summary>
		public static string QueryParameter = "oboutsmiguid";

		// The placeholder image is stretched by the browser to the size set in the page,
		// so it is never generated larger than this
		private const int MaxPlaceholderSize = 1024;

		public void ProcessRequest(HttpContext context) {

			string requestGuid = context.Request.QueryString[QueryParameter];
			// A request without the key gets no output, and the response is not ended here.
			if (!string.IsNullOrEmpty(requestGuid)) {
				ProcessGuid(context, requestGuid);
			}
		}

		/// <summary>
		/// Procesing given guid
		/// </summary>
		public static void ProcessGuid(HttpContext context, string guid) {
			if (context.Session[guid] != null) {
                // A failed cast or write is swallowed, so the response still ends with whatever
                // was written.
                try {
                    byte[] binaryValue = (byte[])context.Session[guid];
                    context.Response.ContentType = "image/jpeg";
                    context.Response.BinaryWrite(binaryValue);
                }
                catch { } 
			} else {
				// When session is lost  - requested different image generation

				// get size parameters
				string width = context.Request.QueryString["width"];
				string height = context.Request.QueryString["height"];

				// Defaults are used when a parameter is absent or empty; a non-numeric value makes
				// int.Parse throw.
				int imgWidth = 200;
				int imgHeight = 40;

				if (!string.IsNullOrEmpty(width)) {
					imgWidth = int.Parse(width);
				}
				if (!string.IsNullOrEmpty(height)) {
					imgHeight = int.Parse(height);
				}

				// Only an upper bound is applied: width=5000 becomes 1024, while 300 stays 300.
				imgWidth = System.Math.Min(imgWidth, MaxPlaceholderSize);
				imgHeight = System.Math.Min(imgHeight, MaxPlaceholderSize);

				string errorStr = "Session lost";

				// generate image
				using (Bitmap imgPhoto = new Bitmap(imgWidth, imgHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
				using (Graphics graphics = Graphics.FromImage(imgPhoto)) {
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					graphics.CompositingQuality = CompositingQuality.HighQuality;

					Rectangle imgRect = new Rectangle(0, 0, imgWidth, imgHeight);

					SolidBrush brush = new SolidBrush(Color.LightSkyBlue);
					graphics.FillRectangle(brush, imgRect);
					brush.Dispose();

					StringFormat sfmt = new StringFormat();
					sfmt.Alignment = StringAlignment.Center;
					sfmt.LineAlignment = StringAlignment.Center;

					SizeF stringSize;
					// Starts one above the height because the loop decrements first, so a
					// 40px-high image first tries a 40pt font, then 39, 38 and so on.
					float fontSize = imgRect.Height + 1;
					Font font = null;
					int chars, lines;

					// find biggest font size that works
					do {
						fontSize--;
						if (font != null) font.Dispose();
						font = new Font("verdana", fontSize, FontStyle.Bold);
						// Measuring within the image size reports how many characters fit and on
						// how many lines; the loop shrinks the font while the text is too wide,
						// its lines too tall or some characters don't fit, stopping at size 1.
						stringSize = graphics.MeasureString(errorStr, font, new SizeF(imgWidth, imgHeight), sfmt, out chars, out lines);
					} while (fontSize > 1 && ((stringSize.Width > imgRect.Width) || 
					          (stringSize.Height * lines > imgRect.Height) ||
					          (chars < errorStr.Length)));


					sfmt.Dispose();
					SolidBrush textBrush = new SolidBrush(Color.Red);
					graphics.DrawString(errorStr, font, textBrush, imgRect);
					textBrush.Dispose();
					font.Dispose();
                    context.Response.ContentType = "image/jpeg";
                    imgPhoto.Save(context.Response.OutputStream, ImageFormat.Jpeg);
				}
			}

			// Both branches end here, so when called from a page's OnInit no page markup follows
			// the image bytes.
			context.Response.End();
		}

		public bool IsReusable {
			get {
				// The handler keeps no per-request instance state, so one instance may serve many
				// requests.
				return true;
			}
		}
	}
}
