/*
 * Renders a CAPTCHA as an img element. Its src points back to the page, or to an HTTP handler,
 * with an oboutcaptchaguid query string. On each prerender or client callback, generateNewImage
 * picks random characters from CharSet, builds an InnerCaptchaImage and optional concatenated WAV
 * audio, and stores them in session as an object array {text, image, audio?} under a fresh random
 * key. The key goes to the browser in a hidden field and comes back through LoadPostData or as a
 * callback argument, so TestText can compare user input with the stored text.
 * GetImageHandler.ProcessGuid reads the same session entry to stream the JPEG or WAV, or draws a
 * "Session lost" image when the entry is gone.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Obout.Ajax.UI.Captcha.Wave;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using System.Data;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Web.UI.Design;
using System.IO;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Security.Cryptography;


namespace Obout.Ajax.UI.Captcha
{
	/// <summary>
	/// CAPTCHA image control
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.Captcha.CaptchaImage", "Obout.Ajax.UI.Captcha.Captcha.js")]
	[ClientCssResource("Obout.Ajax.UI.Captcha.Captcha.css")]
	[ParseChildren(true)]
	[PersistChildren(false)]
	[RequiredScript(typeof(AjaxControlToolkit.CommonToolkitScripts))]
	[Designer(typeof(CaptchaImageDesigner))]
	public class CaptchaImage : ScriptControlBase
	{
		/// <summary>
		/// Name of the named mutex that GenerateNewGuid holds while it picks an unused session key
		/// and stores the entry there.
		/// </summary>
		private const string MUTEX_LOCKED_FORMAT = "OboutCaptcha locked";

		/// <summary>
		/// A single cryptographic generator shared by all instances; NextRandom locks it because
		/// requests on several threads may draw from it at once.
		/// </summary>
		private static readonly RandomNumberGenerator _rng = RandomNumberGenerator.Create();

		/// <summary>
		/// Returns a value in [0, maxValue) by reading four random bytes as an unsigned integer and
		/// taking the remainder; e.g. maxValue 35 with bytes giving 100 yields 30. maxValue must be
		/// positive, since zero would divide by zero.
		/// </summary>
		private static int NextRandom(int maxValue)
		{
			byte[] bytes = new byte[4];
			lock (_rng)
			{
				_rng.GetBytes(bytes);
			}
			return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maxValue);
		}

		#region private properties

		/// <summary>
		/// Text stored at index 0 of the session entry for CurrentGuid. Any failure (no session, no
		/// entry, wrong type) is swallowed and yields an empty string, which TestText treats as a
		/// failed check.
		/// </summary>
		private string RenderedText
		{
			get
			{
				string result = "";

				try
				{
					object[] arr = (object[])Page.Session[CurrentGuid];
					result = (string)(arr[0]);
				}
				catch
				{
				}

				return result;
			}
		}

		/// <summary>
		/// WAV bytes from index 2 of the session entry, which exists only when generateNewImage
		/// found audio files; otherwise, or on any failure reading the entry, null.
		/// </summary>
		private byte[] GeneratedSound
		{
			get
			{
				byte[] result = null;

				try
				{
					object[] arr = (object[])Page.Session[CurrentGuid];

					if (arr.Length > 2)
					{
						result = (byte[])(arr[2]);
					}
				}
				catch
				{
				}

				return result;
			}
		}

		#endregion

		/// <summary>
		/// Session key of this control's current entry. GenerateNewGuid sets it, LoadPostData sets
		/// it from the hidden field, and the callback methods set it from their argument; it is
		/// empty until one of these runs.
		/// </summary>
		private string _currentGuid = "";

		#region ids, ClientStates, etc.

		/// <summary>
		/// Name of the hidden field that carries CurrentGuid to the browser and back; including
		/// ClientID keeps several captchas on one page apart.
		/// </summary>
		protected string CurrentGuidId
		{
			get
			{
				return "_CurrentGuid_" + ClientID;
			}
		}

		protected string CurrentGuid
		{
			get
			{
				return _currentGuid;
			}
		}

		/// <summary>
		/// Resolved ProgressImage when one is set, otherwise an embedded web resource image;
		/// DescribeComponent passes it to the client component.
		/// </summary>
		protected string ProgressImageSrc
		{
			get
			{
				if (ProgressImage.Length > 0)
				{
					return LocalResolveUrl(ProgressImage);
				}
				else
				{
					return Page.ClientScript.GetWebResourceUrl(typeof(CaptchaImage), "Obout.Ajax.UI.HTMLEditor.Images.ed_wait.gif");
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Client-side function called on 'imageChanged' event fire
		/// </summary>
		[ExtenderControlEvent]
		[ClientPropertyName("imageChanged")]
		[DefaultValue("")]
		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[Description("Client-side function called on 'imageChanged' event fire")]
		public virtual string OnClientImageChanged
		{
			get
			{
				return (string)(ViewState["OnClientImageChanged"] ?? string.Empty);
			}
			set
			{
				ViewState["OnClientImageChanged"] = value;
			}
		}

		/// <summary>
		/// Cascading Style Sheet (CSS) class of the progress layer when a new control's image is loading (when the 'ShowProgress' property is set to 'true').
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("progressLayerCssClass")]
		[DefaultValue("oaui_captchaprogresslayer")]
		[Category("Appearance")]
		[Description("Cascading Style Sheet (CSS) class of the progress layer when a new control's image is loading (when the 'ShowProgress' property is set to 'true').")]
		public virtual string ProgressLayerCssClass
		{
			get
			{
				return GetPropertyValue("ProgressLayerCssClass", "oaui_captchaprogresslayer");
			}
			set
			{
				SetPropertyValue("ProgressLayerCssClass", value);
			}
		}

		/// <summary>
		/// Z-index of the progress layer and image when a new control's image is loading (when the 'ShowProgress' property is set to 'true')
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("progressLayerZIndex")]
		[DefaultValue(10000)]
		[Category("Appearance")]
		[Description("Z-index of the progress layer and image when a new control's image is loading (when the 'ShowProgress' property is set to 'true')")]
		public virtual int ProgressLayerZIndex
		{
			get
			{
				return GetPropertyValue("ProgressLayerZIndex", 10000);
			}
			set
			{
				SetPropertyValue("ProgressLayerZIndex", value);
			}
		}

		/// <summary>
		/// Whether to show the progress layer and image while a new control's image is loading
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("showProgress")]
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Whether to show the progress layer and image while a new control's image is loading")]
		public virtual bool ShowProgress
		{
			get
			{
				return GetPropertyValue("ShowProgress", true);
			}
			set
			{
				SetPropertyValue("ShowProgress", value);
			}
		}


		/// <summary>
		/// Relative URL of the 'progress' image used while a new control's image is loading (when the 'ShowProgress' property is set to 'true')
		/// </summary>
		[DefaultValue("")]
		[Category("Appearance")]
		[Description("Relative URL of the 'progress' image used while a new control's image is loading (when the 'ShowProgress' property is set to 'true')")]
		public virtual string ProgressImage
		{
			get
			{
				return GetPropertyValue("ProgressImage", "");
			}
			set
			{
				SetPropertyValue("ProgressImage", value);
			}
		}

		/// <summary>
		/// Whether to use realtive URL for the image
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Whether to use realtive URL for the image")]
		public virtual bool RelativeImageUrl
		{
			// When false, generateNewImage prefixes the image URL with a scheme, server name and
			// port built from server variables.
			get
			{
				return GetPropertyValue("RelativeImageUrl", true);
			}
			set
			{
				SetPropertyValue("RelativeImageUrl", value);
			}
		}


		/// <summary>
		/// ID of 'get audio code' link element
		/// </summary>
		[DefaultValue("")]
		[Category("Behavior")]
		[Description("ID of 'get audio code' link element")]
		public virtual string AudioLinkID
		{
			get
			{
				return (string)(ViewState["AudioLinkID"] ?? "");
			}
			set
			{
				ViewState["AudioLinkID"] = value;
			}
		}

		/// <summary>
		/// Relative URL of the folder with WAV files of sounds
		/// </summary>
		[DefaultValue("~/App_Obout/Captcha/Sounds")]
		[Category("Behavior")]
		[Description("Relative URL of the folder with WAV files of sounds")]
		public virtual string AudioFolder
		{
			get
			{
				// generateNewImage looks in this folder for one WAV file per character, named
				// after the character, e.g. "A.WAV".
				return GetPropertyValue("AudioFolder", "~/App_Obout/Captcha/Sounds");
			}
			set
			{
				SetPropertyValue("AudioFolder", value);
			}
		}

		/// <summary>
		/// Whether audio support is enabled
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("audioEnabled")]
		[DefaultValue(false)]
		[Category("Behavior")]
		[Description("Whether audio support is enabled")]
		public virtual bool AudioEnabled
		{
			get
			{
				return GetPropertyValue("AudioEnabled", false);
			}
			set
			{
				SetPropertyValue("AudioEnabled", value);
			}
		}

		/// <summary>
		/// Url of .ASHX file used to get image when 'GetImageMode' is set to 'HttpHandler'
		/// </summary>
		[DefaultValue("OboutCaptchaHandler.ashx")]
		[Category("Appearance")]
		[Description("Url of .ASHX file used to get image when 'GetImageMode' is set to 'HttpHandler'")]
		public virtual string HttpHandlerUrl
		{
			get
			{
				return GetPropertyValue("HttpHandlerUrl", "OboutCaptchaHandler.ashx");
			}
			set
			{
				SetPropertyValue("HttpHandlerUrl", value);
			}
		}

		/// <summary>
		/// Used method to retrieve the source image for the control
		/// </summary>
		[DefaultValue(GetImageModes.Page)]
		[Category("Behavior")]
		[Description("Used method to retrieve the source image for the control")]
		public virtual GetImageModes GetImageMode
		{
			get
			{
				return GetPropertyValue("GetImageMode", GetImageModes.Page);
			}
			set
			{
				SetPropertyValue("GetImageMode", value);
			}
		}

		/// <summary>
		/// Available chars (delimited with a semicolon) for the generated text in the image.
		/// </summary>
		[DefaultValue("1;2;3;4;5;6;7;8;9;0;A;B;C;D;E;F;G;H;I;J;K;L;M;N;P;Q;R;S;T;U;V;W;X;Y;Z")]
		[Category("Appearance")]
		[Description("Available chars (delimited with a semicolon) for the generated text in the image.")]
		public virtual string CharSet
		{
			// Only the first character of each semicolon-separated item is used; empty items are
			// ignored by generateNewImage and OnPreRender.
			get
			{
				return GetPropertyValue("CharSet", "1;2;3;4;5;6;7;8;9;0;A;B;C;D;E;F;G;H;I;J;K;L;M;N;P;Q;R;S;T;U;V;W;X;Y;Z");
			}
			set
			{
				SetPropertyValue("CharSet", value);
			}
		}

		/// <summary>
		/// Font warp level in the image.
		/// </summary>
		[DefaultValue(NoiseLevel.Medium)]
		[Category("Appearance")]
		[Description("Font warp level in the image.")]
		public virtual NoiseLevel FontWarpLevel
		{
			get
			{
				return GetPropertyValue("FontWarpLevel", NoiseLevel.Medium);
			}
			set
			{
				SetPropertyValue("FontWarpLevel", value);
			}
		}

		/// <summary>
		/// Background noise level in the image.
		/// </summary>
		[DefaultValue(NoiseLevel.Low)]
		[Category("Appearance")]
		[Description("Background noise level in the image.")]
		public virtual NoiseLevel BackgroundNoise
		{
			get
			{
				return GetPropertyValue("BackgroundNoise", NoiseLevel.Low);
			}
			set
			{
				SetPropertyValue("BackgroundNoise", value);
			}
		}

		/// <summary>
		/// Lines noise level in the image.
		/// </summary>
		[DefaultValue(NoiseLevel.Low)]
		[Category("Appearance")]
		[Description("Lines noise level in the image.")]
		public virtual NoiseLevel LineNoise
		{
			get
			{
				return GetPropertyValue("LineNoise", NoiseLevel.Low);
			}
			set
			{
				SetPropertyValue("LineNoise", value);
			}
		}


		/// <summary>
		/// The brush type used for the text in the image.
		/// </summary>
		[DefaultValue(BrushType.Confetti)]
		[Category("Appearance")]
		[Description("The brush type used for the text in the image.")]
		public virtual BrushType TextBrush
		{
			get
			{
				return GetPropertyValue("TextBrush", BrushType.Confetti);
			}
			set
			{
				SetPropertyValue("TextBrush", value);
			}
		}

		/// <summary>
		/// The brush type used for the background of the image.
		/// </summary>
		[DefaultValue(BrushType.Confetti)]
		[Category("Appearance")]
		[Description("The brush type used for the background of the image.")]
		public virtual BrushType BackBrush
		{
			get
			{
				return GetPropertyValue("BackBrush", BrushType.Confetti);
			}
			set
			{
				SetPropertyValue("BackBrush", value);
			}
		}

		/// <summary>
		/// Whether to ignore the case of the text in the control to be validated.
		/// </summary>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Whether to ignore the case of the text in the control to be validated.")]
		public virtual bool IgnoreCase
		{
			get
			{
				return GetPropertyValue("IgnoreCase", true);
			}
			set
			{
				SetPropertyValue("IgnoreCase", value);
			}
		}

		/// <summary>
		/// The number of characters in the text of the CAPTCHA image.
		/// </summary>
		[DefaultValue(6)]
		[Category("Appearance")]
		[Description("The number of characters in the text of the CAPTCHA image.")]
		public virtual int TextLength
		{
			get
			{
				return GetPropertyValue("TextLength", 6);
			}
			set
			{
				// Values below 1 are clamped to 1, so a zero or negative setting still asks for
				// one character.
				if (value < 1)
				{
					value = 1;
				}
				SetPropertyValue("TextLength", value);
			}
		}

		/// <summary>
		/// The filler color when non Solid Brush is used.
		/// </summary>
		[DefaultValue(typeof(Color), "LightGray")]
		[Category("Appearance")]
		[Description("The filler color when non Solid Brush is used.")]
		public virtual Color BrushFillerColor
		{
			get
			{
				return GetPropertyValue("BrushFillerColor", Color.LightGray);
			}
			set
			{
				SetPropertyValue("BrushFillerColor", value);
			}
		}




		/// <summary>
		/// The background color.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(Color), "White")]
		[Category("Appearance")]
		[Description("The background color.")]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		/// <summary>
		/// The foreground color.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(Color), "DarkGray")]
		[Category("Appearance")]
		[Description("The foreground color.")]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		/// <summary>
		/// Height of the control.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(System.Web.UI.WebControls.Unit), "40px")]
		[Category("Appearance")]
		[Description("Height of the control.")]
		public override Unit Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				// Only pixel units are accepted because generateNewImage casts Width.Value and
				// Height.Value straight to bitmap dimensions and query string numbers; a value
				// such as 50% throws here.
				if (value.Type != UnitType.Pixel)
				{
					throw new InvalidCastException("Sizes in pixels are allowed only");
				}
				base.Height = value;
			}
		}

		/// <summary>
		/// Width of the control.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(System.Web.UI.WebControls.Unit), "200px")]
		[Category("Appearance")]
		[Description("Width of the control.")]
		public override Unit Width
		{
			get
			{
				return base.Width;
			}
			set
			{
				if (value.Type != UnitType.Pixel)
				{
					throw new InvalidCastException("Sizes in pixels are allowed only");
				}
				base.Width = value;
			}
		}



		/// <summary>
		/// Font family for the text in the CAPTCHA image.
		/// </summary>
		[DefaultValue("Verdana")]
		[Category("Appearance")]
		[Description("Font family for the text in the CAPTCHA image.")]
		public virtual string FontFamily
		{
			get
			{
				return GetPropertyValue("FontFamily", "Verdana");
			}
			set
			{
				SetPropertyValue("FontFamily", value);
			}
		}


		#endregion Properties


		#region Ctor

		/// <summary>
		/// Renders as an img tag. The defaults are assigned through the overridden setters, so the
		/// stored sizes are the pixel values 200x40 that the bitmap is drawn at.
		/// </summary>
		public CaptchaImage()
			: base(true, HtmlTextWriterTag.Img)
		{
			Height = new Unit(40, UnitType.Pixel);
			Width = new Unit(200, UnitType.Pixel);
			ForeColor = Color.DarkGray;
			BackColor = Color.White;
		}
		#endregion


		#region Public methods
		/// <summary>
		/// Tries CaptchaValidator.myFindControl from the naming container first, then the base
		/// lookup, then each enclosing naming container outward, and returns the first hit or null.
		/// DescribeComponent relies on this to locate AudioLinkID outside this control's own naming
		/// scope.
		/// </summary>
		public override Control FindControl(string id)
		{
			// this is for CaptchaValidator, just to let it know that this is a captcha control
			Control c = CaptchaValidator.myFindControl(NamingContainer, id, true);
			if (c != null)
			{
				return c;
			}

			// to enable FindControl work inside the parent (including the Login control which is a special case, since it implements virtual INamingContainer)
			c = base.FindControl(id);
			if (c != null)
			{
				return c;
			}

			// Walks outward one naming container at a time, so an ID declared in any outer
			// container is still found.
			for (Control parent = NamingContainer; parent != null; parent = parent.NamingContainer)
			{
				c = parent.FindControl(id);
				if (c != null)
				{
					return c;
				}
			}

			return null;
		}

		/// <summary>
		/// Recovers the session key from the hidden field registered in OnPreRender; an empty or
		/// absent value leaves _currentGuid unchanged. Returning false means no post-data-changed
		/// event is raised.
		/// </summary>
		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			base.LoadPostData(postDataKey, postCollection);

			// client's value of CurrentGuid gets lost at the postback, we have to preserve it manually
			string guid = postCollection[CurrentGuidId];
			if (!string.IsNullOrEmpty(guid))
			{
				_currentGuid = guid;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// When the request itself asks for an image or sound, ProcessGuid writes the response and
		/// calls Response.End. In that case base.OnInit is skipped and the page is not rendered
		/// normally.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// prevent the image from being generated here
			if (!IsDesign)
			{
				// if the captcha has been processed in ProcessGuid of HttpHandler, then no need to continue
				string guid = Context.Request.QueryString["oboutcaptchaguid"];
				if (!string.IsNullOrEmpty(guid))
				{
					Obout.Ajax.UI.Captcha.GetImageHandler.ProcessGuid(Context, guid);
					return;
				}
			}
			// pass it up the tree since the BaseControl expects this event
			base.OnInit(e);
		}

		/// <summary>
		/// GetPropertyValue returns a default without storing it, so reading FontFamily and writing
		/// it back puts an explicit value into ViewState.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// store the font family in the view state
			FontFamily = FontFamily;
			base.OnLoad(e);
		}

		/// <summary>
		/// Stores array in session under a fresh numeric key and makes that key current. The mutex
		/// is requested with initial ownership; if it already existed, WaitOne blocks until the
		/// other holder releases it. Random non-negative integers are drawn until one not yet used
		/// as a session key is found, e.g. "183402117", and the mutex is released in finally even
		/// if the session write throws.
		/// </summary>
		private void GenerateNewGuid(object[] array)
		{
			bool createdNew;
			using (Mutex m = new Mutex(true, MUTEX_LOCKED_FORMAT, out createdNew))
			{
				string str = "";
				try
				{
					if (!createdNew)
					{
						m.WaitOne();
					}

					bool contains = true;
					while (contains)
					{
						str = NextRandom(int.MaxValue).ToString();
						contains = (Page.Session[str] != null);
					}
					Page.Session[str] = array;
				}
				finally
				{
					m.ReleaseMutex();
				}
				// Reached only after the session write succeeded; if it throws, the previous key
				// stays current.
				_currentGuid = str;
			}
		}

		/// <summary>
		/// Client callback: generates new src for the image
		/// </summary>
		/// <returns>url of the new image</returns>
		[ExtenderControlMethod(true)]
		protected virtual string GetNewUrl(string currentGuid)
		{
			// The browser sends the key it currently holds, so generateNewImage can dispose that
			// entry before creating a new one; the returned URL carries the new key. During
			// callbacks, LoadClientState has already restored the rendering settings.
			_currentGuid = currentGuid;
			return generateNewImage();
		}

		/// <summary>
		/// Client callback: validates whether 'text' is correct
		/// </summary>
		/// <returns>whether 'text' is correct</returns>
		[ExtenderControlMethod(true)]
		protected virtual bool TestTextCB(string text, string currentGuid)
		{
			// Points the control at the key the browser holds, then compares text with that entry
			// through TestText.
			_currentGuid = currentGuid;
			return TestText(text);
		}

		/// <summary>
		/// Builds the src URL for a fresh challenge. It chooses distinct characters, frees the
		/// previous session entry, renders the bitmap, optionally assembles audio, stores
		/// everything under a new key, and formats the URL with that key and the pixel size.
		/// </summary>
		private string generateNewImage()
		{
			// if rawurl is used, so mobile phones with JS support are able to work properly with nested paths "./"
			string path = (ResolveUrl(HttpHandlerUrl) != LocalResolveUrl(HttpHandlerUrl)) ? Page.Request.RawUrl : Page.Request.Path;

			string[] arr = CharSet.Split(';');

			// Counts usable distinct characters. An item is discounted if it is empty or if an
			// earlier non-empty item starts with the same character, so "A;B;;A" gives 4 - 1
			// (empty) - 1 (repeat A) = 2.
			int charArrLength = arr.Length;

			for (int j = 0; j < arr.Length; j++)
			{
				if (arr[j].Length == 0 || Array.FindIndex(arr, 0, j, a => a.Length > 0 && a[0] == arr[j][0]) >= 0)
				{
					charArrLength--;
				}
			}
			// The text length is the smaller of the distinct count and TextLength, so the loop
			// below never runs out of unused characters. "A;B;;A" with TextLength 6 gives a
			// 2-character text, and a CharSet with no usable items gives an empty text.
			if (charArrLength > this.TextLength)
			{
				charArrLength = TextLength;
			}

			string text = "";
			for (int i = 0; i < charArrLength; i++)
			{
				char character = '\x0';
				// Redraws until it gets a non-empty item whose first character is not yet in the
				// text, so no character repeats.
				do
				{
					character = '\x0';
					string str = arr[NextRandom(arr.Length)];
					if (str.Length > 0)
						character = str[0];
				} while (character == '\x0' || text.Contains(character.ToString()));
				text += character;
			}


			// Disposes the bitmap and wrapper of the entry being replaced. The catch swallows an
			// entry of unexpected shape, and finally still clears the slot.
			if (Page.Session[CurrentGuid] != null)
			{
				try
				{
					object[] arr2 = (object[])Page.Session[CurrentGuid];
					InnerCaptchaImage dci = (InnerCaptchaImage)arr2[1];
					if (dci != null)
					{
						dci.Image.Dispose();
						dci.Dispose();
					}
				}
				catch
				{
				}
				finally
				{
					Page.Session[CurrentGuid] = null;
				}
			}

			// Width and Height are pixel units because their setters enforce it, so their values
			// cast directly to bitmap dimensions.
			InnerCaptchaImage newCi = new InnerCaptchaImage(text, (int)Width.Value, (int)Height.Value, FontFamily, ForeColor, BackColor, BrushFillerColor,
				TextBrush, BackBrush, LineNoise, BackgroundNoise, FontWarpLevel);

			byte[] audio = null;

			// Builds the spoken version from one "<character>.WAV" file per character in the
			// mapped folder. Characters without a file are skipped, so the sound can be shorter
			// than the text.
			if (AudioEnabled)
			{
				string audioDir = LocalResolveUrl(AudioFolder);

				// Trailing slashes and backslashes are trimmed before MapPath, e.g.
				// "/app/Sounds//" becomes "/app/Sounds".
				while (audioDir.Length > 0)
				{
					string t = audioDir.Substring(audioDir.Length - 1, 1);
					if (t != "\\" && t != "/")
					{
						break;
					}
					audioDir = audioDir.Substring(0, audioDir.Length - 1);
				}

				string physAudioDirPath = HttpContext.Current.Server.MapPath(audioDir);

				if (Directory.Exists(physAudioDirPath))
				{
					List<string> files = new List<string>();
					for (int i = 0; i < text.Length; i++)
					{
						string path2 = Path.Combine(physAudioDirPath, text.Substring(i, 1) + ".WAV");
						if (File.Exists(path2))
						{
							files.Add(path2);
						}
					}
					if (files.Count > 0)
					{
						audio = ConcatenateSound(files);
					}
				}
			}

			// The entry has two items without audio and three with it; GeneratedSound and
			// ProcessGuid check the length before reading index 2.
			if (audio == null)
			{
				GenerateNewGuid(new object[] { text, newCi });
			}
			else
			{
				GenerateNewGuid(new object[] { text, newCi, audio });
			}

			// In HttpHandler mode the URL targets the .ashx handler. In Page mode it targets the
			// current page, whose OnInit serves the image.
			if (GetImageMode == GetImageModes.HttpHandler)
			{
				path = ResolveUrl(HttpHandlerUrl);
			}

			// Spaces are escaped and an existing query string is removed before key and size are
			// appended, e.g. "/my app/Default.aspx?x=1" becomes
			// "/my%20app/Default.aspx?oboutcaptchaguid=123&width=200&height=40".
			path = path.Replace(" ", "%20");
			int z = path.IndexOf("?");
			if (z > 0)
			{
				path = path.Substring(0, z);
			}
			path += "?oboutcaptchaguid=" + CurrentGuid + "&width=" + ((int)Width.Value).ToString() + "&height=" + ((int)Height.Value).ToString();

			if (!RelativeImageUrl)
			{
				bool isHttps = (Page.Request.ServerVariables["HTTPS"] == "on");
				string protocol = Page.Request.ServerVariables["SERVER_PROTOCOL"].Split('/')[0].ToLower();
				string s = protocol + ((isHttps) ? "s" : "");
				string port = ":" + Page.Request.ServerVariables["SERVER_PORT"];
				if ((port == ":80") || (port == ":443"))
				{
					port = "";
				}
				string hostPath = s + "://" + Page.Request.ServerVariables["SERVER_NAME"] + port;
				path = hostPath + path;
			}

			return path;
		}



		/// <summary>
		/// Appends each WAV file's sample data into one in-memory WAV using the first file's
		/// format. Copying stops at the first file whose format differs and keeps what was written
		/// so far; an empty sequence returns null. Each reader is disposed after its copy, and the
		/// writer is finished before the stream is read back.
		/// </summary>
		public static byte[] ConcatenateSound(IEnumerable<string> sourceFiles)
		{
			byte[] buffer = new byte[1024];
			WaveFileWriter writer = null;
			MemoryStream ms = null;
			byte[] result = null;
			try
			{
				foreach (string sourceFile in sourceFiles)
				{
					WaveFileReader reader = new WaveFileReader(sourceFile);
					try
					{
						if (writer == null)
						{
							ms = new MemoryStream();
							writer = new WaveFileWriter(ms, reader.WaveFormat);
						}
						else
						{
							if (!reader.WaveFormat.Equals(writer.WaveFormat))
							{
								break;
							}
						}
						int read;
						while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
						{
							writer.Write(buffer, 0, read);
						}
					}
					finally
					{
						if (reader != null) reader.Dispose();
					}
				}
			} finally {
				if (writer != null) {
					writer.Finish();
					if (ms != null)
					{
						// Rewinds to the start so everything the writer produced is copied into
						// the result array.
						ms.Position = 0;
						result = new byte[ms.Length];
						ms.Read(result, 0, (int)ms.Length);
					}
					writer.Dispose();
				}
			}
			return result;
		}


		 #region Restoring client state


		/// <summary>
		/// Restores the rendering settings only during callbacks, so GetNewUrl and TestTextCB see
		/// the same size, colours, brushes and CharSet the page was rendered with.
		/// MachineKey.Unprotect with the "CaptchaImage" purpose throws if the data was altered or
		/// protected for another purpose.
		/// </summary>
		protected override void LoadClientState(string clientState)
		{
			if (Page.IsCallback)
			{
				Dictionary<string, object> properties = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(Encoding.UTF8.GetString(MachineKey.Unprotect(Convert.FromBase64String(clientState), "CaptchaImage")));

				this.TextLength = (int)properties["TextLength"];
				// Width and Height arrive as plain integers; new Unit(int) creates a pixel unit,
				// so the pixel-only setters accept it.
				this.Width = new Unit((int)properties["Width"]);
				this.Height = new Unit((int)properties["Height"]);
				this.FontFamily = (string)properties["FontFamily"];
				this.ForeColor = Color.FromArgb((int)properties["ForeColor"]);
				this.BackColor = Color.FromArgb((int)properties["BackColor"]);
				this.BrushFillerColor = Color.FromArgb((int)properties["BrushFillerColor"]);
				this.TextBrush = (BrushType)properties["TextBrush"];
				this.BackBrush = (BrushType)properties["BackBrush"];
				this.LineNoise = (NoiseLevel)properties["LineNoise"];
				this.BackgroundNoise = (NoiseLevel)properties["BackgroundNoise"];
				this.FontWarpLevel = (NoiseLevel)properties["FontWarpLevel"];
				this.CharSet = (string)properties["CharSet"];
			}
		}
		#endregion

		/// <summary>
		/// Serialises the settings to JSON, protects them with MachineKey under the "CaptchaImage"
		/// purpose, and Base64-encodes the result. Colours travel as ARGB integers and enums as
		/// numbers, matching the casts in LoadClientState.
		/// </summary>
		protected override string SaveClientState()
		{
			Dictionary<string, object> properties = new Dictionary<string, object>();

			properties["TextLength"] = TextLength;
			properties["Width"] = (int)Width.Value;
			properties["Height"] = (int)Height.Value;
			properties["FontFamily"] = FontFamily;
			properties["ForeColor"] = ForeColor.ToArgb();
			properties["BackColor"] = BackColor.ToArgb();
			properties["BrushFillerColor"] = BrushFillerColor.ToArgb();
			properties["TextBrush"] = TextBrush;
			properties["BackBrush"] = BackBrush;
			properties["LineNoise"] = LineNoise;
			properties["BackgroundNoise"] = BackgroundNoise;
			properties["FontWarpLevel"] = FontWarpLevel;
			properties["CharSet"] = CharSet;

			return Convert.ToBase64String(MachineKey.Protect(Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(properties)), "CaptchaImage"));
		}

		/// <summary>
		/// Only empty items are discounted here, so e.g. "A;B;C" with TextLength 6 throws;
		/// generateNewImage also discounts repeated first characters and shortens the text to fit.
		/// A new challenge is then rendered into src, which happens after postback validation, so
		/// TestText during postback still sees the key restored by LoadPostData.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{

			string[] arr = CharSet.Split(';');

			int charArrLength = arr.Length;
			for (int j = 0; j < arr.Length; j++)
			{
				if (arr[j].Length == 0)
				{
					charArrLength--;
				}
			}
			if (charArrLength < TextLength)
			{
				throw new Exception("obout Captcha: CharSet's length can not be less than TextLength");
			}

			// prevent the image from being generated in design mode
			if (!IsDesign)
			{
				// Each render produces a new image and key; generateNewImage disposes the entry it
				// replaces.
				this.Attributes["src"] = generateNewImage();
				this.Attributes["alt"] = ToolTip;
			}

			base.OnPreRender(e);
			if (!IsDesign)
			{
				// Registered after generateNewImage so the field carries the new key.
				// RegisterRequiresPostBack makes LoadPostData run on the next postback even though
				// no form field is named after this control.
				ScriptManager.RegisterHiddenField(this, CurrentGuidId, CurrentGuid);
				Page.RegisterRequiresPostBack(this);
			}
		}


		#region Obtaining JSON descriptor of client control

		/// <summary>
		/// Adds the progress image URL, and the audio link's client ID when AudioLinkID names a
		/// control that the overridden FindControl locates; an unknown ID is skipped.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
			descriptor.AddProperty("progressImageSrc", ProgressImageSrc);

			if (AudioLinkID.Length > 0)
			{
				Control c = FindControl(AudioLinkID);
				if (c != null)
				{
					descriptor.AddElementProperty("audioLink", c.ClientID);
				}
			}

			base.DescribeComponent(descriptor);
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Compares input with the text stored for CurrentGuid. An empty stored text (no session
		/// entry, or no usable CharSet items) fails. With IgnoreCase both sides are lower-cased, so
		/// "ab12" matches "AB12", and a null text throws NullReferenceException.
		/// </summary>
		public bool TestText(string text)
		{
			if (RenderedText.Length == 0)
			{
				return false;
			}
			if (IgnoreCase)
			{
				return (text.ToLower() == RenderedText.ToLower());
			}
			else
			{
				return (text == RenderedText);
			}
		}
		#endregion

		/// <summary>
		/// Uses a style that drops color and background-color from the rendered style attribute;
		/// ForeColor and BackColor are instead painted into the bitmap by InnerCaptchaImage.
		/// </summary>
		protected override Style CreateControlStyle()
		{
			Style style = new CaptchaImageStyle(ViewState);
			return style;
		}

		private sealed class CaptchaImageStyle : Style
		{
			public CaptchaImageStyle(StateBag state)
				: base(state)
			{
			}

			protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver)
			{
				base.FillStyleAttributes(attributes, urlResolver);
				attributes.Remove(HtmlTextWriterStyle.Color);
				attributes.Remove(HtmlTextWriterStyle.BackgroundColor);
			}
		}

		/// <summary>
		/// Returns nullValue when the key is absent, otherwise casts the stored value; the default
		/// stays in code and is never written back.
		/// </summary>
		protected T GetPropertyValue<T>(string propertyName, T nullValue)
		{
			if (ViewState[propertyName] == null)
			{
				return nullValue;
			}

			return (T)ViewState[propertyName];
		}

		protected void SetPropertyValue<T>(string propertyName, T value)
		{
			ViewState[propertyName] = value;
		}
	}
	/// <summary>
	/// Design-time rendering that shows a placeholder image from an embedded resource at the
	/// control's pixel size instead of generating a challenge.
	/// </summary>
	public sealed class CaptchaImageDesigner : ControlDesigner
	{
		private CaptchaImage CaptchaImage
		{
			get { return (CaptchaImage)Component; }
		}

		public override string GetDesignTimeHtml(DesignerRegionCollection regions)
		{
			StringBuilder builder = new StringBuilder(1024);
			StringWriter writer = new StringWriter(builder);
			HtmlTextWriter hWriter = new HtmlTextWriter(writer);
			hWriter.AddAttribute(HtmlTextWriterAttribute.Src, CaptchaImage.Page.ClientScript.GetWebResourceUrl(typeof(CaptchaImage), "Obout.Ajax.UI.Captcha.CaptchaInDesign.gif"));
			hWriter.AddAttribute(HtmlTextWriterAttribute.Width, CaptchaImage.Width.Value.ToString());
			hWriter.AddAttribute(HtmlTextWriterAttribute.Height, CaptchaImage.Height.Value.ToString());
			hWriter.RenderBeginTag(HtmlTextWriterTag.Img);
			hWriter.RenderEndTag();
			return builder.ToString();
		}

		/// <summary>
		/// Delegates with no designer regions.
		/// </summary>
		public override string GetDesignTimeHtml()
		{
			return GetDesignTimeHtml(null);
		}
	}

	/// <summary>
	/// This HttpHandler serves the '.ashx' page of the Captcha control with the complete image in case the 'GetImageMode' property is set to 'HttpHandler'.
	/// </summary>
	public class GetImageHandler : IHttpHandler, IReadOnlySessionState, IRequiresSessionState
	{
		/// <summary>
		/// Upper bound for the width and height of the "Session lost" image, which come from the
		/// query string; width=99999 gives a 2000-pixel-wide bitmap.
		/// </summary>
		private const int MaxErrorImageSize = 2000;

		/// <summary>
		/// A missing or non-numeric value gives defaultValue, values below 1 become 1, and larger
		/// ones are capped, so "abc" gives the default, "-5" gives 1 and "300" stays 300.
		/// </summary>
		private static int ParseImageSize(string value, int defaultValue)
		{
			int result;
			if (string.IsNullOrEmpty(value) || !int.TryParse(value, out result))
			{
				return defaultValue;
			}
			if (result < 1)
			{
				return 1;
			}
			return Math.Min(result, MaxErrorImageSize);
		}

		/// <summary>
		/// The handler takes read-only session state, so it can read entries the page stored but
		/// writes none; without oboutcaptchaguid nothing is written.
		/// </summary>
		public void ProcessRequest(HttpContext context)
		{
			string guid = context.Request.QueryString["oboutcaptchaguid"];
			if (!string.IsNullOrEmpty(guid))
			{
				ProcessGuid(context, guid);
			}
		}

		/// <summary>
		/// Shared by the handler and by CaptchaImage.OnInit in Page mode. With playsound it sends
		/// the stored WAV bytes as an attachment; otherwise it streams the stored bitmap as JPEG,
		/// and a missing entry produces a generated "Session lost" JPEG. Response.End is reached on
		/// every path.
		/// </summary>
		public static void ProcessGuid(HttpContext context, string guid)
		{
			string strPlayName = context.Request.QueryString["playsound"];
			if (context.Session[guid] != null)
			{
				try
				{
					object[] arr = (object[])context.Session[guid];
					// An entry without audio, or with empty audio, writes nothing, so the client
					// gets an empty response.
					if (!string.IsNullOrEmpty(strPlayName))
					{
						if (arr.Length > 2)
						{
							byte[] buf = (byte[])(arr[2]);
							if (buf.Length > 0)
							{
								context.Response.ClearContent();
								context.Response.ClearHeaders();
								context.Response.Buffer = true;
								context.Response.AddHeader("content-disposition", "attachment; filename=captcha.wav");
								context.Response.AddHeader("Content-Transfer-Encoding", "binary");
								context.Response.ContentType = "audio/x-wav";
								context.Response.BinaryWrite(buf);
								context.Response.Flush();
							}
						}
					}
					else
					{
						// The bitmap stays owned by the session entry and is not disposed here;
						// generateNewImage disposes it when the entry is replaced.
						InnerCaptchaImage dci = (InnerCaptchaImage)arr[1];
						Bitmap bmp = dci.Image;
						context.Response.ContentType = "image/jpeg";
						bmp.Save(context.Response.OutputStream, ImageFormat.Jpeg);
					}
				}
				catch
				{
					// no need to process this exception since the situation is same with DynamicImage
				}
			}
			else
			{
				// draw an error "Session lost" here
				string sw = context.Request.QueryString["width"];
				string sh = context.Request.QueryString["height"];
				// The defaults match the control's default 200x40 pixel size.
				int w = ParseImageSize(sw, 200);
				int h = ParseImageSize(sh, 40);

				string s = "Session lost";
				Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
				Graphics g = Graphics.FromImage(bmp);
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.CompositingQuality = CompositingQuality.HighQuality;

				Rectangle rect = new Rectangle(0, 0, w, h);
				SolidBrush b = new SolidBrush(Color.LightSkyBlue);
				g.FillRectangle(b, rect);

				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;

				// fit text inside a label
				SizeF featureSize;
				int wi, he;
				// Starts at the rectangle height plus one and shrinks one point per pass. It stops
				// when the text fits the width, line height times line count fits the height, and
				// every character fits, or when 1 point is reached; for h = 40 the first try is 40
				// points. Each discarded font is disposed before the next is made.
				float fontSize = rect.Height + 1;
				Font f = null;
				do
				{
					fontSize = fontSize - 1.0F;
					if (f != null) f.Dispose();
					f = new Font("verdana", fontSize, FontStyle.Bold);
					featureSize = g.MeasureString(s, f, new SizeF(w, h), format, out wi, out he);
				}
				while (fontSize > 1.0F && ((featureSize.Width > rect.Width) || (featureSize.Height * he > rect.Height) || (wi < s.Length)));
				// The same brush, recoloured red, draws the text over the light blue fill.
				b.Color = Color.Red;
				g.DrawString(s, f, b, rect);
				
				context.Response.ContentType = "image/jpeg";
				bmp.Save(context.Response.OutputStream, ImageFormat.Jpeg);
				// The GDI+ objects are disposed only after the JPEG has been written to the
				// response.
				f.Dispose();
				format.Dispose();
				b.Dispose();
				g.Dispose();
				bmp.Dispose();
			}
			context.Response.End();
		}

		/// <summary>
		/// The handler has no instance fields, so one instance can serve many requests.
		/// </summary>
		public bool IsReusable
		{
			get
			{
				return true;
			}
		}
	}
}
