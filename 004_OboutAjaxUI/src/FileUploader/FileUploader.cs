/*
 * An ASP.NET script control that shows a read-only text box, a browse button and a progress bar,
 * and collects uploaded files in a temporary folder. OnInit handles two kinds of direct request
 * that end the response early: one returns a generated JPEG of a button, the other saves one
 * transferred file. Each saved file is written as three files: content, original name and content
 * type. Their names start with "index$guid", where the guid comes from a hidden field that
 * LoadPostData reads back on postback. PostedFiles reads these files lazily, and OnUnload closes
 * their streams and deletes them after a postback.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Collections.Specialized;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Obout.Ajax.UI.ProgressBar;
using System.Resources;
using PostedFileInfo = Obout.Ajax.UI.FileUpload.PostedFileInfo;

namespace Obout.Ajax.UI.FileUploader
{
    /// <summary>
    /// The control renders as a div. Rendering happens in CreateChildControls, OnPreRender and
    /// DescribeComponent, while the upload traffic is handled in OnInit before the rest of the page
    /// life cycle runs.
    /// </summary>
    [PersistChildren(false)]
    [ParseChildren(true)]
    [ToolboxItem(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.FileUploader.FileUploader", "Obout.Ajax.UI.FileUploader.FileUploader.js")]
    public class FileUploader : ScriptControlBase, IPostBackEventHandler
    {
        /// <summary>
        /// Backing field for _rm; it stays null until the first localized string is requested.
        /// </summary>
        private FileUploaderLocalizationReader __rm;

        public FileUploader()
            : base(false, HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// Creates the localization reader on first use. In design mode it passes null instead of
        /// Page, so no page context is needed there.
        /// </summary>
        private FileUploaderLocalizationReader _rm
        {
            get
            {
                if (__rm == null)
                    __rm = new FileUploaderLocalizationReader(IsDesign ? null : Page);

                return __rm;
            }
        }

        /// <summary>
        /// Created lazily by the ProgressBar property and added as the last child in
        /// CreateChildControls.
        /// </summary>
        private Obout.Ajax.UI.ProgressBar.ProgressBar _progressbar;
        /// <summary>
        /// Read-only input element shown at the left; its width is set in OnPreRender.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlGenericControl textBox;
        /// <summary>
        /// Inline, absolutely positioned div with hidden overflow. It clips the transparent file
        /// input and shows the generated button image as its background.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlGenericControl wrapper;
        /// <summary>
        /// Real file input, made fully transparent. The user clicks it through the button image,
        /// and its posted value is read in LoadPostData and PostedFiles.
        /// </summary>
        private System.Web.UI.HtmlControls.HtmlInputFile input;

        /// <summary>
        /// Set in OnLoad from getTempFolderName and used by OnUnload to build the names of the
        /// filename and content-type files it deletes.
        /// </summary>
        private string tempFolderName;

        /// <summary>
        /// Cache filled by the PostedFiles getter on first access. While it is empty the getter
        /// keeps scanning the temp folder.
        /// </summary>
        private Collection<PostedFileInfo> _postedfiles = new Collection<PostedFileInfo>();
        /// <summary>
        /// Upload identifier that prefixes the temporary file names. It is empty until LoadPostData
        /// accepts a value from the hidden field.
        /// </summary>
        private string _guid = "";
        /// <summary>
        /// Receives the file input's posted value, or "nothing" when that value is empty.
        /// </summary>
        private string _postedInputFile = "";

        protected string Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Client ID of the hidden field registered in OnPreRender, e.g. "_GuidElement_" followed
        /// by this control's ClientID.
        /// </summary>
        protected string GuidElementID
        {
            get { return "_GuidElement_" + this.ClientID; }
        }

        /// <summary>
        /// Builds a new identifier for every render. It fills four bytes from the cryptographic
        /// generator, reads them as an Int32 and masks off the sign bit, so the decimal string is
        /// always between 0 and 2147483647.
        /// </summary>
        private static string randomGuid
        {
            get
            {
                byte[] bytes = new byte[4];
                using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                    rng.GetBytes(bytes);
                return (BitConverter.ToInt32(bytes, 0) & int.MaxValue).ToString();
            }
        }

        /// <summary>
        /// Description used in Flash browser
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Description used in Flash browser")]
        [ClientPropertyName("browseDescription")]
        public virtual string BrowseDescription
        {
            get { return (string)ViewState["BrowseDescription"] ?? ""; }
            set { ViewState["BrowseDescription"] = value; }
        }

        /// <summary>
        /// Available extensions of files (separated with ';')
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Available extensions of files (separated with ';')")]
        [ClientPropertyName("availableExtensions")]
        public virtual string AvailableExtensions
        {
            get { return (string)ViewState["AvailableExtensions"] ?? ""; }
            set { ViewState["AvailableExtensions"] = value; }
        }

        /// <summary>
        /// Maximum size (in kB) of the file for uploading
        /// </summary>
        [ExtenderControlProperty]
        [Category("Behavior")]
        [DefaultValue(0)]
        [Description("Maximum size (in kB) of the file for uploading")]
        [ClientPropertyName("maximumFileSize")]
        public virtual int MaximumFileSize
        {
            get { return (int)(ViewState["MaximumFileSize"] ?? 0); }
            // The setter stores the value multiplied by 1024 and the getter returns the stored
            // number unchanged. For example, setting 5 stores 5120 and reading gives 5120.
            set { ViewState["MaximumFileSize"] = value * 1024; }
        }

        /// <summary>
        /// Message on incorrect size of selected file
        /// </summary>
        [ExtenderControlProperty]
        [Category("Appearance")]
        [Description("Message on incorrect size of selected file")]
        [ClientPropertyName("invalidFileSizeMessage")]
        public string InvalidFileSizeMessage
        {
            // Localized through GetValue under the key "InvalidFileSize"; the English default is
            // used when the reader has no entry.
            get { return GetValue("InvalidFileSize", "Incorrect file size: %c\nMaximum size: %m"); }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeInvalidFileSizeMessage()
        {
            // Emitted to the client descriptor only while IsRenderingScript is true.
            return IsRenderingScript;
        }

        /// <summary>
        /// Message on incorrect extension of selected file
        /// </summary>
        [ExtenderControlProperty]
        [Category("Appearance")]
        [Description("Message on incorrect extension of selected file")]
        [ClientPropertyName("invalidFileExtensionMessage")]
        public string InvalidFileExtensionMessage
        {
            get { return GetValue("InvalidFileExtension", "Incorrect file extension '%e'"); }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeInvalidFileExtensionMessage()
        {
            return IsRenderingScript;
        }

        /// <summary>
        /// Temporary folder relative URL
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("Temporary folder relative URL")]
        public virtual string TempFolder
        {
            get { return (string)(ViewState["TempFolder"] ?? String.Empty); }
            // The URL is resolved when it is set, so ViewState keeps the resolved form that
            // getTempFolderName later maps to a physical path.
            set { ViewState["TempFolder"] = LocalResolveUrl(value); }
        }

        /// <summary>
        /// Progress bar
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Progress bar")]
        [NotifyParentProperty(true)]
        public virtual Obout.Ajax.UI.ProgressBar.ProgressBar ProgressBar
        {
            get
            {
                if (_progressbar == null)
                    _progressbar = new Obout.Ajax.UI.ProgressBar.ProgressBar();
                return _progressbar;
            }
        }

        /// <summary>
        /// On first access, probes files named "0$guid_oboutfileuploader_content", "1$guid_...",
        /// and so on, stopping at the first missing index. For each one found it reads the
        /// companion filename and contype files if they exist. The result is cached in
        /// _postedfiles.
        /// </summary>
        public Collection<PostedFileInfo> PostedFiles
        {
            get
            {
                // With Guid "123", finding the content files for indexes 0 and 1 but not 2 yields
                // two entries. A missing name or type file leaves that field as an empty string.
                if ((_postedfiles.Count == 0) && (Guid.Length > 0))
                {
                    int i = 0;
                    while (true)
                    {
                        string tmp_guid = i.ToString() + "$" + Guid;
                        string fname = System.IO.Path.Combine(getTempFolderName(), tmp_guid + "_oboutfileuploader_content");
                        if (!System.IO.File.Exists(fname)) break;
                        string newPathname = fname;
                        string newFilename = "";
                        string newContentType = "";
                        StreamReader sr = null;
                        fname = System.IO.Path.Combine(getTempFolderName(), tmp_guid + "_oboutfileuploader_filename");
                        if (System.IO.File.Exists(fname))
                        {
                            sr = new StreamReader(fname);
                            newFilename = sr.ReadToEnd();
                            sr.Close();
                        }
                        fname = System.IO.Path.Combine(getTempFolderName(), tmp_guid + "_oboutfileuploader_contype");
                        if (System.IO.File.Exists(fname))
                        {
                            sr = new StreamReader(fname);
                            newContentType = sr.ReadToEnd();
                            sr.Close();
                        }
                        _postedfiles.Add(new PostedFileInfo(newPathname, newFilename, newContentType));
                        i += 1;
                    };
                };

                // Fallback for an ordinary synchronous postback where nothing came through the
                // transfer request. The file posted by the input element is saved as index 0 under
                // the current Guid, so OnUnload's cleanup loop finds and removes it like the
                // others.
                if ((_postedfiles.Count == 0) && (Guid.Length > 0) && Page.IsPostBack && !Page.IsAsync)
                {
                    if (input != null && input.PostedFile != null && input.PostedFile.FileName.Length > 0 && input.PostedFile.ContentLength > 0)
                    {
                        string newPathname = System.IO.Path.Combine(getTempFolderName(), "0$" + Guid + "_oboutfileuploader_content");
                        input.PostedFile.SaveAs(newPathname);
                        _postedfiles.Add(new PostedFileInfo(newPathname, input.PostedFile.FileName, input.PostedFile.ContentType));
                    }
                };

                return _postedfiles;
            }
        }

        /// <summary>
        /// Client-side function called on 'filePicked' event fire
        /// </summary>
        [ExtenderControlEvent]
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Client-side function called on 'filePicked' event fire")]
        [ClientPropertyName("filePicked")]
        [NotifyParentProperty(true)]
        public virtual string OnClientFilePicked
        {
            get
            {
                return (string)(ViewState["OnClientFilePicked"] ?? string.Empty);
            }
            set
            {
                this.ViewState["OnClientFilePicked"] = value;
            }
        }

        /// <summary>
        /// Client-side function called on 'transferFinished' event fire
        /// </summary>
        [ExtenderControlEvent]
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Client-side function called on 'transferFinished' event fire")]
        [ClientPropertyName("transferFinished")]
        [NotifyParentProperty(true)]
        public virtual string OnClientTransferFinished
        {
            get
            {
                return (string)(ViewState["OnClientTransferFinished"] ?? string.Empty);
            }
            set
            {
                this.ViewState["OnClientTransferFinished"] = value;
            }
        }

        /// <summary>
        /// Client-side function called on 'serverResponsed' event fire
        /// </summary>
        [ExtenderControlEvent]
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Client-side function called on 'serverResponsed' event fire")]
        [ClientPropertyName("serverResponsed")]
        [NotifyParentProperty(true)]
        public virtual string OnClientServerResponsed
        {
            get
            {
                return (string)(ViewState["OnClientServerResponsed"] ?? string.Empty);
            }
            set
            {
                this.ViewState["OnClientServerResponsed"] = value;
            }
        }

        /// <summary>
        /// Client-side function called on 'beforeStarted' event fire
        /// </summary>
        [ExtenderControlEvent]
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Client-side function called on 'beforeStarted' event fire")]
        [ClientPropertyName("beforeStarted")]
        [NotifyParentProperty(true)]
        public virtual string OnClientBeforeStarted
        {
            get
            {
                return (string)(ViewState["OnClientBeforeStarted"] ?? string.Empty);
            }
            set
            {
                this.ViewState["OnClientBeforeStarted"] = value;
            }
        }

        /// <summary>
        /// Style file path
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("Style file path")]
        public virtual string StyleFile 
        {
            get { return (string)(ViewState["StyleFile"] ?? String.Empty); }
            // The path is resolved on assignment. StyleFileUrl returns it as is, or the embedded
            // stylesheet when it is empty.
            set { ViewState["StyleFile"] = LocalResolveUrl(value); }
        }

        /// <summary>
        /// Css Class
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("obout_ajax__fileuploader")]
        public override string CssClass 
        {
            get { return (string)(ViewState["CssClass"] ?? "obout_ajax__fileuploader"); }
            set { ViewState["CssClass"] = value; }
        }

        /// <summary>
        /// URL of style file
        /// </summary>
        [Browsable(false)]
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("URL of style file")]
        public string StyleFileUrl
        {
            // Also assigned to ProgressBar.StyleFile in OnPreRender and registered as CSS in
            // OnLoad.
            get
            {
                if (StyleFile.Length > 0)
                    return StyleFile;
                else
                    return Page.ClientScript.GetWebResourceUrl(GetType(), "Obout.Ajax.UI.FileUploader.FileUploader.css");
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeStyleFileUrl()
        {
           
            // Returns false, so the computed URL is never persisted as markup.
            return false;
        }

        /// <summary>
        /// Width
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Unit), "250px")]
        [Category("Appearance")]
        public override Unit Width 
        {
            // An unset width reads as 250 pixels. OnPreRender subtracts the button width from this
            // value to size the text box.
            get
            {
                if (!base.Width.IsEmpty)
                    return base.Width;
                else
                    return Unit.Pixel(250);
            }
            set
            {
                // Only pixel units are accepted, because OnPreRender uses Width.Value directly as
                // a pixel count. A value such as 50% throws.
                if (value.Type != UnitType.Pixel)
                    throw new Exception("The width of the obout FileUploader control can be set in pixels only.");
                base.Width = value;
            }
        }

        /// <summary>
        /// Multiple files selection
        /// </summary>
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Behavior")]
        public virtual bool Multiple
        {
            // Defaults to true. OnPreRender adds the multiple attribute to the input only when
            // both this and isUpdatePanel are true.
            get { return (bool)(ViewState["Multiple"] ?? true); }
            set { ViewState["Multiple"] = value; }
        }

        /// <summary>
        /// Button's Left image
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("Button's Left image")]
        public string ButtonLeftImage
        {
            get { return (string)(ViewState["ButtonLeftImage"] ?? String.Empty); }
            // Stored resolved. ButtonPartStream reads this ViewState key by building the name
            // "Button" + "Left" + "Image".
            set { ViewState["ButtonLeftImage"] = LocalResolveUrl(value);  }
        }

        /// <summary>
        /// Button's Center image
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("Button's Center image")]
        public string ButtonCenterImage
        { 
            get { return (string)(ViewState["ButtonCenterImage"] ?? String.Empty); }
            set { ViewState["ButtonCenterImage"] = LocalResolveUrl(value); }
        }

        /// <summary>
        /// Button's Right image
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("Button's Right image")]
        public string ButtonRightImage
        {
            get { return (string)(ViewState["ButtonRightImage"] ?? String.Empty); }
            set { ViewState["ButtonRightImage"] = LocalResolveUrl(value); }
        }

        /// <summary>
        /// 'In Progress' image used when multiple files are selected.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("'In Progress' image used when multiple files are selected.")]
        public string InProgressImage
        {
            get { return (string)(ViewState["InProgressImage"] ?? String.Empty); }
            set { ViewState["InProgressImage"] = LocalResolveUrl(value); }
        }
        /// <summary>
        /// Falls back to the embedded InProgress.gif resource when no custom image is set. The
        /// result is sent to the client in DescribeComponent.
        /// </summary>
        protected string RealInProgressImage
        {
            get
            {
                if (InProgressImage.Length > 0)
                    return InProgressImage;
                else
                    return Page.ClientScript.GetWebResourceUrl(GetType(), "Obout.Ajax.UI.FileUploader.Images.InProgress.gif");
            }
        }

        /// <summary>
        /// 'Upload Finished' image used when multiple files are selected.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("'Upload Finished' image used when multiple files are selected.")]
        public string UploadFinishedImage
        {
            get { return (string)(ViewState["UploadFinishedImage"] ?? String.Empty); }
            set { ViewState["UploadFinishedImage"] = LocalResolveUrl(value); }
        }
        protected string RealUploadFinishedImage
        {
            get
            {
                if (UploadFinishedImage.Length > 0)
                    return UploadFinishedImage;
                else
                    return Page.ClientScript.GetWebResourceUrl(GetType(), "Obout.Ajax.UI.FileUploader.Images.Finished.png");
            }
        }

        /// <summary>
        /// 'Stop upload' image used when multiple files are selected.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(string), "Empty")]
        [Description("'Stop upload' image used when multiple files are selected.")]
        public string StopUploadImage
        {
            get { return (string)(ViewState["StopUploadImage"] ?? String.Empty); }
            set { ViewState["StopUploadImage"] = LocalResolveUrl(value); }
        }
        protected string RealStopUploadImage
        {
            get
            {
                if (StopUploadImage.Length > 0)
                    return StopUploadImage;
                else
                    return Page.ClientScript.GetWebResourceUrl(GetType(), "Obout.Ajax.UI.FileUploader.Images.StopIt.png");
            }
        }

        /// <summary>
        /// Opens one slice of the button image: "Left", "Center" or "Right". A custom image URL
        /// from ViewState is mapped to a disk file; otherwise the embedded Button{name}.gif
        /// resource is used. The caller must close the returned stream.
        /// </summary>
        protected System.IO.Stream ButtonPartStream(string name)
        {
            System.IO.Stream stream;
            string filename = (string)(ViewState["Button"+name+"Image"] ?? String.Empty); ;
            if (filename.Length > 0)
                stream = System.IO.File.OpenRead(System.Web.HttpContext.Current.Server.MapPath(filename));
            else
                stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Obout.Ajax.UI.FileUploader.Images.Button"+name+".gif");
            return stream;

        }

        /// <summary>
        /// Draws a button bitmap whose label is the localized text for name. The left slice comes
        /// first, then the one-pixel-wide center column repeated across the measured text width,
        /// then the right slice. The label is drawn in white Verdana 8.
        /// </summary>
        protected System.Drawing.Bitmap ButtonImage(string name, Color bgColor)
        {
            System.Drawing.Bitmap result = null;
            string txt = GetValue(name, name);

            System.IO.Stream streamLeft = ButtonPartStream("Left");
            System.IO.Stream streamRight = ButtonPartStream("Right");
            System.IO.Stream streamCenter = ButtonPartStream("Center");

            System.Drawing.Bitmap bmpLeft = new System.Drawing.Bitmap(streamLeft);
            System.Drawing.Bitmap bmpRight = new System.Drawing.Bitmap(streamRight);
            System.Drawing.Bitmap bmpCenter = new System.Drawing.Bitmap(streamCenter);

            // The height is the tallest of the three slices. The first bitmap exists only to
            // obtain a Graphics for measuring the text and is thrown away.
            int new_h = System.Math.Max(bmpLeft.Height, bmpRight.Height);
            new_h = System.Math.Max(new_h, bmpCenter.Height);
            result = new System.Drawing.Bitmap(bmpLeft.Width + bmpRight.Width, new_h);
            Graphics rgr = Graphics.FromImage(result);
            rgr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            System.Drawing.Font f = new System.Drawing.Font("Verdana", 8);
            SizeF sz = rgr.MeasureString(txt, f);
            // Example: slices 5 and 6 pixels wide and text measuring 60.4 pixels give new_w 57 and
            // a final bitmap 68 pixels wide.
            int new_w = (int)sz.Width - 3;

            result.Dispose();
            rgr.Dispose();

            result = new System.Drawing.Bitmap(bmpLeft.Width + new_w + bmpRight.Width, new_h);
            rgr = Graphics.FromImage(result);
            rgr.Clear(bgColor);

            rgr.DrawImage(bmpLeft, new System.Drawing.Rectangle(0, 0, bmpLeft.Width, bmpLeft.Height), 0, 0, bmpLeft.Width, bmpLeft.Height, GraphicsUnit.Pixel);

            // Stretches the center slice by copying its first pixel column once for each of the
            // new_w columns.
            for (int i = 0; i < new_w; i++)
                rgr.DrawImage(bmpCenter, new System.Drawing.Rectangle(bmpLeft.Width + i, 0, 1, bmpCenter.Height), 0, 0, 1, bmpCenter.Height, GraphicsUnit.Pixel);

            rgr.DrawImage(bmpRight, new System.Drawing.Rectangle(bmpLeft.Width + new_w, 0, bmpRight.Width, bmpRight.Height), 0, 0, bmpRight.Width, bmpRight.Height, GraphicsUnit.Pixel);
            float left_ofs = bmpLeft.Width;

            bmpLeft.Dispose(); streamLeft.Close();
            bmpCenter.Dispose(); streamCenter.Close();
            bmpRight.Dispose(); streamRight.Close();

            // The text starts three pixels before the end of the left slice, never below 0. It is
            // centered vertically and clamped at 0 when the text is taller than the image.
            left_ofs = left_ofs - 3;
            if (left_ofs < 0) left_ofs = 0;
            float text_v = (result.Height - sz.Height) / 2;
            if (text_v < 0) text_v = 0;

            using (SolidBrush brush = new SolidBrush(Color.White))
                rgr.DrawString(txt, f, brush, new PointF(left_ofs, text_v));
            f.Dispose();
            rgr.Dispose();
            return result;
        }

        /// <summary>
        /// Runs on postback because OnPreRender calls RegisterRequiresPostBack. It adopts the
        /// hidden field's identifier only when it passes IsPlainFileName, so a posted value
        /// containing path separators never becomes part of a temp file name.
        /// </summary>
        protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            base.LoadPostData(postDataKey, postCollection);

            string newValue = postCollection[GuidElementID];
            if (!string.IsNullOrEmpty(newValue) && IsPlainFileName(newValue))
                Guid = newValue;

            if (input != null)
            {
                newValue = postCollection[input.ClientID];
                if (!string.IsNullOrEmpty(newValue))
                    _postedInputFile = newValue;
                else
                    _postedInputFile = "nothing";
            }
     
            // Returning false means no post-data-changed event is raised for this control.
            return false;
        }


        /// <summary>
        /// Passed to the client as isUpdatePanel and used together with Multiple to decide on the
        /// multiple attribute.
        /// </summary>
        private bool isUpdatePanel = true;

        #region Implementation of IPostBackEventHandler

        public void RaisePostBackEvent(string eventArgument)
        {
        }

        #endregion

        public string Qqq = "";

        /// <summary>
        /// Returning true marks every event bubbled from child controls as handled, so none travel
        /// further up to the page.
        /// </summary>
        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            return true;
        }

        /// <summary>
        /// Resolves the physical upload folder. A configured TempFolder is mapped through
        /// Page.MapPath, falling back to the request's MapPath if that throws. Otherwise the system
        /// temp path is used, and when that is empty the machine-level "temp" environment variable
        /// is used.
        /// </summary>
        private string getTempFolderName()
        {
            string tempFolderName = null;
            if (TempFolder.Length > 0)
            {
                try
                {
                    // 1. try to get temp folder from relative path (e.g. '~/SomeFolder/')
                    tempFolderName = Page.MapPath(TempFolder);
                }
                catch
                {
                    tempFolderName = System.Web.HttpContext.Current.Request.MapPath(TempFolder);
                }
            }
            else
            {
                try
                {
                    tempFolderName = System.IO.Path.GetTempPath();
                }
                catch
                {
                    tempFolderName = "";
                }
            }
            if (tempFolderName.Length == 0)
                tempFolderName = Environment.GetEnvironmentVariable("temp", EnvironmentVariableTarget.Machine);
            return tempFolderName;
        }

        /// <summary>
        /// False for null, empty, or any character in Path.GetInvalidFileNameChars, which include
        /// the path separators. "0$123" passes because '$' is allowed.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Every localized string goes through the lazily created reader, keyed by this control's
        /// runtime type and the given name.
        /// </summary>
        protected string GetValue(string name, string defaultValue)
        {
            return _rm.GetString(GetType(), name, defaultValue);
        }

        /// <summary>
        /// The pattern needs at least three characters: a leading letter or underscore, letters,
        /// digits, underscores or dots in the middle, and a final letter, digit or underscore.
        /// "a.b" passes, while "ab" and "a..b" throw.
        /// </summary>
        protected string CheckCorrectName(string name, string value)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[A-Za-z_][A-Za-z0-9_.]+[A-Za-z0-9_]$", System.Text.RegularExpressions.RegexOptions.Compiled);
            if (regex.IsMatch(value) && (value.IndexOf("..") < 0))
                return value;
            else
                throw new Exception("'" + name + "' property should contain correct client-side function name");
        }

        /// <summary>
        /// Builds the children in order: the text box, then the wrapper holding the file input,
        /// then the progress bar. OnPreRender and DescribeComponent dereference these fields, so
        /// this must run before them. OnInit calls EnsureChildControls for normal requests.
        /// </summary>
        protected override void CreateChildControls()
        {
            textBox = new System.Web.UI.HtmlControls.HtmlGenericControl("input");
            textBox.Attributes.Add("class", "textbox");
            textBox.Attributes.Add("readonly", "readonly");
            textBox.Style[HtmlTextWriterStyle.Display] = "inline";

            this.Controls.Add(textBox);

            String background_filename = "";
            if (IsDesign)
                background_filename = Page.ClientScript.GetWebResourceUrl(GetType(), "Obout.Ajax.UI.FileUploader.Images.DefaultButton.gif");
            else
            {
                // Outside design mode the background points back at the current page with
                // oboutfileuploader_image=Browse and the current UI culture name. OnInit answers
                // that request with the generated button, so the label follows the user's
                // language.
                background_filename = Page.Request.Path;
                int n = background_filename.IndexOf("?");
                if (n > 0) background_filename = background_filename.Substring(0, n);

                background_filename += "?oboutfileuploader_image=Browse";
                background_filename += "&oboutfileuploader_lang=" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            }

            wrapper = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            wrapper.Style[HtmlTextWriterStyle.Display] = "inline";
            wrapper.Style["background"] = "url('" + background_filename + "') 0 0 no-repeat";
            wrapper.Style["background-position"] = "right";
            wrapper.Style[HtmlTextWriterStyle.Position] = "absolute";
            wrapper.Style[HtmlTextWriterStyle.Overflow] = "hidden";
            this.Controls.Add(wrapper);

            input = new System.Web.UI.HtmlControls.HtmlInputFile();
            input.Attributes.Add("class", "textbox");
            input.Style[HtmlTextWriterStyle.Display] = "inline";
            input.Style[HtmlTextWriterStyle.Position] = "relative";
            input.Style[HtmlTextWriterStyle.Cursor] = "pointer";
            // Zero opacity, plus the old-style alpha filter, hides the real input while keeping it
            // clickable above the wrapper's background image.
            input.Style["opacity"] = "0.0";
            input.Style["filter"] = "alpha(opacity=0)";
            wrapper.Controls.Add(input);

            this.Controls.Add(this.ProgressBar);
        }

        private bool ThumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Dispatches on the query string before normal initialization. An image request writes a
        /// JPEG and ends the response. A transfer request addressed to this control's UniqueID
        /// stores the upload and ends the response. Any other request builds the child controls and
        /// continues.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (!IsDesign)
            {
                string img_type = Context.Request.QueryString["oboutfileuploader_image"];
                if ((img_type != null) && (img_type.Length > 0))
                {
                    Color bgColor = System.Drawing.Color.White;
                    string sclr = Context.Request.QueryString["oboutfileuploader_bgcolor"];
                    if ((sclr != null) && (sclr.Length > 0))
                    {
                        // The color is parsed as hex without a prefix. Example: "FF8800" becomes
                        // 0x00FF8800, which gives R 255, G 136, B 0 with alpha 0. The next line
                        // forces alpha to 255 so the button background is opaque.
                        uint uclr = UInt32.Parse(sclr, NumberStyles.HexNumber);
                        bgColor = System.Drawing.Color.FromArgb((int)uclr);
                        bgColor = System.Drawing.Color.FromArgb(255, bgColor.R, bgColor.G, bgColor.B);
                    }
                    Bitmap bmp = ButtonImage(img_type, bgColor);

                    Page.Response.ContentType = "image/jpeg";
                    bmp.Save(Page.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    bmp.Dispose();

                    // Flushing and ending the response stops the page from rendering any HTML
                    // after the image bytes.
                    Page.Response.Flush();
                    Page.Response.End();

                    bmp.Dispose();
                    return;
                }
                else
                {
                    string ctrl_type = Context.Request.QueryString["oboutfileuploader_control"];
                    if ((ctrl_type != null) && (ctrl_type.Length > 0) && (ctrl_type == this.UniqueID))
                    {
                        try
                        {
                            // The file metadata comes from X-File-* headers when the raw body
                            // carries the file. If there is no name header but the request has
                            // form files, the first posted file and a form field named X-File-Guid
                            // are used instead.
                            string tmp_type = Page.Request.Headers["X-File-Type"];
                            string tmp_name = Page.Request.Headers["X-File-Name"];
                            string tmp_guid = Page.Request.Headers["X-File-Guid"];
                            bool old_file_upload = false;

                            if (String.IsNullOrEmpty(tmp_name) && Page.Request.Files.Count > 0)
                            {
                                tmp_type = Page.Request.Files[0].ContentType;
                                tmp_name = Page.Request.Files[0].FileName;
                                tmp_guid = Page.Request["X-File-Guid"];
                                old_file_upload = true;
                            }

                            if (!String.IsNullOrEmpty(tmp_name))
                            {
                                // The identifier becomes part of the file path, so anything with
                                // invalid file-name characters aborts with an exception. Its
                                // message is then written back to the client.
                                if (!IsPlainFileName(tmp_guid))
                                    throw new ArgumentException("Invalid file identifier.");

                                string fname = System.IO.Path.Combine(getTempFolderName(), tmp_guid + "_oboutfileuploader_content");
                                // For a raw-body transfer the whole request entity is saved
                                // without headers. Each file is then followed by its name and type
                                // files under the same prefix, which PostedFiles reads back.
                                if (!old_file_upload)
                                    Page.Request.SaveAs(fname, false);
                                else
                                    Page.Request.Files[0].SaveAs(fname);

                                fname = System.IO.Path.Combine(getTempFolderName(), tmp_guid + "_oboutfileuploader_filename");
                                StreamWriter sw = new StreamWriter(fname);
                                sw.Write(tmp_name);
                                sw.Close();

                                fname = System.IO.Path.Combine(getTempFolderName(), tmp_guid + "_oboutfileuploader_contype");
                                sw = new StreamWriter(fname);
                                sw.Write(tmp_type);
                                sw.Close();

                                // The client receives only the part after the first '$'. For
                                // example, a header "2$123" stores files under "2$123" and
                                // responds "123".
                                int p = tmp_guid.IndexOf('$');
                                if (p >= 0)
                                    tmp_guid = tmp_guid.Substring(p + 1);

                                Page.Response.Write(tmp_guid);
                            }
                            else
                            {
                                Page.Response.Write("File not found");
                            }


                        }
                        catch (Exception err)
                        {
                            // On any failure the code waits one second, then returns the exception
                            // message as the response body instead of the identifier.
                            System.Threading.Thread.Sleep(1000);
                            Page.Response.Write(err.Message);
                        }
                        Page.Response.Flush();
                        Page.Response.End();
                        return;
                    }
                    else
                        EnsureChildControls();
                }
            }
            base.OnInit(e);
        }

        /// <summary>
        /// Runs after the page has rendered. It leaves the two direct-request modes untouched,
        /// closes the input streams of whatever PostedFiles returns, and on a postback deletes
        /// every "index$guid" file set, walking indexes until the first missing content file.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            if (!IsDesign)
            {
                string img_type = Context.Request.QueryString["oboutfileuploader_image"];
                if ((img_type != null) && (img_type.Length > 0))
                {
                    return;
                }

                string ctrl_type = Context.Request.QueryString["oboutfileuploader_control"];
                if ((ctrl_type != null) && (ctrl_type.Length > 0) && (ctrl_type == this.UniqueID))
                {
                    return;
                }

                // Reading PostedFiles here can itself load the cache, or on a synchronous postback
                // save the input's file, before the loop below deletes it.
                foreach (var ff in PostedFiles)
                    try { ff.InputStream.Close(); }
                    catch { };

                // Clearing the directory...
                if (Page.IsPostBack && Guid.Length > 0)
                {
                    int i = 0;
                    while (true)
                    {
                        string tmp_guid = i.ToString() + "$" + Guid;
                        string fname = System.IO.Path.Combine(getTempFolderName(), tmp_guid + "_oboutfileuploader_content");
                        if (!System.IO.File.Exists(fname)) break;
                        // Each deletion is wrapped so a locked or missing file does not stop the
                        // index from advancing. The name and type paths use the tempFolderName
                        // field filled in OnLoad.
                        try
                        {
                            System.IO.File.Delete(fname);
                            fname = System.IO.Path.Combine(tempFolderName, tmp_guid + "_oboutfileuploader_filename");
                            if (System.IO.File.Exists(fname))
                                System.IO.File.Delete(fname);

                            fname = System.IO.Path.Combine(tempFolderName, tmp_guid + "_oboutfileuploader_contype");
                            if (System.IO.File.Exists(fname))
                                System.IO.File.Delete(fname);
                        }
                        catch { }
                        i += 1;
                    };

                };
            }
        }

        /// <summary>
        /// Sizes the parts from the generated Browse button. If building the image throws, its
        /// width and height stay 0. For Internet Explorer it also inserts an embedded movie object
        /// into the wrapper. Outside design mode it adds the script glue that relays the movie's
        /// commands to the client component.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            int wbtn = 0, hbtn = 0;
            try
            {
                Bitmap bmp = ButtonImage("Browse", Color.White);
                wbtn = bmp.Width;
                hbtn = bmp.Height;
                bmp.Dispose();
            }
            catch { };
            // Example: Width 250 and a 70-pixel button give a 180-pixel text box. A button wider
            // than Width makes the result negative, and the text box then uses 100 pixels.
            int wtbx = (int)Width.Value - wbtn;
            if (wtbx < 0) wtbx = 100;


            if (!IsDesign && (Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1))
            {
                string ss = "";
                ss += "<object style='display:none' classid=\"clsid:d27cdb6e-ae6d-11cf-96b8-444553540000\" codebase=\"http://fpdownload.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=10,0,0,0\"";
                ss += "id=\"" + this.ClientID + "swf\"";
                ss += "width=\"" + wtbx.ToString() + "\"";
                ss += "height=\"" + hbtn.ToString() + "\"";
                ss += "align=\"top\">";
                ss += "<param name=\"allowScriptAccess\" value=\"sameDomain\" /><param name=\"wmode\" value=\"transparent\" /><param name=\"movie\" value=\"" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "Obout.Ajax.UI.FileUploader.Scripts.Uploader.swf") + "\" /><param name=\"menu\" value=\"false\" /><param name=\"quality\" value=\"high\" /><param name=\"salign\" value=\"t\" /><param name=\"bgcolor\" value=\"#ffffff\" />";
                ss += "<embed wmode=\"transparent\" src=\"" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "Obout.Ajax.UI.FileUploader.Scripts.Uploader.swf") + "\" menu=\"false\" quality=\"high\" salign=\"t\" bgcolor=\"#ffffff\" swLiveConnect=true";
                ss += "width=\"" + wtbx.ToString() + "\" ";
                ss += "height=\"" + hbtn.ToString() + "\"";
                ss += "id=\"" + this.ClientID + "swf\" name=\"" + this.ClientID + "swf\"";
                ss += "align=\"top\" allowScriptAccess=\"sameDomain\" type=\"application/x-shockwave-flash\" pluginspage=\"http://www.macromedia.com/go/getflashplayer\" />";
                ss += "</object>";
                System.Web.UI.LiteralControl ss_lit = new LiteralControl(ss);
                wrapper.Controls.Add(ss_lit);
            }

            if (!IsDesign)
            {
                string ss = "";
                ss += "\n<script language=\"JavaScript\">\n";
                // Defines a global function named after ClientID + "swf_DoFSCommand" that forwards
                // commands and arguments to the client-side FsCommand handler. For Internet
                // Explorer a VBScript Sub with the matching FSCommand name is written that calls
                // it.
                ss += "function " + this.ClientID + "swf_DoFSCommand(command, args) {\n";
                ss += "Obout.Ajax.UI.FileUploader.FsCommand(\"" + this.ClientID + "\", Obout.Ajax.UI.FileUploader.GetFlash(\"" + this.ClientID + "swf\"), command, args);\n";
                ss += "}\n";
                if (Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1)
                {
                    ss += "\tdocument.write('<script language=\"VBScript\"\\>\\n');\n";
                    ss += "\tdocument.write('On Error Resume Next\\n');\n";
                    ss += "\tdocument.write('Sub " + this.ClientID + "swf_FSCommand(ByVal command, ByVal args)\\n');\n";
                    ss += "\tdocument.write('\tCall " + this.ClientID + "swf_DoFSCommand(command, args)\\n');\n";
                    ss += "\tdocument.write('End Sub\\n');\n";
                    ss += "\tdocument.write('</script\\>\\n');\n";
                };
                ss += "</script>\n";
                System.Web.UI.LiteralControl ss_lit = new LiteralControl(ss);
                Controls.Add(ss_lit);
            };

            textBox.Style[HtmlTextWriterStyle.Width] = wtbx + "px";
            wrapper.Style[HtmlTextWriterStyle.Width] = wbtn + "px";
            wrapper.Style[HtmlTextWriterStyle.Height] = hbtn + "px";
            input.Style[HtmlTextWriterStyle.Width] = wtbx + "px";
            input.Style[HtmlTextWriterStyle.Height] = hbtn + "px";
            // The input is as wide as the text box, and the negative margin of wbtn minus wtbx
            // puts its right edge at the right edge of the button-sized wrapper. With 70 and 180
            // the margin is -110px, and the wrapper's hidden overflow clips the rest.
            input.Style["margin-left"] = (wbtn - wtbx).ToString() + "px";

            // Walks up the parent chain looking for an UpdatePanel and stops at the first one
            // found.
            Control c = Parent;
            while (c != null)
            {
                if (c is UpdatePanel)
                { isUpdatePanel = true; break; }
                else
                {
                    c = c.Parent;
                }
            }

            if (Multiple && isUpdatePanel)
                input.Attributes.Add("multiple","true");

            ProgressBar.StyleFile = StyleFileUrl;

            ProgressBar.Style[HtmlTextWriterStyle.Width] = ((int)Width.Value).ToString() + "px";

            // Explicit id and name attributes tie the rendered elements to the ClientIDs used by
            // DescribeComponent and by LoadPostData's lookup of input.ClientID.
            textBox.Attributes.Add("id", textBox.ClientID);
            wrapper.Attributes.Add("id", wrapper.ClientID);
            input.Attributes.Add("id", input.ClientID);
            input.Attributes.Add("name", input.ClientID);

            base.OnPreRender(e);

            // Writing the effective width back stores the 250px default in the base Width, which
            // may be empty otherwise, before rendering.
            Width = Width;

            // A fresh random identifier goes into the hidden field on every render. The client can
            // change it, and LoadPostData takes it back on the next postback.
            ScriptManager.RegisterHiddenField(this, GuidElementID, randomGuid);

            // Without this registration LoadPostData would not be called, because no posted field
            // is named after this control's UniqueID.
            Page.RegisterRequiresPostBack(this);

        }


        /// <summary>
        /// Hands the client component the IDs of the progress bar, text box, wrapper, file input
        /// and hidden guid field, along with the localized messages and image URLs.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            descriptor.AddComponentProperty("progressbar", ProgressBar.ClientID);
            descriptor.AddElementProperty("textbox", textBox.ClientID);
            descriptor.AddElementProperty("wrapper", wrapper.ClientID);
            descriptor.AddElementProperty("inputFile", input.ClientID);
            descriptor.AddElementProperty("guid", GuidElementID);

            descriptor.AddProperty("serverProcessingMessage", GetValue("ServerProcessing", "Processing..."));
            descriptor.AddProperty("serverFinishedMessage", GetValue("ServerFinished", "Finished..."));
            descriptor.AddProperty("serverErrorMessage", GetValue("ServerError", "Error"));

            descriptor.AddProperty("listTextFormate", GetValue("ListTextFormat", "[ %d files selected ]"));
            descriptor.AddProperty("emptyText", GetValue("EmptyText", "[ no files selected ]"));


            descriptor.AddProperty("inProgressImage", RealInProgressImage);
            descriptor.AddProperty("stopUploadImage", RealStopUploadImage); 
            descriptor.AddProperty("uploadFinishedImage", RealUploadFinishedImage);

            descriptor.AddProperty("emptyImage", Page.ClientScript.GetWebResourceUrl(this.GetType(), "Obout.Ajax.UI.FileUploader.Images.Empty.png"));

            descriptor.AddProperty("swf", Page.ClientScript.GetWebResourceUrl(this.GetType(), "Obout.Ajax.UI.FileUploader.Scripts.Uploader.swf"));

            descriptor.AddProperty("isUpdatePanel", isUpdatePanel);
            // The transfer URL is only a query fragment naming this control's UniqueID. OnInit
            // compares it with oboutfileuploader_control to recognise upload requests meant for
            // this instance.
            string thumbnailUrl = "oboutfileuploader_control=" + this.UniqueID;

            descriptor.AddProperty("transferUrl", thumbnailUrl);
            base.DescribeComponent(descriptor);

        }

        /// <summary>
        /// Caches the temp folder for OnUnload and registers the stylesheet, either a custom one or
        /// the embedded resource, before the base load runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            tempFolderName = getTempFolderName();
            ScriptObjectBuilder.RegisterCss(this, StyleFileUrl);
            base.OnLoad(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Writes the CssClass, which defaults to "obout_ajax__fileuploader", as the outer
            // div's class before the base attributes.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            base.AddAttributesToRender(writer);
        }
    }
}
