/*
 * Renders an img element whose src is computed during PreRender. When BinaryValue is empty and no
 * scaling is asked for, ImageUrl is used directly. Otherwise the bytes come from BinaryValue, from
 * a downloaded http(s) URL or from a mapped local file. They may be resized to JPEG, are stored in
 * the session under a random numeric key, and src then points back to the current page or to
 * HttpHandlerUrl with that key plus width and height. On that later request OnInit passes the key
 * to GetImageHandler.ProcessGuid, which ends the response. The drawn size worked out here is later
 * written as CSS by SmartImageStyle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.SmartImage {

	/// <summary>
	/// SmartImage - Class that represents SmartImage control
	/// </summary>
	[ClientCssResource("Obout.Ajax.UI.SmartImage.SmartImage.css")]
	[PersistChildren(false)]
	[Designer(typeof(SmartImageDesigner))]
	[ClientScriptResource("Obout.Ajax.UI.SmartImage.SmartImage", "Obout.Ajax.UI.SmartImage.SmartImage.js")]
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ParseChildren(true)]
	public class SmartImage : ScriptControlBase {

		/// <summary>
		/// These start from Width/Height in generateNewImage and are replaced by the computed size
		/// when bytes are processed; they go into the URL and into the rendered CSS.
		/// </summary>
		private int _DrawWidth;
		private int _DrawHeight;

		/// <summary>
		/// A zero-length array means no bytes were supplied and makes generateNewImage fall back to
		/// ImageUrl; this field is not kept in view state.
		/// </summary>
		byte[] binaryValue = new byte[0];
		
		/// <summary>
		/// Image's byte array
		/// </summary>
		[Category("Appearance")]
		[Description("Image's byte array")]
		public virtual byte[] BinaryValue {
			get {
				return binaryValue;
			}
			set {
				binaryValue = value;
			}
		}

		/// <summary>
		/// Url of .ASHX file used to get image when 'GetImageMode' is set to 'HttpHandler'
		/// </summary>
		[Category("Behavior")]
		[Description("Url of .ASHX file used to get image when 'GetImageMode' is set to 'HttpHandler'")]
		[DefaultValue("OboutSmartImageHandler.ashx")]
		public virtual string HttpHandlerUrl {
			get {
				return GetPropertyValue<string>("HttpHandlerUrl", "OboutSmartImageHandler.ashx");
			}
			set {
				SetPropertyValue<string>("HttpHandlerUrl", value);
			}
		}

		/// <summary>
		/// Used method to retrieve the source image for the control
		/// </summary>
		[Category("Behavior")]
		[Description("Used method to retrieve the source image for the control")]
		[DefaultValue(GetImageMode.Page)]
		public virtual GetImageMode GetImageMode {
			get {
				return GetPropertyValue<GetImageMode>("GetImageMode", GetImageMode.Page);
			}
			set {
				SetPropertyValue<GetImageMode>("GetImageMode", value);
			}
		}

		/// <summary>
		/// ToolTip of the control
		/// </summary>
		[Browsable(true)]
		[Description("Tooltip of the control.")]
		[Category("Appearance")]
		public override string ToolTip {
			get {
				return base.ToolTip;
			}
			set {
				base.ToolTip = value;
			}
		}

		/// <summary>
		/// BorderColor of the control
		/// </summary>
		[Category("Appearance")]
		[Browsable(true)]
		[Description("Border color of the control.")]
		public override Color BorderColor {
			get {
				return base.BorderColor;
			}
			set {
				base.BorderColor = value;
			}
		}

		/// <summary>
		/// BorderStyle of the control
		/// </summary>
		[Description("Border style of the control.")]
		[Category("Appearance")]
		[Browsable(true)]
		public override BorderStyle BorderStyle {
			get {
				return base.BorderStyle;
			}
			set {
				base.BorderStyle = value;
			}
		}

		/// <summary>
		/// BorderWidth of the control
		/// </summary>
		[Description("Border width of the control.")]
		[Category("Appearance")]
		[Browsable(true)]
		public override Unit BorderWidth {
			get {
				return base.BorderWidth;
			}
			set {
				base.BorderWidth = value;
			}
		}

		/// <summary>
		/// Height of the control
		/// </summary>
		[Category("Appearance")]
		[Browsable(true)]
		[Description("Height of the control.")]
		public override Unit Height {
			get {
				return base.Height;
			}
			set {
				// Only pixel units are accepted because generateNewImage treats Value as a pixel
				// count.
				if (value.Type != UnitType.Pixel) {
					throw new System.InvalidCastException("Sizes in pixels are allowed only");
				} else {
					base.Height = value;
				}
			}
		}

		/// <summary>
		/// Width of the control
		/// </summary>
		[Description("Width of the control.")]
		[Category("Appearance")]
		[Browsable(true)]
		public override Unit Width {
			get {
				return base.Width;
			}
			set {
				if (value.Type != UnitType.Pixel) {
					throw new System.InvalidCastException("Sizes in pixels are allowed only");
				} else {
					base.Width = value;
				}
			}
		}

		/// <summary>
		/// Whether to use realtive URL for the image
		/// </summary>
		[Browsable(true)]
		[Description("Whether to use realtive URL for the image")]
		[DefaultValue(true)]
		[Category("Behavior")]		
		public virtual bool RelativeImageUrl {
			get {
				return GetPropertyValue<bool>("RelativeImageUrl", true);
			}
			set {
				SetPropertyValue<bool>("RelativeImageUrl", value);
			}
		}
		
		/// <summary>
		/// Alignment of the Image control in relation to other elements on the Web page
		/// </summary>
		[DefaultValue(ImageAlign.NotSet)]
		[Category("Appearance")]
		[Browsable(true)]
		[Description("Alignment of the Image control in relation to other elements on the Web page")]
		public virtual ImageAlign ImageAlign {
			get {
				return GetPropertyValue<ImageAlign>("ImageAlign", ImageAlign.NotSet);
			}
			set {
				SetPropertyValue<ImageAlign>("ImageAlign", value);
			}
		}

		/// <summary>
		/// URL that provides the path to an image to display, is used when 'BinaryValue' is not specified
		/// </summary>
		[DefaultValue("")]
		[Category("Appearance")]
		[Description("URL that provides the path to an image to display, is used when 'BinaryValue' is not specified")]
		public virtual string ImageUrl {
			get {
				return GetPropertyValue<string>("ImageUrl", "");
			}
			set {
				SetPropertyValue<string>("ImageUrl", value);
			}
		}

		/// <summary>
		/// How the image should be optimized if width and/or height of the image are set 
		/// </summary>
		[Description("How the image should be optimized if width and/or height of the image are set")]
		[DefaultValue(OptimizeMode.NotSet)]
		[Category("Appearance")]
		[Browsable(true)]
		public virtual OptimizeMode OptimizeMode {
			get {
				return GetPropertyValue<OptimizeMode>("OptimizeMode", OptimizeMode.NotSet);
			}
			set {
				SetPropertyValue<OptimizeMode>("OptimizeMode", value);
			}
		}

		/// <summary>
		/// Class constructor
		/// </summary>
		public SmartImage()
			: base(false, HtmlTextWriterTag.Img) {
		}

		/// <summary>
		/// A named mutex, so every caller in every request asks the operating system for the same
		/// lock while picking a key.
		/// </summary>
		private const string MUTEX_LOCKED_FORMAT = "OboutCaptcha locked";

		private static readonly RandomNumberGenerator guidGenerator = RandomNumberGenerator.Create();

		/// <summary>
		/// Picks a random key not yet present in the session and stores the bytes under it. Masking
		/// with 0x7FFFFFFF clears the top bit, so keys are decimal numbers from 0 to 2147483647.
		/// </summary>
		private string GenerateNewGuid(byte[] binary) {
			bool muexIsLocked = false;

			// The out value is true only when this call created the mutex and so already owns it;
			// otherwise WaitOne blocks until it is free, and the finally releases it.
			using (Mutex m = new Mutex(true, MUTEX_LOCKED_FORMAT, out muexIsLocked)) {
				string guid = "";
				try {
					if (!muexIsLocked) {
						m.WaitOne();
					}

					bool free = true;
					while (free) {
						byte[] randomBytes = new byte[4];
						guidGenerator.GetBytes(randomBytes);
						guid = (BitConverter.ToUInt32(randomBytes, 0) & 0x7FFFFFFF).ToString();
						// Keeps drawing new keys while the session already has an entry for the
						// key.
						free = (Page.Session[guid] != null);
					}

					Page.Session[guid] = binary;
				} finally {
					m.ReleaseMutex();
				}
				return guid;
			}
		}

		private string generateNewImage() {
			// Chooses RawUrl or Path by comparing two resolutions of HttpHandlerUrl; any query
			// string is cut off before the key is appended.
			string url = (this.ResolveUrl(this.HttpHandlerUrl) != LocalResolveUrl(this.HttpHandlerUrl)) ? this.Page.Request.RawUrl : this.Page.Request.Path;

			byte[] binary = this.BinaryValue;

			// If ImageUrl is returned unchanged below, these raw sizes are what the style writes.
			_DrawWidth = (int)Width.Value;
			_DrawHeight = (int)Height.Value;

			// take source image
			if (binary.Length == 0) {
				// try to downlaod from URL
				if (this.ImageUrl.Length > 0) {
					// Bytes are fetched only when a mode is set and at least one dimension is
					// positive; otherwise the URL goes out unchanged.
					if ((this.OptimizeMode != OptimizeMode.NotSet) && ((Width.Value > 0) || (Height.Value > 0))) {
						// if we should scale the image

						// load image from URL

						if (this.ImageUrl.ToLower().StartsWith("http://") || this.ImageUrl.ToLower().StartsWith("https://")) {
							// using a WebClient to download the image from a URL into a temporary file and then
							// reading the file to byte array 
							string tempfolder = "";
							try {
								tempfolder = System.IO.Path.GetTempPath();
							} catch {
								tempfolder = "";
							}
							if (tempfolder.Length == 0) {
								// Falls back to the machine-level "temp" environment variable when
								// the temp path is unavailable or empty.
								tempfolder = Environment.GetEnvironmentVariable("temp", System.EnvironmentVariableTarget.Machine);
							}
                            // Draws new random names until one does not exist yet.
                            string filename = Guid.NewGuid().ToString().Replace("-", string.Empty);
							filename = System.IO.Path.Combine(tempfolder, filename);
							while (System.IO.File.Exists(filename)) {
								filename = Guid.NewGuid().ToString().Replace("-", string.Empty);
								filename = System.IO.Path.Combine(tempfolder, filename);
							}
							using (WebClient web = new WebClient()) {
								// The finally deletes the temporary file even when the download
								// throws; the exception itself still propagates.
								try {
									web.DownloadFile(ImageUrl, filename);
									if (System.IO.File.Exists(filename)) {
										using (FileStream fs = System.IO.File.OpenRead(filename)) {
											binary = new byte[fs.Length];
											fs.Read(binary, 0, (int)fs.Length);
										}
									}
								} finally {
									if (System.IO.File.Exists(filename)) {
										System.IO.File.Delete(filename);
									}
								}
							}
						} else {
							// read the local file as an array of bytes
							string filename = "";
							try {
								// If mapping fails, ImageUrl itself is tried as a file path.
								filename = HttpContext.Current.Server.MapPath(LocalResolveUrl(this.ImageUrl));
							} catch {
								filename = this.ImageUrl;
							}
							// A missing file leaves binary empty, which ends in an empty src.
							if (System.IO.File.Exists(filename)) {
								FileStream fs = System.IO.File.OpenRead(filename);
								binary = new byte[fs.Length];
								fs.Read(binary, 0, (int)fs.Length);
								fs.Close();
							}
						}
					} else {
						// if there is no scaling - return image directly
						return this.ImageUrl;
					}
				} else {
					return this.ImageUrl;
				}
			}
			
			// optimize image size (scaling)
			if (binary.Length > 0) {
				int origWidth;
				int origHeight;
				MemoryStream ms = new MemoryStream(binary);
				ms.Position = 0;
				// Image.FromStream needs its stream open while the image is in use, so srcStream
				// keeps the original stream to close after disposal.
				System.Drawing.Image img = System.Drawing.Image.FromStream(ms);
				MemoryStream srcStream = ms;
				origWidth = img.Width;
				origHeight = img.Height;
				if ((Width.Value > 0) || (Height.Value > 0)) {
					int wanted_width = (int)Width.Value;
					int wanted_height = (int)Height.Value;

					_DrawWidth = origWidth;
					_DrawHeight = origHeight;

					// Fit keeps the aspect ratio within the box: 800x600 into 400x400 gives
					// 400x300; 600x800 first gives 400x533, and since 533 > 400 it becomes
					// 300x400. Any other mode stretches to exactly the wanted size.
					if ((wanted_width > 0) && (wanted_height > 0)) {
						if (OptimizeMode == OptimizeMode.Fit) {
							if (_DrawWidth != wanted_width) {
								_DrawHeight = (int)((double)_DrawHeight * ((double)wanted_width / (double)_DrawWidth));
								_DrawWidth = wanted_width;
							}
							if (_DrawHeight > wanted_height) {
								_DrawWidth = (int)((double)_DrawWidth * ((double)wanted_height / (double)_DrawHeight));
								_DrawHeight = wanted_height;
							}
						} else {
							_DrawWidth = wanted_width;
							_DrawHeight = wanted_height;
						}
					} else if (wanted_width > 0) {
						_DrawHeight = (int)((double)_DrawHeight * ((double)wanted_width / (double)_DrawWidth));
						_DrawWidth = wanted_width;
					} else {
						_DrawWidth = (int)((double)_DrawWidth * ((double)wanted_height / (double)_DrawHeight));
						_DrawHeight = wanted_height;
					}

					// With NotSet the sizes are still computed but the original bytes are stored
					// unchanged, and the browser scales them via the CSS size.
					if (this.OptimizeMode != OptimizeMode.NotSet) {
						// create new bitmap object with defined width and height
						Bitmap resized = new Bitmap(_DrawWidth, _DrawHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
						using (Graphics g = Graphics.FromImage(resized)) {
							g.Clear(Color.Transparent);
							g.InterpolationMode = InterpolationMode.HighQualityBicubic;
							g.DrawImage(img, new Rectangle(0, 0, _DrawWidth, _DrawHeight));
						}
						ms = new MemoryStream();
						ms.Position = 0;
						// The resized image is re-encoded as JPEG whatever the source format was,
						// replacing binary.
						resized.Save(ms, ImageFormat.Jpeg);
						resized.Dispose();
						img.Dispose();
						
						ms.Position = 0;
						binary = new byte[(int)ms.Length];
						ms.Read(binary, 0, (int)ms.Length);
						ms.Close();
					}
				}
				img.Dispose();
				srcStream.Close();
			}

			// No bytes means an empty src.
			if (binary.Length == 0) {
				return "";
			}

			// generate new guid and save image in to session
			string guid = GenerateNewGuid(binary);

			// generate url to get image back
			if (this.GetImageMode == GetImageMode.HttpHandler) {
				// In HttpHandler mode the request goes to the handler instead of back to this
				// page.
				url = this.ResolveUrl(this.HttpHandlerUrl);
			}
			url = url.Replace(" ", "%20");

			// Any existing query string is dropped, so only the key, width and height remain, e.g.
			// "Default.aspx?oboutsmiguid=12345&width=400&height=300".
			int index1 = url.IndexOf("?");
			if (index1 > 0) {
				url = url.Substring(0, index1);
			}
			// Width and height let the handler draw its placeholder at the same size if the
			// session entry is gone.
			url = url + "?" + GetImageHandler.QueryParameter + "=" + guid + "&width=" + this._DrawWidth.ToString() + "&height=" + this._DrawHeight.ToString();
			
			if (!RelativeImageUrl) {
				// An absolute URL takes its scheme from SERVER_PROTOCOL ("HTTP/1.1" gives "http"),
				// adds "s" when HTTPS is "on", and omits the port when it is 80 or 443 whatever
				// the scheme.
				bool https = this.Page.Request.ServerVariables["HTTPS"] == "on";

				string baseProtocol = this.Page.Request.ServerVariables["SERVER_PROTOCOL"].Split(new char[] { '/' })[0].ToLower();
				string sProtocol = baseProtocol + (https ? "s" : "");

				string sPort = ":" + this.Page.Request.ServerVariables["SERVER_PORT"];
				if ((sPort == ":80") || (sPort == ":443")) {
					sPort = "";
				}

				string Baseaddress = sProtocol + "://" + this.Page.Request.ServerVariables["SERVER_NAME"] + sPort;
				
				url = Baseaddress + url;
			}
            
			return url;
		}

		protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection) {
			base.LoadPostData(postDataKey, postCollection);
			// Returning false means this control never reports changed post data.
			return false;
		}

		protected override void OnInit(EventArgs e) {
			// Processing when smart image is used in 'Page' mode
			if (!IsDesign) {
				// An image request carrying the key is answered here, before the page builds
				// anything else.
				string requestGuid = this.Context.Request.QueryString[GetImageHandler.QueryParameter];
				if (!string.IsNullOrEmpty(requestGuid)) {
					GetImageHandler.ProcessGuid(this.Context, requestGuid);
					// ProcessGuid has ended the response, so base initialization must not run for
					// this request.
					return;	// ATTENTION: VERY IMPORTANT RETURN
				}
			}
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
		}

		protected override void OnPreRender(EventArgs e) {
			if (!this.IsDesign) {
				// define image
				this.Attributes["src"] = generateNewImage();
				this.Attributes["alt"] = this.ToolTip;
				if (ImageAlign != ImageAlign.NotSet) {
					this.Attributes["align"] = ImageAlign.ToString();
				}
			}

			base.OnPreRender(e);
			if (!IsDesign) {
				// Registering makes LoadPostData run on postbacks of the page.
				Page.RegisterRequiresPostBack(this); // this is used when smart image is in 'Page' mode
			}
		}

		protected override void DescribeComponent(ScriptComponentDescriptor descriptor) {
			base.DescribeComponent(descriptor);
		}

		protected override Style CreateControlStyle() {
			// The style shares this control's ViewState and holds the control so it can read the
			// drawn size.
			SmartImageStyle style = new SmartImageStyle(this, this.ViewState);
			return style;
		}

        /// <summary>
        /// Returns nullValue when nothing is stored; a stored value of another type makes the cast
        /// throw.
        /// </summary>
        protected T GetPropertyValue<T>(string propertyName, T nullValue) {
            if (this.ViewState[propertyName] == null)
                return nullValue;
            return (T)this.ViewState[propertyName];
        }
        protected void SetPropertyValue<T>(string propertyName, T value) {
            this.ViewState[propertyName] = value;
        }

        #region Styles
        private sealed class SmartImageStyle : Style {
			SmartImage _smartImage;

			public SmartImageStyle(SmartImage smartImage, StateBag state)
				: base(state) {
				_smartImage = smartImage;
			}

			/// <summary>
			/// Any Width/Height from the base style is replaced by the drawn size in pixels,
			/// written only when it is positive.
			/// </summary>
			protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver) {
				base.FillStyleAttributes(attributes, urlResolver);

				attributes.Remove(HtmlTextWriterStyle.Height);
				attributes.Remove(HtmlTextWriterStyle.Width);

				if (_smartImage._DrawWidth > 0) {
					attributes.Add(HtmlTextWriterStyle.Width, _smartImage._DrawWidth + "px");
				}
				if (_smartImage._DrawHeight > 0) {
					attributes.Add(HtmlTextWriterStyle.Height, _smartImage._DrawHeight + "px");
				}
			}
		}
		#endregion
	}
}
