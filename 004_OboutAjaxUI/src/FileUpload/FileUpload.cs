/*
 * Renders a file picker made of a read-only text box, an invisible native file input over a
 * generated button image, and a progress bar, and gathers uploaded files on postback. Requests
 * that carry an oboutfileupload_image or oboutfileupload_control query value are sent in OnInit to
 * FileUploadHandler.processRequest, which serves the button image or receives transfers into the
 * temp folder. Ordinary requests build child controls, size them in OnPreRender from a composited
 * button bitmap, and register client scripts plus a random guid hidden field. On the next postback
 * PostedFiles rebuilds PostedFileInfo objects from "{index}${guid}_oboutfileupload_*" temp files,
 * OnLoad saves them to UploadFolder after BeforeFileSave, and OnUnload deletes them through
 * ClearAll. The control is also an IDataSource whose single view turns the posted files into rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using System.Data;
using System.Linq;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.Design;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obout.Ajax.UI.HTMLEditor;
using Obout.Ajax.UI.ProgressBar;

namespace Obout.Ajax.UI.FileUpload
{
	/// <summary>
	/// ParseChildren(true) with PersistChildren(false) makes inner markup set properties such as
	/// ProgressBar instead of adding child controls.
	/// </summary>
	[ClientScriptResource ("Obout.Ajax.UI.FileUpload.FileUpload", "Obout.Ajax.UI.FileUpload.FileUpload.js")]
	[RequiredScript (typeof (CommonToolkitScripts))]
	[ToolboxData("<{0}:FileUpload width=\"250px\" runat=\"server\"></{0}:FileUpload>")]
	[ParseChildren(true)]
	[PersistChildren(false)]
	[TypeConverter(typeof(OboutInnerPropertyConverter))]
	public class FileUpload : ScriptControlBase, IPostBackEventHandler, IDataSource
	{
		#region Fields (13)

		/// <summary>
		/// Read by CreateChildControls, which adds an expiration message when it is true;
		/// CheckExpiration sets it just before.
		/// </summary>
		private bool evaluationExpired = false;
		/// <summary>
		/// Set in OnPreRender; OnUnload reads it together with ClearIfRendered to decide whether
		/// temp files are deleted.
		/// </summary>
		private bool was_prerender = false;

		/// <summary>
		/// Created lazily by the View property and then reused for every GetView call.
		/// </summary>
		protected FileInfoSourceView SourceView;
		/// <summary>
		/// Backing field for _rm, created on first use.
		/// </summary>
		FileUploadLocalizationReader __rm;

		/// <summary>
		/// Keys into the Events handler list; one shared instance per type, so every control
		/// instance uses the same keys.
		/// </summary>
		private static readonly object BeforeFileSaveEvent = new object();
		private static readonly object DataSourceChangedEvent = new object();
		private ProgressBar.ProgressBar _progressbar = null;
		/// <summary>
		/// Created only when displayHtmlMarkup is true; DescribeComponent and OnPreRender read
		/// their ClientID and styles.
		/// </summary>
		private HtmlGenericControl textBox = null, wrapper = null;
		private HtmlInputFile input = null;
		/// <summary>
		/// Cached by GuidElementID after its first read.
		/// </summary>
		private string _guidElementID = null;

		/// <summary>
		/// When false, CreateChildControls builds no markup and DescribeComponent sends no client
		/// properties.
		/// </summary>
		internal bool displayHtmlMarkup=true;

		/// <summary>
		/// Filled by the PostedFiles getter; once it holds entries, later reads return the same
		/// list without touching the disk again.
		/// </summary>
		private Collection<PostedFileInfo> _postedfiles = new Collection<PostedFileInfo>();
		/// <summary>
		/// Empty until read from the posted hidden field; while empty, PostedFiles and ClearAll do
		/// not look at temp files.
		/// </summary>
		private string _guid="";
		/// <summary>
		/// Resolved in OnLoad and used by ClearAll; it stays empty if resolving the path threw.
		/// </summary>
		private string tempFolderName = "";
		/// <summary>
		/// Set by LoadPostData to the posted value of the file input, or to "nothing" when that
		/// value is missing or empty.
		/// </summary>
		private string _postedInputFile = "";

		/// <summary>
		/// Sent to the client as isUpdatePanel and also gates isMultiple in DescribeComponent.
		/// </summary>
		private bool isUpdatePanel = true;

		/// <summary>
		/// The only view name reported by GetViewNames; View creates its FileInfoSourceView with
		/// the first entry.
		/// </summary>
		protected static readonly string[] SourceViews = new string[] {
			"DefaultView"
		};

		#endregion Fields 

		#region Constructors (1) 
		
		/// <summary>
		/// Renders the control itself as a div.
		/// </summary>
		public FileUpload():base(false, HtmlTextWriterTag.Div)
		{
			// The outer div is always ltr; right-to-left direction is applied per child in
			// OnPreRender.
			base.Style[HtmlTextWriterStyle.Direction] = "ltr";
		}

		#region Events (1) 

		/// <summary>
		/// Raised from OnLoad once for each posted file with a non-zero length, before it is saved;
		/// the file is written under args.FileName unless a handler sets Cancel.
		/// </summary>
		[Description("Occurs when a Node is dragged and dropped.")]
		[Category("Behavior")]
		public event BeforeFileSaveEventHandler BeforeFileSave
		{
			// Handlers live in the Events list under BeforeFileSaveEvent, the same key
			// RaiseBeforeFileSave reads back.
			add	{ Events.AddHandler(BeforeFileSaveEvent, value);}
			remove { Events.RemoveHandler(BeforeFileSaveEvent, value);}
		}

		/// <summary>
		/// Handlers are stored in the Events list under DataSourceChangedEvent.
		/// </summary>
		[Category("Behavior")]
		[Description("Occurs when the properties of a data-bound control or the underlying data has changed.")]
		public event EventHandler DataSourceChanged
		{
			add
			{
				Events.AddHandler(DataSourceChangedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(DataSourceChangedEvent, value);
			}
		}
		
		#endregion Events 

		#endregion Constructors 

		#region Methods (38) 

		// Internal Methods (2) 

		internal string getStyleFileUrl(Page page)
		{
			// An empty StyleFile falls back to the stylesheet embedded in the assembly; otherwise
			// the given path is resolved against the control.
			if (StyleFile.Length <= 0)
				return (page.ClientScript.GetWebResourceUrl(typeof(FileUpload), "Obout.Ajax.UI.FileUpload.FileUpload.css"));
			else
				return LocalResolveUrl(StyleFile);
		}

		/// <summary>
		/// True only when the localization reader found the current language and the current UI
		/// culture reads right to left; OnPreRender uses it to set text direction.
		/// </summary>
		internal bool IsHebrew() {return _rm.LanguageFound && System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft;}

		// Private Methods (2) 

		static readonly RandomNumberGenerator randomStart = RandomNumberGenerator.Create();

		/// <summary>
		/// Turns 4 random bytes into an int and masks off the sign bit, so the text is a decimal
		/// number from 0 to 2147483647; for example bytes giving -5 become 2147483643. The lock is
		/// needed because one generator instance is shared by all requests.
		/// </summary>
		private static string randomGuid {
			get
			{
				byte[] bytes = new byte[4];
				lock (randomStart)
					randomStart.GetBytes(bytes);

				return (BitConverter.ToInt32(bytes, 0) & int.MaxValue).ToString();
			}
		}

		/// <summary>
		/// The value is spliced into temp file names, so it must be non-empty and hold no character
		/// that Path.GetInvalidFileNameChars lists; "123" passes, while "a/b" or "..\x" fail
		/// because of the separator.
		/// </summary>
		private static bool IsGuidValue(string value)
		{
			return !string.IsNullOrEmpty(value) && value.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}

		/// <summary>
		/// Passes a null page in design mode so the reader is built without a running request.
		/// </summary>
		private FileUploadLocalizationReader _rm
		{
			get
			{
				if (__rm == null)
					__rm = new FileUploadLocalizationReader(IsDesign ? null : this.Page);
				return __rm;
			}
		}

		/// <summary>
		/// Resolution order: TempFolderPath as an existing physical directory; otherwise
		/// TempFolderPath mapped as a virtual path through Page.MapPath, then Request.MapPath if
		/// that throws; with no TempFolderPath, the system temp path; and if the result is still
		/// empty, the machine-level "temp" environment variable. An exception from the second
		/// MapPath is not caught here, so callers that must not fail wrap this call.
		/// </summary>
		private string getTempFolderPathName()
		{
			string res = null;
			if (TempFolderPath.Length > 0)
			{
				// Stays true when the folder is not an existing directory, including when
				// Directory.Exists throws, so the value is then treated as a virtual path.
				bool continue2 = true;
				try
				{
					if (Directory.Exists(TempFolderPath))
					{
						continue2 = false;
						res = TempFolderPath;
					}
				}
				catch
				{ }
				if (continue2)
				{
					try
					{
						res = this.Page.MapPath(LocalResolveUrl(TempFolderPath));
					}
					catch
					{
						res = HttpContext.Current.Request.MapPath(LocalResolveUrl(TempFolderPath));
					}
				}
			}
			else
			{
				try
				{
					res = Path.GetTempPath();
				}
				catch
				{ res = ""; }
			}
			// Reached when GetTempPath threw and set res to an empty string.
			if (res.Length == 0)
				res = Environment.GetEnvironmentVariable("temp", EnvironmentVariableTarget.Machine);
			return res;
		}

		// Protected Methods (34) 

		protected string GetValue(string name, string defaultValue)
		{
			// Looks up a localized string by this control's type and key, returning defaultValue
			// when the reader has no entry.
			return _rm.GetString(this.GetType(), name, defaultValue);
		}

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Adds the class attribute before the base adds the rest, so CssClass, which defaults
            // to obout_ajax__fileupload, is always written.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            base.AddAttributesToRender(writer);
        }

		/// <summary>
		/// Accepts only dotted identifiers at least three characters long that start with a letter
		/// or underscore, end with a letter, digit or underscore, and contain no "..": "a.b"
		/// passes, "ab" fails on length, "a..b" fails on the double dot. Any failure throws and
		/// names the property.
		/// </summary>
		protected string CheckCorrectName(string name, string value)
		{
			Regex xxx = new Regex("^[A-Za-z_][A-Za-z0-9_.]+[A-Za-z0-9_]$", RegexOptions.Compiled);
			if (xxx.IsMatch(value) && value.IndexOf("..") < 0)
				return (value);
			throw new Exception("'" + name + "' property should contain correct client-side function name");
		}

        /// <summary>
        /// Builds the text box, then a wrapper div holding a fully transparent file input, then the
        /// progress bar. OnPreRender gives the wrapper the button image as its background, so the
        /// visible button is the picture while clicks land on the invisible native input above it.
        /// </summary>
        protected override void CreateChildControls()
		{
			// Must run before the markup is built so the expiration message is added first.
			CheckExpiration();
            if (evaluationExpired) {
                this.Controls.Add(Common.OboutLicense.CreateExpirationMessage("Obout.Ajax.UI.FileUpload", this.ID, ""));
            }
			
			if (displayHtmlMarkup)
			{
				textBox = new HtmlGenericControl("input");
				textBox.Attributes.Add("class", "textbox");
				textBox.Attributes.Add("readonly", "readonly");
				textBox.Style[HtmlTextWriterStyle.Display] = "inline";
				this.Controls.Add(textBox);

				wrapper = new HtmlGenericControl("div");
				wrapper.Style[HtmlTextWriterStyle.Display] = "inline";
				wrapper.Style["background-position"] = "right";
				wrapper.Style[HtmlTextWriterStyle.Position] = "absolute";
				wrapper.Style[HtmlTextWriterStyle.Overflow] = "hidden";
				this.Controls.Add(wrapper);

				input = new HtmlInputFile();
				input.Attributes.Add("class", "textbox");
				input.Style[HtmlTextWriterStyle.Display] = "inline";
				input.Style[HtmlTextWriterStyle.Position] = "relative";
				input.Style[HtmlTextWriterStyle.Cursor] = "pointer";
				input.Style["opacity"] = "0.0";
				input.Style["filter"] = "alpha(opacity=0)";

				// The accept attribute is copied only here, so Accept has to be set before child
				// controls are created.
				if (Accept.Length > 0)
					input.Attributes.Add("accept", Accept);

				wrapper.Controls.Add(input);

				// Adding the progress bar as a child gives it a ClientID and lets it render;
				// DescribeComponent passes that ID to the client component.
				this.Controls.Add(this.ProgressBar);
			}
		}

        private void CheckExpiration() {
            evaluationExpired = false;
        }

        /// <summary>
        /// Does nothing when no handler is attached, so the file is then saved under its original
        /// name.
        /// </summary>
        protected virtual void RaiseBeforeFileSave(BeforeFileSaveEventArgs e)
        {
            BeforeFileSaveEventHandler handles = (BeforeFileSaveEventHandler)Events[BeforeFileSaveEvent];
            if (handles != null)
                handles(this, e);
        }

		/// <summary>
		/// Sends the client component the child element IDs, the progress bar component, the
		/// localized message strings, the image URLs and the transfer URL. All of it is skipped
		/// when displayHtmlMarkup is false, leaving only the base properties.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
			if (displayHtmlMarkup)
			{
				descriptor.AddComponentProperty("progressbar", this.ProgressBar.ClientID);

				descriptor.AddElementProperty("textbox", textBox.ClientID);
				descriptor.AddElementProperty("wrapper", wrapper.ClientID);
				descriptor.AddElementProperty("inputFile", input.ClientID);
				// ID of the hidden field that OnPreRender registers with a random value; it
				// carries the guid back on postback.
				descriptor.AddElementProperty("guid", GuidElementID);

				descriptor.AddProperty("serverProcessingMessage", GetValue("ServerProcessing", "Processing..."));
				descriptor.AddProperty("serverFinishedMessage", GetValue("ServerFinished", "Finished..."));
				descriptor.AddProperty("serverErrorMessage", GetValue("ServerError", "Error"));

				descriptor.AddProperty("listTextFormate", GetValue("MultipleFilesSelected", "[ %d files selected ]"));
				descriptor.AddProperty("oneFileSelected", GetValue("OneFileSelected", "[ one file selected ]"));
				descriptor.AddProperty("emptyText", GetValue("EmptyText", "[ no files selected ]"));
				descriptor.AddProperty("speedFormat", GetValue("SpeedFormat", "%BYTES%/s"));
				descriptor.AddProperty("timeFormat", GetValue("TimeFormat", "%HOURS%:%MINUTES%:%SECONDS%s"));
				descriptor.AddProperty("timeElapsed", GetValue("TimeElapsed", "Elapsed time"));
				descriptor.AddProperty("timeEstimated", GetValue("TimeEstimated", "Estimated time"));
				descriptor.AddProperty("speed", GetValue("Speed", "Current speed"));

				descriptor.AddProperty("clearFilesList", GetValue("ClearFilesList", "Clear files list"));

				descriptor.AddProperty("inProgressImage", RealInProgressImage);
				descriptor.AddProperty("stopUploadImage", RealClearListImage);
				descriptor.AddProperty("infoImage", RealInfoImage);
				descriptor.AddProperty("uploadFinishedImage", RealUploadFinishedImage);
				descriptor.AddProperty("emptyImage", Page.ClientScript.GetWebResourceUrl(typeof(FileUpload), "Obout.Ajax.UI.FileUpload.Images.Empty.png"));

				descriptor.AddProperty("swf", Page.ClientScript.GetWebResourceUrl(typeof(FileUpload), "Obout.Ajax.UI.FileUpload.Scripts.Uploader.swf"));
				descriptor.AddProperty("isUpdatePanel", isUpdatePanel);
				// Multiple selection is turned on only when both Multiple and isUpdatePanel are
				// true.
				descriptor.AddProperty("isMultiple", Multiple && isUpdatePanel);

				Byte[] encodedBytes;
				// Client-side size-check expressions sent as base64 of UTF-8 text; both treat a
				// limit of 0 as no limit and multiply the kB limit by 1024 to compare with bytes.
				encodedBytes = Encoding.UTF8.GetBytes("this._maximumTotalFileSize > 0 && this._temp_size > this._maximumTotalFileSize * 1024");
				descriptor.AddProperty("qfv", Convert.ToBase64String(encodedBytes));

				encodedBytes = Encoding.UTF8.GetBytes("this._maximumFileSize > 0 && this._temp_size > this._maximumFileSize * 1024");
				descriptor.AddProperty("qfv1", Convert.ToBase64String(encodedBytes));

				// The control's UniqueID in this query value is what OnInit and OnUnload recognize
				// as a transfer request for this control. In HttpHandler mode the resolved handler
				// URL is put in front; otherwise the client gets only the query string.
				string reqUrl = "oboutfileupload_control=" + UniqueID;
				if (this.FeedbackMode == FeedbackModes.HttpHandler)
					reqUrl = LocalResolveUrl(this.HttpHandlerUrl) + "?" + reqUrl;

				// The resolved physical temp path is protected with MachineKey under the purpose
				// "oboutfileupload_tempfolderpath", then base64 and URL encoded; OnInit reverses
				// this with the same purpose string.
				if (TempFolderPath.Length > 0)
					reqUrl += "&oboutfileupload_tempfolderpath=" + HttpUtility.UrlEncode(Convert.ToBase64String(MachineKey.Protect(Encoding.UTF8.GetBytes(getTempFolderPathName()), "oboutfileupload_tempfolderpath")));
				descriptor.AddProperty("transferUrl", reqUrl);
			}

			base.DescribeComponent(descriptor);
		}

		/// <summary>
		/// Reads the ViewState key Button{name}Image, the same key that ButtonLeftImage,
		/// ButtonCenterImage and ButtonRightImage store into, maps it with Server.MapPath, and
		/// otherwise opens the embedded Button{name}.gif. The caller owns the returned stream; the
		/// static ButtonImage closes it.
		/// </summary>
		protected System.IO.Stream ButtonPartStream(string name)
		{
			System.IO.Stream stream;
			string bgImage = (string)(ViewState["Button" + name + "Image"] ?? string.Empty);
			if (bgImage.Length > 0)
				stream = File.OpenRead(System.Web.HttpContext.Current.Server.MapPath(bgImage));
			else
				stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Obout.Ajax.UI.FileUpload.Images.Button" + name + ".gif");
			return (stream);
		}

		#region (ButtonImage)

		/// <summary>
		/// The button caption is the localized string for name, defaulting to name itself, and is
		/// drawn in white.
		/// </summary>
		protected Bitmap ButtonImage(string name, Color bgColor)
		{
			string text = GetValue(name, name);
			System.IO.Stream streamLeft = ButtonPartStream("Left");
			System.IO.Stream streamRight = ButtonPartStream("Right");
			System.IO.Stream streamCenter = ButtonPartStream("Center");
			return (ButtonImage(bgColor, text, streamLeft, streamRight, streamCenter, Color.White));
		}

		/// <summary>
		/// Draws a button from three pieces: the left cap, the first pixel column of the center
		/// image repeated once per pixel of centre width, and the right cap, then writes the text
		/// over it. Example: caps 6 px wide and text measuring 50 px give a centre of 47 px, a 59
		/// px wide bitmap, and text drawn at x = 3. The streams passed in are closed here.
		/// </summary>
		internal static Bitmap ButtonImage(Color bgColor, string text, Stream streamLeft, Stream streamRight, Stream streamCenter, Color foreColor)
		{
			Bitmap result = null;

			Bitmap bmpLeft = new Bitmap(streamLeft);
			Bitmap bmpRight = new Bitmap(streamRight);
			Bitmap bmpCenter = new Bitmap(streamCenter);

			// The bitmap is as tall as the tallest of the three pieces.
			int height = Math.Max(bmpLeft.Height, bmpRight.Height);
			height = Math.Max(height, bmpCenter.Height);

			// Scratch bitmap used only to get a Graphics object for MeasureString; it is thrown
			// away below.
			result = new Bitmap(bmpLeft.Width + bmpRight.Width, height);

			Graphics gr = Graphics.FromImage(result);
			gr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			Font font = new Font("Verdana", 8f);
			SizeF size = gr.MeasureString(text, font);

			// 6 - 9 = 2 + (pading left) and 3 - (padding right) - center image 	
			int centerImageWidth = ((int)size.Width) - 3;

			result.Dispose();
			gr.Dispose();

			result = new Bitmap(bmpLeft.Width + centerImageWidth + bmpRight.Width, height);

			gr = Graphics.FromImage(result);

			gr.Clear(bgColor);

			gr.DrawImage(bmpLeft,
				new Rectangle(0, 0, bmpLeft.Width, bmpLeft.Height),
				0, 0, bmpLeft.Width, bmpLeft.Height,
				GraphicsUnit.Pixel);

			// Each pass stretches one column of the center image into one output column; when the
			// measured text is 3 px or narrower the loop does not run and the caps touch.
			for (int i = 0; i < centerImageWidth; i++)
			{
				gr.DrawImage(bmpCenter,
					new Rectangle(bmpLeft.Width + i, 0, 1, bmpCenter.Height),
					0, 0, 1, bmpCenter.Height,
					GraphicsUnit.Pixel);
			}

			gr.DrawImage(bmpRight,
				new Rectangle(bmpLeft.Width + centerImageWidth, 0, bmpRight.Width, bmpRight.Height),
				0, 0, bmpRight.Width, bmpRight.Height,
				GraphicsUnit.Pixel);

			// Text starts 3 px before the end of the left cap, clamped at 0 for caps narrower than
			// 3 px.
			float offset = bmpLeft.Width;

			bmpLeft.Dispose(); streamLeft.Close();
			bmpCenter.Dispose(); streamCenter.Close();
			bmpRight.Dispose(); streamRight.Close();

			offset -= 3;
			if (offset < 0)
				offset = 0;

			// Centers the text vertically, clamped at 0 when the text is taller than the bitmap.
			float offsetY = (result.Height - size.Height) / 2;
			if (offsetY < 0)
				offsetY = 0;

			using (SolidBrush brush = new SolidBrush(foreColor))
				gr.DrawString(text, font, brush, new PointF(offset, offsetY));
			font.Dispose();
			gr.Dispose();

			return (result);
		}

		#endregion (ButtonImage)

        ///<summary>
        /// Loads postback data that has increased by the server control.
        /// </summary>
        ///<returns>
        ///       true if the server control's state changes as a result of the postback; otherwise, false.
        ///</returns>
        ///<param name="postCollection">
        ///               A collection of name/value pairs that were posted to the server. 
        ///       </param><param name="postDataKey">
        ///               The key associated with this control in the posted name/value collection. 
        ///       </param>
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// Reads the guid hidden field by its element ID, not by postDataKey; a value failing
			// IsGuidValue leaves Guid unchanged. Returning false means no data-changed event
			// follows.
			base.LoadPostData(postDataKey, postCollection);
			string value = postCollection[GuidElementID];
			if (IsGuidValue(value))
				Guid = value;
			// input exists only after CreateChildControls built the markup.
			if (input != null)
			{
				value = postCollection[input.ClientID];
				if (!string.IsNullOrEmpty(value))
					_postedInputFile = value;
				else
					_postedInputFile = "nothing";
			}
			return (false);
		}

		/// <summary>
		/// Empty; RegisterRequiresPostBack in OnPreRender exists to get LoadPostData called.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
		}

		/// <summary>
		/// Returning true stops every event bubbled from child controls here, so none reaches the
		/// parent.
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs args)
		{
			return true;
		}

		/// <summary>
		/// A request with oboutfileupload_image or oboutfileupload_control is answered by
		/// FileUploadHandler and returns before EnsureChildControls and base.OnInit, so no markup
		/// or base init happens for it. Any other request builds the child controls here, before
		/// postback data is loaded.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			if (!IsDesign)
			{
				// check if it is a process request action

				string action = Context.Request.QueryString["oboutfileupload_image"];
				string who = Context.Request.QueryString["oboutfileupload_control"];
				if (!string.IsNullOrEmpty(action) || !string.IsNullOrEmpty(who))
				{
					string specifiedPath = Context.Request.QueryString["oboutfileupload_tempfolderpath"];
					// The protected path from the query is used only when the page did not set
					// TempFolderPath itself; MachineKey.Unprotect throws when the data fails
					// verification.
					if (!string.IsNullOrEmpty(specifiedPath) && TempFolderPath.Length == 0)
						TempFolderPath = Encoding.UTF8.GetString(MachineKey.Unprotect(Convert.FromBase64String(specifiedPath), "oboutfileupload_tempfolderpath"));
					FileUploadHandler.processRequest(Context, getTempFolderPathName());
					return;
				}
				else
					EnsureChildControls();
			}
			base.OnInit(e);
		}

		/// <summary>
		/// On postback with an UploadFolder, each posted file of non-zero length goes through
		/// BeforeFileSave and is then saved into that folder. UploadFolder is first mapped as a
		/// virtual path; if mapping throws it is used as a physical path. Afterwards the temp
		/// folder is resolved for ClearAll and the stylesheet is registered.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Reading PostedFiles here triggers its lazy load from the temp folder.
			if (this.Page.IsPostBack && UploadFolder.Length > 0 && PostedFiles.Count > 0)
			{
				string uploadPath = "";
				try
				{
					uploadPath = this.Page.MapPath(LocalResolveUrl(UploadFolder));
				}
				catch
				{
					uploadPath = UploadFolder;
				}
				for (int i = 0; i < PostedFiles.Count; i++)
				{
					PostedFileInfo fileinfo = PostedFiles[i];
					if (fileinfo.ContentLength > 0)
					{
						BeforeFileSaveEventArgs args = new BeforeFileSaveEventArgs(fileinfo, uploadPath);
						RaiseBeforeFileSave(args);
						if (!args.Cancel)
						{
							// Path.Combine returns args.FileName alone when it is rooted, so the
							// handler's name decides the final location.
							string path = Path.Combine(uploadPath, args.FileName);
							fileinfo.SaveAs(path);
						}
					}
				}
			}
			try
			{
				tempFolderName = getTempFolderPathName();
			}
			catch
			{ }
			ScriptObjectBuilder.RegisterCss(this, StyleFileUrl);
			base.OnLoad(e);
		}

		/// <summary>
		/// Closes every posted file's stream, then deletes the content, filename and content-type
		/// files for index 0, 1, 2 and so on until the first index with no content file. With a
		/// missing index 0 nothing is deleted; a failed delete is ignored and the loop still moves
		/// on.
		/// </summary>
		protected void ClearAll()
		{
			foreach (PostedFileInfo fileinfo in PostedFiles)
			{
				try
				{
					fileinfo.InputStream.Close();
				}
				catch
				{ }
			}
			// Recovers the guid from the request when LoadPostData did not run or did not set it.
			if (this.Page.IsPostBack && Guid.Length == 0)
			{
				string value = this.Context.Request[GuidElementID];
				if (IsGuidValue(value))
					Guid = value;
			}

			if (this.Page.IsPostBack && Guid.Length > 0)
			{
				int index = 0;
				string part, path;
				for (; ; )
				{
					part = index.ToString() + "$" + Guid;
					path = Path.Combine(tempFolderName, part + "_oboutfileupload_content");
					if (!File.Exists(path))
						break;
					try
					{
						File.Delete(path);
						path = Path.Combine(tempFolderName, part + "_oboutfileupload_filename");
						if (File.Exists(path))
							File.Delete(path);
						path = Path.Combine(tempFolderName, part + "_oboutfileupload_contype");
						if (File.Exists(path))
							File.Delete(path);
					}
					catch
					{ }
					index++;
				}
			}
		}

		/// <summary>
		/// Cleanup is skipped for image requests and for transfer requests addressed to this
		/// control. Otherwise ClearAll runs when ClearIfRendered is false, or, when it is true,
		/// only if OnPreRender ran on this request.
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload(e);
			if (!IsDesign)
			{
				// check if it is a process request action
				string action = Context.Request.QueryString["oboutfileupload_image"];
				if (action != null && action.Length > 0)
					return;
				string who = Context.Request.QueryString["oboutfileupload_control"];
				if (who != null && who.Length > 0 && who == UniqueID)
					return;

				if (was_prerender || !ClearIfRendered)
				{
					ClearAll();
				}
			}
		}

		/// <summary>
		/// Builds the URL of the button image, which points back at this page or at the handler
		/// with oboutfileupload_image=Browse so OnInit serves the bitmap. For a page at
		/// /app/Default.aspx with white text the URL begins
		/// "/app/Default.aspx?oboutfileupload_image=Browse&amp;oboutfileupload_lang=en-US&amp;oboutfileupload_forecolor=FFFFFF".
		/// It then sets text direction, sizes the children from the bitmap, emits browser-specific
		/// markup and scripts, and registers the guid field.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
        {
			string url = "";
			bool secure = false;
			was_prerender = true;
			if (IsDesign)
				url = this.Page.ClientScript.GetWebResourceUrl(typeof(FileUpload),
					"Obout.Ajax.UI.FileUpload.Images.DefaultButton.gif");
			else
			{
				url = Page.Request.Path;
				if (FeedbackMode == FeedbackModes.HttpHandler)
					url = LocalResolveUrl(HttpHandlerUrl);
				// Spaces are escaped and any query on the base path is cut off; the page's own
				// query pairs are appended again in encoded form below.
				url = url.Replace(" ", "%20");
				int id = url.IndexOf("?");
				if (id > 0)
					url = url.Substring(0, id);
				url += "?oboutfileupload_image=Browse";
				if (ButtonLeftImage.Length > 0)
					url += "&oboutfileupload_left=" + HttpUtility.UrlEncode(ButtonLeftImage);
				if (ButtonRightImage.Length > 0)
					url += "&oboutfileupload_right=" + HttpUtility.UrlEncode(ButtonRightImage);
				if (ButtonCenterImage.Length > 0)
					url += "&oboutfileupload_center=" + HttpUtility.UrlEncode(ButtonCenterImage);
				url += "&oboutfileupload_lang=" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
				// The text color goes as six hex digits RRGGBB, for example FFFFFF for white.
				url += "&oboutfileupload_forecolor=" + HttpUtility.UrlEncode(ButtonTextColor.R.ToString("X2") + ButtonTextColor.G.ToString("X2") + ButtonTextColor.B.ToString("X2"));
				foreach (string key in this.Page.Request.QueryString)
					url += "&" + HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(this.Page.Request.QueryString[key]);

				// The secure scheme is used when ForceSsl is set or the server reports HTTPS as
				// "on".
				secure = ForceSsl || Page.Request.ServerVariables["HTTPS"] == "on";
                if (!RelativeImageUrl)
                {
                    string protocol = this.Page.Request.ServerVariables["SERVER_PROTOCOL"].Split(new char[] { '/' })[0].ToLower();
                    string protocolSSL = protocol + (secure ? "s" : "");
                    string portStr = ":" + this.Page.Request.ServerVariables["SERVER_PORT"];
                    if (portStr == ":80" || portStr == ":443")
                        portStr = "";
                    string baseUrl = protocolSSL + "://" + this.Page.Request.ServerVariables["SERVER_NAME"] + portStr;
                    url = baseUrl + url;
                }
			}

			wrapper.Style["background"] = "url('" + url + "') 0 0 no-repeat";

			if (IsHebrew())
			{
				textBox.Style[HtmlTextWriterStyle.Direction] = "rtl";
				this.ProgressBar.Style[HtmlTextWriterStyle.Direction] = "rtl";
			}
			else
			{
				textBox.Style[HtmlTextWriterStyle.Direction] = "ltr";
				this.ProgressBar.Style[HtmlTextWriterStyle.Direction] = "ltr";
			}

			// Width and height stay 0 when building the bitmap throws.
			int width = 0, height = 0;
			try
			{
				Bitmap bmp = this.ButtonImage("Browse", Color.White);
				width = bmp.Width;
				height = bmp.Height;
				bmp.Dispose();
			}
			catch
			{ }

			// The text box gets the control width minus the button width, falling back to 100 px
			// when that is negative; 250 px with a 59 px button gives 191 px.
			int newWidth = (int)Width.Value - width;
			if (newWidth < 0)
				newWidth = 100;

			// Internet Explorer before version 10 also gets a hidden object element for the
			// embedded Uploader.swf, placed in the wrapper with the ID ClientID + "swf".
			if (!IsDesign && Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1 && Page.Request.Browser.MajorVersion < 10)
			{
				string flash = "";

				flash += "<object style='display:none' classid=\"clsid:d27cdb6e-ae6d-11cf-96b8-444553540000\" codebase=\"" + (secure ? "https" : "http") + "://fpdownload.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=10,0,0,0\"";
				flash += " id=\"" + this.ClientID + "swf\"";
				flash += " width=\"" + width + "\"";
				flash += " height=\"" + height + "\"";
				flash += " align=\"" + "top" + "\">";
				flash += "<param name=\"allowScriptAccess\" value=\"sameDomain\" /><param name=\"wmode\" value=\"transparent\" />";
				flash += "<param name=\"movie\" value=\"" + HttpUtility.HtmlEncode(this.Page.ClientScript.GetWebResourceUrl(typeof(FileUpload), "Obout.Ajax.UI.FileUpload.Scripts.Uploader.swf")) + "\" />";
				flash += "<param name=\"menu\" value=\"false\" />";
				flash += "<param name=\"quality\" value=\"high\" /><param name=\"salign\" value=\"t\" /><param name=\"bgcolor\" value=\"#ffffff\" />";
				flash += "</object>";

				LiteralControl flashInCode = new LiteralControl(flash);
				if (displayHtmlMarkup)
					wrapper.Controls.Add(flashInCode);
			}

			// Defines ClientID + "swf_DoFSCommand", which forwards movie commands to the client
			// FsCommand. Old Internet Explorer also gets a VBScript sub that calls it; the
			// "<scr'+'ipt" split keeps the literal from closing the surrounding script block
			// early.
			if (!IsDesign)
			{
				string js = "";

				js += "\n<script language=\"JavaScript\" type=\"text/javascript\">\n//<![CDATA[\n";
				js += "function " + this.ClientID + "swf_DoFSCommand(command, args) {\n";
				js += "Obout.Ajax.UI.FileUpload.FsCommand(\"" + this.ClientID + "\", Obout.Ajax.UI.FileUpload.GetFlash(\"" + this.ClientID + "swf\"), command, args);\n";
				js += "}\n";
				if (Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1 && Page.Request.Browser.MajorVersion < 10)
				{
					js += "\tdocument.write('<scr'+'ipt language=\"VBScript\">\\n');\n";
					js += "\tdocument.write('On Error Resume Next\\n');\n";
					js += "\tdocument.write('Sub " + this.ClientID + "swf_FSCommand(ByVal command, ByVal args)\\n');\n";
					js += "\tdocument.write('\tCall " + this.ClientID + "swf_DoFSCommand(command, args)\\n');\n";
					js += "\tdocument.write('End Sub\\n');\n";
					js += "\tdocument.write('</scr'+'ipt>\\n');\n";
				}
				js += "//]]>\n</script>\n";

				LiteralControl flashReadyCallbackInCode = new LiteralControl(js);
				if (displayHtmlMarkup)
					this.Controls.Add(flashReadyCallbackInCode);
			}


			if (displayHtmlMarkup)
			{
				textBox.Style[HtmlTextWriterStyle.Width] = newWidth + "px";
				wrapper.Style[HtmlTextWriterStyle.Width] = width + "px";
				wrapper.Style[HtmlTextWriterStyle.Height] = height + "px";
				input.Style[HtmlTextWriterStyle.Width] = width + "px";
				input.Style[HtmlTextWriterStyle.Height] = height + "px";


				// Scales the invisible input by 8; the wrapper's hidden overflow clips it to the
				// button area. In Internet Explorer 10 or later with a button at least 86 px wide,
				// it shifts left by (width - 84) / 2, so 100 px gives -8px; Firefox gets a fixed
				// -62px shift.
				if (Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1 && Page.Request.Browser.MajorVersion >= 10 && width >= 86)
					input.Style["transform"] = "scale(8) translate(-" + ((width - 84) / 2) + "px, 0)";
				if (Page.Request.Browser.Browser.ToUpper().IndexOf("FIREFOX") > -1)
					input.Style["transform"] = "scale(8) translate(-62px, 0)";

				// Walks up the parents looking for an UpdatePanel.
				for (Control p = this.Parent; p != null; p = p.Parent)
				{
					if (p is System.Web.UI.UpdatePanel)
					{
						isUpdatePanel = true;
						break;
					}
				}

				// The progress bar shares this control's stylesheet and pixel width.
				this.ProgressBar.StyleFile = StyleFileUrl;
				this.ProgressBar.Style[HtmlTextWriterStyle.Width] = ((int)this.Width.Value).ToString() + "px";

				string textBoxId = textBox.ClientID;
				string wrapperId = wrapper.ClientID;
				string inputId = input.ClientID;

				// The name is the ClientID because LoadPostData looks up
				// postCollection[input.ClientID].
				input.Attributes.Add("name", input.ClientID);
			}

			// During an async postback, OnInit is queued on Sys.Application init instead of
			// running at once. Keys include the ClientID, so each instance registers its scripts
			// once.
			if (!IsDesign && Visible)
			{
				string script = "";
				if (ScriptManager.IsInAsyncPostBack)
				{
					script = "try{Sys.Application.add_init(Obout.Ajax.UI.FileUpload.OnInit);}catch(ex){}";
				}
				else
				{
					script = "Obout.Ajax.UI.FileUpload.OnInit();";
				}
				ScriptManager.RegisterStartupScript(this, this.GetType(), this.ClientID + "_OnInit", script, true);

				script = "try{Sys.Application.add_load(Obout.Ajax.UI.FileUpload.OnLoad);}catch(ex){}";
				ScriptManager.RegisterStartupScript(this, this.GetType(), this.ClientID + "_OnLoad", script, true);
			}

			base.OnPreRender(e);
			// Runs the Width setter with the getter's value, which stores the 250px default into
			// base.Width when none was set and throws for non-pixel units.
			Width = Width;

			// Every render issues a new random value; the next postback reads it back as Guid, and
			// temp files are named with it.
			ScriptManager.RegisterHiddenField(this, GuidElementID, randomGuid);

			// Makes the page call LoadPostData on postback even though no posted field is named
			// after this control's UniqueID.
			Page.RegisterRequiresPostBack(this);
		}

		/// <summary>
		/// In the designer only a text placeholder is written.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (!IsDesign)
				base.Render(writer);
			else
				writer.Write("[FileUpload]");
		}

		#endregion Methods 

		public delegate void BeforeFileSaveEventHandler(object sender,BeforeFileSaveEventArgs e);

		protected string Guid
		{
			get
			{
				return _guid;
			}

			set { _guid = value; }
		}

		/// <summary>
		/// Built from ClientID on first read and cached, so ClientID must be final before anything
		/// reads it.
		/// </summary>
		protected string GuidElementID
		{
			get
			{
				if (_guidElementID == null)
				{
					_guidElementID = "_GuidElement_" + this.ClientID;
				}
				return _guidElementID;
			}
		}

		[Description("URL of style file")]
		protected string StyleFileUrl
		{
			get
			{
				return getStyleFileUrl(this.Page);
			}
		}

		/// <summary>
		/// Seconds before the postback continues after an upload error; defaults to 5 and is sent
		/// to the client.
		/// </summary>
		[DefaultValue(5)]
		[ExtenderControlProperty]
		[ClientPropertyName("delayOnError")]
		[Description("Delay before postback continued after uploading error (in seconds)")]
		[Category("Behavior")]
		public virtual int DelayOnError
		{
			get
			{
				return ((int)(ViewState["DelayOnError"] ?? 5));
			}

			set
			{
				ViewState["DelayOnError"] = value;
			}
		}

		[DefaultValue("")]
		[ExtenderControlProperty]
		[ClientPropertyName("browseFieldDescription")]
		[Description("Description used in Flash browser")]
		[Category("Behavior")]
		public virtual string BrowseFieldDescription
		{
			get
			{
				return ((string)(ViewState["BrowseFieldDescription"] ?? ""));
			}

			set
			{
				ViewState["BrowseFieldDescription"] = value;
			}
		}

		/// <summary>
		/// Semicolon-separated list sent to the client; empty by default.
		/// </summary>
		[DefaultValue("")]
		[ExtenderControlProperty]
		[ClientPropertyName("validFileExtensions")]
		[Description("Available extensions of files (separated with ';')")]
		[Category("Behavior")]
		public virtual string ValidFileExtensions
		{
			get
			{
				return ((string)(ViewState["ValidFileExtensions"] ?? ""));
			}

			set
			{
				ViewState["ValidFileExtensions"] = value;
			}
		}

		[DefaultValue("")]
		[Category("Behavior")]
		[Description("A set of comma-separated strings, each of which is a valid MIME type that the server is able to accept")]
		public virtual string Accept
		{
			get
			{
				return ((string)(ViewState["Accept"] ?? ""));
			}

			set
			{
				ViewState["Accept"] = value;
			}
		}

		/// <summary>
		/// Limit in kB checked on the client; 0, the default, means no limit.
		/// </summary>
		[Description("Maximum size (in kB) of the file for uploading")]
		[DefaultValue(0)]
		[ExtenderControlProperty]
		[ClientPropertyName("maximumFileSize")]
		[Category("Behavior")]
		public virtual int MaximumFileSize
		{
			get
			{
				return ((int)(ViewState["MaximumFileSize"] ?? 0));
			}

			set
			{
				ViewState["MaximumFileSize"] = value;
			}
		}

		[DefaultValue(0)]
		[ExtenderControlProperty]
		[ClientPropertyName("maximumTotalFileSize")]
		[Description("Maximum total size (in kB) of files for uploading")]
		[Category("Behavior")]
		public virtual int MaximumTotalFileSize
		{
			get
			{
				return ((int)(ViewState["MaximumTotalFileSize"] ?? 0));
			}

			set
			{
				ViewState["MaximumTotalFileSize"] = value;
			}
		}

		/// <summary>
		/// When false (the default) temp files are deleted at unload of every ordinary request;
		/// when true only on requests where the control reached OnPreRender.
		/// </summary>
		[Description("Whether to remove temporary files if the control was rendered only")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public virtual bool ClearIfRendered
		{
			get
			{
				return ((bool)(ViewState["ClearIfRendered"] ?? false));
			}

			set
			{
				ViewState["ClearIfRendered"] = value;
			}
		}

		/// <summary>
		/// When false, OnPreRender turns the button image URL into an absolute one built from
		/// server variables.
		/// </summary>
		[Description("Whether to use realtive URL for 'Browse' button image")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public virtual bool RelativeImageUrl
		{
			get
			{
				return ((bool)(ViewState["RelativeImageUrl"] ?? false));
			}

			set
			{
				ViewState["RelativeImageUrl"] = value;
			}
		}

		/// <summary>
		/// Also picks https for the codebase URL of the object element.
		/// </summary>
		[Description("Whether to force use of SSL for inner resources")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public virtual bool ForceSsl
		{
			get
			{
				return ((bool)(ViewState["ForceSsl"] ?? false));
			}
			set
			{
				ViewState["ForceSsl"] = value;
			}
		}

		/// <summary>
		/// Read-only localized text; serialized for the client only while IsRenderingScript is
		/// true.
		/// </summary>
		[Description("Message on incorrect size of selected file")]
		[ExtenderControlProperty]
		[ClientPropertyName("invalidFileSizeMessage")]
		[Browsable(false)]
		[Category("Appearance")]
		public string InvalidFileSizeMessage
		{
			get
			{
				return GetValue("InvalidFileSize", "Invalid file (%n) size: %c\nMaximum size: %m");
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeInvalidFileSizeMessage() { return IsRenderingScript; }

		[Description("Message on too large total size of selected files")]
		[ExtenderControlProperty]
		[ClientPropertyName("invalidTotalSizeMessage")]
		[Browsable(false)]
		[Category("Appearance")]
		public string InvalidTotalSizeMessage
		{
			get
			{
				return GetValue("InvalidTotalSize", "Too large total size: %c\nMaximum size: %m");
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeInvalidTotalSizeMessage() { return IsRenderingScript; }

		[Description("Message on incorrect extension of selected file")]
		[ExtenderControlProperty]
		[ClientPropertyName("invalidFileExtensionMessage")]
		[Browsable(false)]
		[Category("Appearance")]
		public string InvalidFileExtensionMessage
		{
			get
			{
				return GetValue("InvalidFileExtension", "Incorrect file extension '%e'");
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeInvalidFileExtensionMessage() { return IsRenderingScript; }

		/// <summary>
		/// May be a physical directory or a virtual path; getTempFolderPathName tries it in that
		/// order. OnInit can also set it from the protected query value.
		/// </summary>
		[DefaultValue(typeof(string), "Empty")]
		[Category("Behavior")]
		[Description("Temporary folder relative URL")]
		public virtual string TempFolderPath
		{
			get
			{
				return (string)(ViewState["TempFolderPath"] ?? string.Empty);
			}
			set
			{
				ViewState["TempFolderPath"] = value;
			}
		}

		/// <summary>
		/// Created on first access; CreateChildControls adds it as a child and DescribeComponent
		/// passes its ClientID.
		/// </summary>
		[Description("Progress bar")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Bindable(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		protected virtual ProgressBar.ProgressBar ProgressBar
		{
			get
			{
				if (_progressbar == null)
				{
					_progressbar = new ProgressBar.ProgressBar();
				}
				return _progressbar;
			}
		}

		/// <summary>
		/// Makes sure Guid is set from the request, resolves the temp folder, and, if the list is
		/// empty, rebuilds it from the numbered temp files. For guid 123 it reads
		/// "0$123_oboutfileupload_content" with its "_filename" and "_contype" siblings, then index
		/// 1, stopping at the first missing content file. A missing filename or content-type file
		/// gives an empty string.
		/// </summary>
		[Description("Gets PostedFileInfo collection")]
		[Browsable(false)]
		public Collection<PostedFileInfo> PostedFiles
		{
			get
			{
				if (base.Page.IsPostBack && Guid.Length == 0)
				{
					string value = this.Context.Request[GuidElementID];
					if (IsGuidValue(value))
						Guid = value;
				}


				string tempFolderPathFullName = "";
				try
				{
					tempFolderPathFullName = getTempFolderPathName();
				}
				catch
				{ }

				if (_postedfiles.Count == 0 && Guid.Length > 0)
				{

					int index = 0;
					string part, path;
					string content, filename, contenttype;
					for (; ; )
					{
						part = index.ToString() + "$" + Guid;
						path = Path.Combine(tempFolderPathFullName, part + "_oboutfileupload_content");
						if (!File.Exists(path))
							break;
						content = path;
						filename = "";
						contenttype = "";
						StreamReader sr;
						path = Path.Combine(tempFolderPathFullName, part + "_oboutfileupload_filename");
						if (File.Exists(path))
						{
							sr = new StreamReader(path);
							filename = sr.ReadToEnd();
							sr.Close();
						}
						path = Path.Combine(tempFolderPathFullName, part + "_oboutfileupload_contype");
						if (File.Exists(path))
						{
							sr = new StreamReader(path);
							contenttype = sr.ReadToEnd();
							sr.Close();
						}

						_postedfiles.Add(new PostedFileInfo(content, filename, contenttype));
						index++;
					}
				}

				// A plain postback whose file went through the native input, with nothing found in
				// the temp folder, saves that file as the index-0 content file so it is treated
				// like a transferred one.
				if (_postedfiles.Count == 0 && Guid.Length > 0 && Page.IsPostBack && !Page.IsAsync && input != null && input.PostedFile != null && input.PostedFile.FileName.Length > 0 && input.PostedFile.ContentLength > 0)
				{
					string content = Path.Combine(tempFolderPathFullName, "0$" + Guid + "_oboutfileupload_content");
					input.PostedFile.SaveAs(content);
					_postedfiles.Add(new PostedFileInfo(content, input.PostedFile.FileName, input.PostedFile.ContentType));
				}

				return _postedfiles;
			}
		}

		/// <summary>
		/// Name of a client-side function attached to the client event given in ClientPropertyName;
		/// the same pattern holds for the OnClient properties below.
		/// </summary>
		[DefaultValue("")]
        [ClientPropertyName("filesPicked")]
        [ExtenderControlEvent]
		[Description("Client-side function called on 'filesPicked' event fire")]
		[NotifyParentProperty(true)]
		[Category("Behavior")]
		public virtual string OnClientFilesPicked
		{
			get
			{
				return ((string)(ViewState["OnClientFilesPicked"] ?? string.Empty));
			}

			set
			{
				ViewState["OnClientFilesPicked"] = value;
			}
		}

		[DefaultValue("")]
        [ClientPropertyName("transferFinished")]
        [ExtenderControlEvent]
		[Description("Client-side function called on 'transferFinished' event fire")]
		[NotifyParentProperty(true)]
		[Category("Behavior")]
		public virtual string OnClientTransferFinished
		{
			get
			{
				return ((string)(ViewState["OnClientTransferFinished"] ?? string.Empty));
			}

			set
			{
				ViewState["OnClientTransferFinished"] = value;
			}
		}

		[DefaultValue("")]
        [ClientPropertyName("afterServerResponse")]
        [ExtenderControlEvent]
		[Description("Client-side function called on 'afterServerResponse' event fire")]
		[NotifyParentProperty(true)]
		[Category("Behavior")]
		public virtual string OnClientAfterServerResponse
		{
			get
			{
				return ((string)(ViewState["OnClientAfterServerResponse"] ?? string.Empty));
			}

			set
			{
				ViewState["OnClientAfterServerResponse"] = value;
			}
		}

		[DefaultValue("")]
        [ClientPropertyName("beforeUpload")]
        [ExtenderControlEvent]
		[Description("Client-side function called on 'beforeUpload' event fire")]
		[NotifyParentProperty(true)]
		[Category("Behavior")]
		public virtual string OnClientBeforeUpload
		{
			get
			{
				return ((string)(ViewState["OnClientBeforeUpload"] ?? string.Empty));
			}

			set
			{
				ViewState["OnClientBeforeUpload"] = value;
			}
		}

		[DefaultValue(typeof(string), "Empty")]
		[Description("Style file path")]
		[Category("Appearance")]
		public virtual string StyleFile
		{
			get
			{
				return ((string)(ViewState["StyleFile"] ?? string.Empty));
			}
			set
			{
				ViewState["StyleFile"] = value;
			}
		}

		/// <summary>
		/// Used for transfers and the button image only when FeedbackMode is HttpHandler.
		/// </summary>
		[DefaultValue("FileUploadHandler.ashx")]
		[Description("Url of .ASHX file used for feedback when 'FeedbackMode' is set to 'HttpHandler'")]
		[Category("Appearance")]
		public virtual string HttpHandlerUrl
		{
			get
			{
				return ((string)(ViewState["HttpHandlerUrl"] ?? "FileUploadHandler.ashx"));
			}
			set
			{
				ViewState["HttpHandlerUrl"] = value;
			}
		}

		/// <summary>
		/// Page mode sends transfers and image requests to the current page; HttpHandler mode sends
		/// them to HttpHandlerUrl.
		/// </summary>
		[DefaultValue(FeedbackModes.Page)]
		[Description("Feedback mode")]
		[Category("Behavior")]
		public virtual FeedbackModes FeedbackMode
		{
			get
			{
				return ((FeedbackModes)(ViewState["FeedbackMode"] ?? FeedbackModes.Page));
			}
			set
			{
				ViewState["FeedbackMode"] = value;
			}
		}

		[DefaultValue("obout_ajax__fileupload")]
		[Category("Appearance")]
		public override string CssClass
		{
			get
			{
				return ((string)(ViewState["CssClass"] ?? "obout_ajax__fileupload"));
			}
			set
			{
				ViewState["CssClass"] = value;
			}
		}

		/// <summary>
		/// Empty width reads as 250 px; only pixel units are accepted because OnPreRender takes
		/// Width.Value as a pixel count.
		/// </summary>
		[DefaultValue(typeof(Unit), "250px")]
		[Category("Appearance")]
		[Browsable(true)]
		public override Unit Width
		{
			get
			{
				if (base.Width.IsEmpty)
					return Unit.Pixel(250);
				else
					return (base.Width);
			}
			set
			{
				if (value.Type != UnitType.Pixel)
					throw new Exception("The width of the obout FileUpload control can be set in pixels only.");
				base.Width = value;
			}
		}

		[DefaultValue(true)]
		[Category("Behavior")]
		[Browsable(true)]
		protected virtual bool Multiple
		{
			get
			{
				return ((bool)(ViewState["Multiple"] ?? true));
			}
			set
			{
				ViewState["Multiple"] = value;
			}
		}

		/// <summary>
		/// The setter stores the resolved URL, which OnPreRender puts into the image URL and
		/// ButtonPartStream maps with Server.MapPath.
		/// </summary>
		[DefaultValue(typeof(string), "Empty")]
		[Description("Button's Left image")]
		[Category("Appearance")]
		public virtual string ButtonLeftImage
		{
			get
			{
				return ((string)(ViewState["ButtonLeftImage"] ?? string.Empty));
			}

			set
			{
				ViewState["ButtonLeftImage"] = LocalResolveUrl(value);
			}
		}

		[DefaultValue(typeof(string), "Empty")]
		[Description("Button's Center image")]
		[Category("Appearance")]
		public virtual string ButtonCenterImage
		{
			get
			{
				return ((string)(ViewState["ButtonCenterImage"] ?? string.Empty));
			}

			set
			{
				ViewState["ButtonCenterImage"] = LocalResolveUrl(value);
			}
		}

		[DefaultValue(typeof(string), "Empty")]
		[Description("Button's Right image")]
		[Category("Appearance")]
		public virtual string ButtonRightImage
		{
			get
			{
				return ((string)(ViewState["ButtonRightImage"] ?? string.Empty));
			}

			set
			{
				ViewState["ButtonRightImage"] = LocalResolveUrl(value);
			}
		}

		/// <summary>
		/// Sent as hex in the button image URL.
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		[Description("Button's text color")]
		[Category("Appearance")]
		public virtual Color ButtonTextColor
		{
			get
			{
				return ((Color)(ViewState["ButtonTextColor"] ?? Color.White));
			}

			set
			{
				ViewState["ButtonTextColor"] = value;
			}
		}

		[DefaultValue(typeof(string), "Empty")]
		[Description("'In Progress' image used for files that are still uploading.")]
		[Category("Appearance")]
		public virtual string InProgressImage
		{
			get
			{
				return ((string)(ViewState["InProgressImage"] ?? string.Empty));
			}

			set
			{
				ViewState["InProgressImage"] = LocalResolveUrl(value);
			}
		}

		/// <summary>
		/// Empty disables saving in OnLoad; the files then stay only in the temp folder until
		/// ClearAll.
		/// </summary>
		[DefaultValue(typeof(string), "Empty")]
		[Description("Realative URL of the folder for upload")]
		[Category("Behavior")]
		public virtual string UploadFolder
		{
			get
			{
				return ((string)(ViewState["UploadFolder"] ?? string.Empty));
			}
			set
			{
				ViewState["UploadFolder"] = value;
			}
		}

		/// <summary>
		/// Falls back to the embedded InProgress.gif when no image is set; the Real* properties
		/// below follow the same pattern.
		/// </summary>
		protected string RealInProgressImage
		{
			get
			{
				if (InProgressImage.Length > 0)
					return (InProgressImage);
				return (Page.ClientScript.GetWebResourceUrl(typeof(FileUpload),
					"Obout.Ajax.UI.FileUpload.Images.InProgress.gif"));
			}
		}

		[DefaultValue(typeof(string), "Empty")]
		[Description("'Upload Finished' image used for files that are uploaded already.")]
		[Category("Appearance")]
		public virtual string UploadFinishedImage
		{
			get
			{
				return ((string)(ViewState["UploadFinishedImage"] ?? string.Empty));
			}

			set
			{
				ViewState["UploadFinishedImage"] = LocalResolveUrl(value);
			}
		}

		protected string RealUploadFinishedImage
		{
			get
			{
				if (UploadFinishedImage.Length > 0)
					return (UploadFinishedImage);
				return (Page.ClientScript.GetWebResourceUrl(typeof(FileUpload),
					"Obout.Ajax.UI.FileUpload.Images.Finished.png"));
			}
		}

		[DefaultValue(typeof(string), "Empty")]
		[Description("Relative URL of the image used as 'Clear files list' button.")]
		[Category("Appearance")]
		public virtual string ClearListImage
		{
			get
			{
				return ((string)(ViewState["ClearListImage"] ?? string.Empty));
			}

			set
			{
				ViewState["ClearListImage"] = LocalResolveUrl(value);
			}
		}

		protected string RealClearListImage
		{
			get
			{
				if (ClearListImage.Length > 0)
					return (ClearListImage);
				return (Page.ClientScript.GetWebResourceUrl(typeof(FileUpload),
					"Obout.Ajax.UI.FileUpload.Images.StopIt.png"));
			}
		}

		[DefaultValue(typeof(string), "Empty")]
		[Description("Relative URL of the image used as 'Information' button.")]
		[Category("Appearance")]
		public virtual string InfoImage
		{
			get
			{
				return ((string)(ViewState["InfoImage"] ?? string.Empty));
			}

			set
			{
				ViewState["InfoImage"] = LocalResolveUrl(value);
			}
		}

		protected string RealInfoImage
		{
			get
			{
				if (InfoImage.Length > 0)
					return (InfoImage);
				return (Page.ClientScript.GetWebResourceUrl(typeof(FileUpload),
					"Obout.Ajax.UI.FileUpload.Images.Info.png"));
			}
		}

		#region IDataSource Members

		/// <summary>
		/// Called by any ASP.NET data-bound control the first time they need to bind to the data source.
		/// The data-bound control calls GetView to connect to the data source.
		/// </summary>
		/// 
		/// <param name="viewName">
		/// 
		/// The control exposes the "DefaultView" data view, which contains the FileName, ContentType,
		/// ContentLength and ContentBinary values of the posted files.
		///  
		/// </param>
		/// <returns>View object to use for data binding</returns>
		DataSourceView IDataSource.GetView(string viewName)
		{
			// Accepts an empty name or "DefaultView" in any letter case; null or any other name
			// throws.
			if (viewName == null ||
				(viewName.Length != 0 &&
				string.Compare(viewName, FileInfoSourceView.DefaultViewName, StringComparison.OrdinalIgnoreCase) != 0))
			{
				throw new ArgumentException("An invalid view was requested", "viewName");
			}

			return View;
		}

		ICollection IDataSource.GetViewNames()
		{
			return SourceViews;
		}

		protected FileInfoSourceView View
		{
			get
			{
				if (SourceView == null)
				{
					SourceView = new FileInfoSourceView(this, SourceViews[0]);
				}
				return SourceView;
			}
		}

		/// <summary>
		/// Read-only view that exposes the owner's PostedFiles as rows; insert, update and delete
		/// are not supported.
		/// </summary>
		protected class FileInfoSourceView : DataSourceView
		{
			public static string DefaultViewName = "DefaultView";
			private FileUpload _owner;

			public FileInfoSourceView(FileUpload owner, string name)
				:
			base((IDataSource)owner, name)
			{
				_owner = owner;
			}

			/// <summary>
			/// Builds one row per posted file with its name, content type, length and the full
			/// content as a byte array, wraps the table in a DataView and sorts it by the caller's
			/// SortExpression when one is given.
			/// </summary>
			protected override IEnumerable ExecuteSelect(DataSourceSelectArguments selectArgs)
			{
				IEnumerable result = null;


				DataTable dt = new DataTable();

				dt.Columns.Add(new DataColumn("FileName", typeof(string)));
				dt.Columns.Add(new DataColumn("ContentType", typeof(string)));
				dt.Columns.Add(new DataColumn("ContentLength", typeof(int)));
				dt.Columns.Add(new DataColumn("ContentBinary", typeof(byte[])));

				// read the uploaded files
				Collection<PostedFileInfo> ups = _owner.PostedFiles;
				for (int i = 0; i < ups.Count; i++)
				{
					DataRow newRow = dt.NewRow();
					newRow["FileName"] = ups[i].FileName;
					newRow["ContentType"] = ups[i].ContentType;
					newRow["ContentLength"] = ups[i].ContentLength;

					Stream st = ups[i].InputStream;
					byte[] blob = new byte[st.Length];
					st.Read(blob, 0, (int)st.Length);
					// Rewinds the stream so the file can be read again after binding, for example
					// by SaveAs.
					st.Position = 0;
					newRow["ContentBinary"] = blob;

					dt.Rows.Add(newRow);
				}

				// Marks every row Unchanged so the view holds plain rows.
				dt.AcceptChanges();

				// create a data view

				DataView view = new DataView(dt);

				// apply the sorting

				if (selectArgs.SortExpression != string.Empty)
				{
					view.Sort = selectArgs.SortExpression;
				}

				result = view;


				// if the result is null, then throw an exception

				if (result == null)
				{
					throw new InvalidOperationException("No data loaded from data source.");
				}

				return result;
			}

			// member unnused but required by the abstract class.

			#region Implement DataSourceView

			public override bool CanDelete
			{
				get
				{
					return false;
				}
			}

			protected override int ExecuteDelete(System.Collections.IDictionary keys, System.Collections.IDictionary values)
			{
				throw new NotSupportedException();
			}

			public override bool CanInsert
			{
				get
				{
					return false;
				}
			}

			protected override int ExecuteInsert(System.Collections.IDictionary values)
			{
				throw new NotSupportedException();
			}

			public override bool CanUpdate
			{
				get
				{
					return false;
				}
			}

			protected override int ExecuteUpdate(System.Collections.IDictionary keys, System.Collections.IDictionary values, System.Collections.IDictionary oldValues)
			{
				throw new NotSupportedException();
			}

			#endregion Implement DataSourceView
		}

		#endregion
	}
}
