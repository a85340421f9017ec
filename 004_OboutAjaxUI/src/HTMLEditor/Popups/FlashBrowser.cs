/*
 * Drives the Flash gallery dialog: it supplies Flash-specific defaults for the folders shown as
 * galleries, the folders that accept uploads and the allowed extension, and it answers the preview
 * callback. OnFlyPreview maps the requested URL to a server file and refuses anything outside the
 * gallery and managed folders via IsInBrowsedFolders. It then reads the movie size through
 * GetWidthHeight and builds a div with the type, the size, a scaled embed and an optional
 * description. The four array properties are backed by private fields that start with the
 * defaults, and the public string properties pass straight through to the base class.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.IO;
    using System.Web;

    /// <summary>
    /// Represents the Flash dialog box used in the Flash popup.
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.FlashBrowser", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ParseChildren(true)]
    public class FlashBrowser : GalleryManager
    {
        #region Controls

        /// <summary>
        /// Created on the first read of UploadButton and reused afterwards, so the tooltip is
        /// assigned only once.
        /// </summary>
        private UploadButton _UploadButton;

        /// <summary>
        /// Gets the Upload Button control.
        /// </summary>
        protected override UploadButton UploadButton
        {
            get
            {
                if (this._UploadButton == null)
                {
                    this._UploadButton = new UploadButton(this, new UploadFlashPopup());
                    this._UploadButton.ToolTip = this.GetField("UploadButton", "Tooltip", "Upload a flash");
                }

                return this._UploadButton;
            }
        }

        #endregion Controls

        #region Properties

        /// <summary>
        /// Gets the default title of the popup (in case the Title property is not explicitly set).
        /// </summary>
        protected override string DefaultTitle
        {
            get { return "Browse Flash Gallery"; }
        }

        /// <summary>
        /// Gets the list of extensions that can be uploaded to the server.
        /// </summary>
        protected override string[] AvailableExtensionsArray
        {
            get { return this._AvailableExtensions; }
            set { this._AvailableExtensions = value; }
        }

        /// <summary>
        /// Gets the list of folders in which uploads can be done.
        /// </summary>
        protected override string[] ManagedFoldersArray
        {
            get { return this._ManagedFolders; }
            set { this._ManagedFolders = value; }
        }

        /// <summary>
        /// Gets the list of folders that will be displayed as galleries.
        /// </summary>
        protected override string[] GalleryFoldersArray
        {
            get { return this._GalleryFolders; }
            set { this._GalleryFolders = value; }
        }

        /// <summary>
        /// Gets a list of names that will be displayed at the bottom of the popup.
        /// These names correspond to the gallery folders.
        /// </summary>
        protected override string[] GalleryNamesArray
        {
            get { return this._GalleryNames; }
            set { this._GalleryNames = value; }
        }

        /// <summary>
        /// Defaults used until replaced through the array setters; each list starts with a single
        /// entry, and gallery names correspond to gallery folders by position.
        /// </summary>
        private string[] _AvailableExtensions = new string[] { "swf" };
        private string[] _ManagedFolders = new string[] { "~/App_Obout/HTMLEditor/FlashGallery/users_flashs" };
        private string[] _GalleryFolders = new string[] { "~/App_Obout/HTMLEditor/FlashGallery" };
        private string[] _GalleryNames = new string[] { "Flash Gallery" };

        /// <summary>
        /// Gets or sets the list of folders in which uploads can be done.
        /// The default value is '~/App_Obout/HTMLEditor/FlashGallery/users_flashs'.
        /// </summary>
        [DefaultValue("users_flashs")]
        public override string ManagedFolders
        {
            // These overrides only forward to the base class and change nothing but the
            // DefaultValue attribute shown to designers.
            get { return base.ManagedFolders; }
            set { base.ManagedFolders = value; }
        }

        /// <summary>
        /// Gets or sets the list of extensions that can be uploaded to the server.
        /// The default value is 'swf'.
        /// </summary>
        [DefaultValue("swf")]
        public override string AvailableExtensions
        {
            get { return base.AvailableExtensions; }
            set { base.AvailableExtensions = value; }
        }

        /// <summary>
        /// Gets or sets the folder that will be use to display the flash gallery.
        /// The default value is '~/App_Obout/HTMLEditor/FlashGallery'.
        /// </summary>
        [DefaultValue("~/App_Obout/HTMLEditor/FlashGallery")]
        public override string GalleryFolders
        {
            get { return base.GalleryFolders; }
            set { base.GalleryFolders = value; }
        }

        /// <summary>
        /// Gets the names that will be displayed at the bottom of the popup.
        /// This names correspond to the gallery folders.
        /// The default value is 'Flash Gallery'.
        /// </summary>
        [DefaultValue("Flash Gallery")]
        public override string GalleryNames
        {
            get { return base.GalleryNames; }
            set { base.GalleryNames = value; }
        }

        #endregion Properties

        /// <summary>
        /// Returns the HTML code that will be injected in the Preview region of the popup.
        /// The ajax callback will call this method that returns the HTML code.
        /// </summary>
        /// <param name="page">The current page instance</param>
        /// <param name="parameter">Parameter that was passed by the AJAX callback</param>
        /// <returns>A web server control containing the HTMLor or text that will be inserted into the preview area.</returns>
        public override Control OnFlyPreview(Page page, string parameter)
        {
            // This div is always returned; when the file is rejected or missing it stays empty
            // apart from its styling.
            HtmlGenericControl result = new HtmlGenericControl("div");
            result.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
            result.Style[HtmlTextWriterStyle.FontSize] = "11px";
            result.Style[HtmlTextWriterStyle.Padding] = "3px";
            // Encoded spaces are turned back into spaces before the virtual URL is mapped to a
            // physical path, while the untouched parameter is still used as the embed src.
            string filename = HttpContext.Current.Server.MapPath(parameter.Replace("%20", " "));

            // Both checks must pass, the path lying under a configured gallery or managed folder
            // and the file existing, otherwise nothing is read from disk.
            if (this.IsInBrowsedFolders(filename) && File.Exists(filename))
            {
                this.initRm(page);

                string Width;
                string Height;
                this.GetWidthHeight(filename, parameter.Replace("%20", " "), out Width, out Height);

                // The type shown is the lower-cased extension without its dot, e.g. 'Movie.SWF'
                // gives 'swf'.
                result.Controls.Add(new LiteralControl(@"<span style='color:blue;'>" + Path.GetExtension(filename).ToLower().Replace(".", "") + @"</span><br/>" +
                                                       this.GetField("PreviewFlashWidth", "Width") + ": <b>" + Width + @"</b><br/>" +
                                                       this.GetField("PreviewFlashHeight", "Height") + ": <b>" + Height + @"</b>"));
                result.Controls.Add(new LiteralControl("<br /><br />"));

                HtmlGenericControl flashImg = new HtmlGenericControl("embed");
                int maxWidth = 110;
                int maxHeight = 110;
                // Empty strings mean GetWidthHeight could not read the size.
                if (Width.Length > 0
                    && Height.Length > 0)
                {
                    int iWidth = int.Parse(Width);
                    int iHeight = int.Parse(Height);

                    // Scaling by width first, then by height, keeps the aspect ratio: 550x400
                    // becomes 110x80, and 200x400 becomes 110x220 and then 55x110 after the height
                    // step.
                    if (iWidth > maxWidth)
                    {
                        iHeight = (int)((double)iHeight * ((double)maxWidth / (double)iWidth));
                        iWidth = maxWidth;
                    }
                    if (iHeight > maxHeight)
                    {
                        iWidth = (int)((double)iWidth * ((double)maxHeight / (double)iHeight));
                        iHeight = maxHeight;
                    }
                    // Truncation can reach zero for very thin movies, e.g. 1000x4 gives a height
                    // of 0.44 cast to 0, so either side is raised to 5 pixels.
                    if (iHeight == 0)
                    {
                        iHeight = 5;
                    }
                    if (iWidth == 0)
                    {
                        iWidth = 5;
                    }
                    Width = iWidth.ToString();
                    Height = iHeight.ToString();
                }
                else
                {
                    // An unknown size falls back to a 4:3 box; integer division gives 110/4 = 27,
                    // times 3 = 81, so the box is 110x81.
                    Width = maxWidth.ToString();
                    Height = (maxWidth / 4 * 3).ToString();
                }
                flashImg.Attributes.Add("width", Width + "px");
                flashImg.Attributes.Add("height", Height + "px");
                flashImg.Attributes.Add("pluginspage", "http://www.macromedia.com/go/getflashplayer");
                flashImg.Attributes.Add("type", "application/x-shockwave-flash");
                flashImg.Attributes.Add("src", parameter);

                result.Controls.Add(flashImg);

                // In Opera, the preview document sets _operaReloaded on its parent window once it
                // has loaded.
                result.Controls.Add(new LiteralControl(@"<script>if(Sys.Browser.agent == Sys.Browser.Opera) window.onload = function(){parent._operaReloaded = true;}</script>"));

                string description = "";
                // The description comes from a sidecar file named after the movie plus
                // DescriptionExtension, e.g. clip.swf.txt for extension 'txt'; only its first line
                // is shown, and an empty DescriptionExtension turns the feature off.
                if (this.DescriptionExtension.Length > 0
                    && File.Exists(filename + "." + this.DescriptionExtension))
                {
                    StreamReader rw = new StreamReader(filename + "." + this.DescriptionExtension);
                    description = rw.ReadLine() ?? "";
                    rw.Close();
                }
                if (description.Length > 0)
                {
                    result.Controls.Add(new LiteralControl(@"<br />" + description));
                }
            }
            return result;
        }

        /// <summary>
        /// Decides whether a physical path lies under any configured gallery or managed folder;
        /// both sides go through Path.GetFullPath, so '..' segments are collapsed before the
        /// comparison.
        /// </summary>
        private bool IsInBrowsedFolders(string filename)
        {
            string fullName = Path.GetFullPath(filename);
            // Gallery folders are checked first, then managed folders, and a null list is skipped.
            foreach (string[] folders in new string[][] { this.GalleryFoldersArray, this.ManagedFoldersArray })
            {
                if (folders == null)
                {
                    continue;
                }
                foreach (string folder in folders)
                {
                    if (string.IsNullOrEmpty(folder) || folder.Trim().Length == 0)
                    {
                        continue;
                    }
                    string root;
                    // A folder that cannot be mapped or normalized is ignored instead of failing
                    // the whole check.
                    try
                    {
                        root = Path.GetFullPath(HttpContext.Current.Server.MapPath(folder.Trim()));
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    // Exactly one trailing separator is appended so a folder matches only its own
                    // contents: with root ending in 'FlashGallery\', a file in 'FlashGallery2\'
                    // does not match; the comparison ignores case.
                    root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (fullName.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the width and height of a flash file.
        /// </summary>
        /// <param name="filename">The filename of the flash for which the width and height have to be returned</param>
        /// <param name="url">The url of the flash for which the width and height have to be returned</param>
        /// <param name="width">Returns the width of the flash, or an empty string if it could not be read</param>
        /// <param name="height">Returns the height of the flash, or an empty string if it could not be read</param>
        /// <returns>Always returns true</returns>
        public override bool GetWidthHeight(string filename, string url, out string width, out string height)
        {
            // Both outputs start empty and stay empty if reading the movie throws, which
            // OnFlyPreview treats as an unknown size.
            width = "";
            height = "";
            bool result = true;
            SwfInfo swfInfo = null;
            // Any exception from SwfInfo, such as from an unreadable or non-Flash file, is
            // swallowed, so the method never fails and its result is always true.
            try
            {
                swfInfo = new SwfInfo(filename);
                width = swfInfo.Width.ToString();
                height = swfInfo.Height.ToString();
            }
            catch { }

            return result;
        }
    }
}
