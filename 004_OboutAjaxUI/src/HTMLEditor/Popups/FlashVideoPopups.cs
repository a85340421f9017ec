/*
 * Builds the editor's gallery browser for FLV files, along with the button that opens it, and
 * renders a small preview panel for one chosen file. FlashVideoBrowseButton creates its
 * FlashVideoBrowser on first access and then reuses it. The browser replaces the GalleryManager
 * folder, extension and name settings with FLV-specific defaults and adds an upload button. When a
 * preview is requested, OnFlyPreview maps the URL to a disk path and checks that the path lies
 * under a gallery folder. It then asks GetWidthHeight, which uses FlvMetaDataReader, for the video
 * size, scales that size into a 110-pixel box and emits an embed element that points the player at
 * the file.
 */
using System;
using System.Web.UI;
using System.Web;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Button whose related popup is always a FlashVideoBrowser, built on first access.
    /// </summary>
    [ToolboxItem(false)]
    public class FlashVideoBrowseButton : BrowseButton
    {
        /// <summary>
        /// Cached popup, so every read of RelatedPopup returns the same browser instance.
        /// </summary>
        private Popup _relatedPopup;
        public FlashVideoBrowseButton(Popup ownerPopup) : base(ownerPopup) { }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [BrowsableAttribute(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public sealed override Popup RelatedPopup
        {
            get
            {
                if (_relatedPopup == null)
                {
                    _relatedPopup = new FlashVideoBrowser();
                }

                return _relatedPopup;
            }
        }



    }

    /// <summary>
    /// Gallery browser limited to FLV files, with its own upload popup and a hover preview that
    /// plays the file in an embedded player.
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.FlashVideoBrowser", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ParseChildren(true)]
    public class FlashVideoBrowser : GalleryManager, IFlashVideoSupport
    {
        /// <summary>
        /// Created lazily by the UploadButton getter so that GetField is called only when the
        /// button is first needed.
        /// </summary>
        private UploadButton _UploadButton;

        /// <summary>
        /// These four arrays back the Array overrides below, and their first values match the
        /// DefaultValue attributes on the string properties.
        /// </summary>
        private string[] _AvailableExtensions = new string[] { "flv" };
        private string[] _ManagedFolders = new string[] { "~/App_Obout/HTMLEditor/FlashVideoGallery/users_flashvideos" };
        private string[] _GalleryFolders = new string[] { "~/App_Obout/HTMLEditor/FlashVideoGallery" };
        private string[] _GalleryNames = new string[] { "Flash Video Gallery" };

        /// <summary>
        /// Read-only and returns a constant, so the player URL can change only in a subclass
        /// override.
        /// </summary>
        [DefaultValue("~/App_Obout/HTMLEditor/Scripts/flvplayer.swf")]
        [Description("Url of Flash Video Player")]
        [Category("Appearance")]
        public virtual string FlvPlayerUrl
        {
            get
            {
                return "~/App_Obout/HTMLEditor/Scripts/flvplayer.swf";
            }
        }
        [DefaultValue("sidurl")]
        [Description("Name of Flv Url parameter used in the Flash Video Player")]
        [Category("Appearance")]
        public virtual string FlvUrlParameter
        {
            get
            {
                return "sidurl";
            }
        }
        /// <summary>
        /// Appended verbatim after the file URL parameter, so each pair must begin with '&amp;'.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("")]
        [Description("Additional parameters for the Flash Video Player")]
        public virtual string FlvAdditionalParameters
        {
            get
            {
                return "&sidplay=1&sidrepeat=0&sidbufferstop=1&sidhidecontrol=1&sidstoptime=2";
            }
        }

        protected override UploadButton UploadButton
        {
            get
            {
                // The tooltip falls back to the given English text when GetField finds no
                // localized value.
                if (_UploadButton == null)
                {
                    _UploadButton = new UploadButton(this, new UploadFlashVideoPopup());
                    _UploadButton.ToolTip = GetField("UploadButton", "Tooltip", "Upload a flash video");
                }
                return _UploadButton;
            }
        }

        protected override string DefaultTitle
        {
            get
            {
                return "Browse Flash Video Gallery";
            }
        }

        protected override string[] AvailableExtensionsArray
        {
            get
            {
                return _AvailableExtensions;
            }
            set
            {
                _AvailableExtensions = value;
            }
        }
        protected override string[] ManagedFoldersArray
        {
            get
            {
                return _ManagedFolders;
            }
            set
            {
                _ManagedFolders = value;
            }
        }
        protected override string[] GalleryFoldersArray
        {
            get
            {
                return _GalleryFolders;
            }
            set
            {
                _GalleryFolders = value;
            }
        }
        protected override string[] GalleryNamesArray
        {
            get
            {
                return _GalleryNames;
            }
            set
            {
                _GalleryNames = value;
            }
        }


        /// <summary>
        /// These four overrides only pass through to the base and exist to carry FLV-specific
        /// DefaultValue attributes for the designer.
        /// </summary>
        [DefaultValue("users_flashvideos")]
        public override string ManagedFolders
        {
            get 
            {
                return base.ManagedFolders;
            }
            set 
            {
                base.ManagedFolders = value;
            }
        }
        [DefaultValue("flv")]
        public override string AvailableExtensions
        {
            get
            {
                return base.AvailableExtensions;
            }
            set
            {
                base.AvailableExtensions = value;
            }
        }
        [DefaultValue("~/App_Obout/HTMLEditor/FlashVideoGallery")]
        public override string GalleryFolders
        {
            get
            {
                return base.GalleryFolders;
            }
            set
            {
                base.GalleryFolders = value;
            }
        }
        [DefaultValue("Flash Video Gallery")]
        public override string GalleryNames
        {
            get
            {
                return base.GalleryNames;
            }
            set
            {
                base.GalleryNames = value;
            }
        }
        
        
        /// <summary>
        /// Always returns a styled div, which stays empty when the file is missing or lies outside
        /// every gallery folder.
        /// </summary>
        public override Control OnFlyPreview(Page page, string parameter)
        {
            HtmlGenericControl containerDiv = new HtmlGenericControl("div");
            containerDiv.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
            containerDiv.Style[HtmlTextWriterStyle.FontSize] = "11px";
            containerDiv.Style[HtmlTextWriterStyle.Padding] = "3px";

            // Only "%20" is decoded before mapping, and the same decoded form is passed on to
            // GetWidthHeight.
            string sfilename = HttpContext.Current.Server.MapPath(parameter.Replace("%20"," "));

            // The containment check stops a parameter such as a path with ".." from previewing
            // files outside the gallery folders.
            if (File.Exists(sfilename) && IsInGalleryFolders(sfilename))
            {
                initRm(page);

                string width;
                string height;
                // Either string comes back empty when the size is unknown, and each label below is
                // added only for a known value.
                GetWidthHeight(sfilename, parameter.Replace("%20", " "), out width, out height);
                containerDiv.Controls.Add(new LiteralControl("<span style='color:blue;'>" + Path.GetExtension(sfilename).ToLower().Replace(".", "") + "</span>"));

                if (width.Length > 0)
                {
                    containerDiv.Controls.Add(new LiteralControl("<br/>" + GetField("PreviewFlashVideoWidth", "Width") + ": <b>" + width + "</b>"));
                }
                if (height.Length > 0)
                {
                    containerDiv.Controls.Add(new LiteralControl("<br/>" + GetField("PreviewFlashVideoHeight","Height") + ": <b>" + height + "</b>"));
                }
                containerDiv.Controls.Add(new LiteralControl("<br /><br />"));
                HtmlGenericControl HgcEmbed = new HtmlGenericControl("embed");

                int MaxWidth = 110;
                int MaxHeight = 110;

                // Proportional fit into 110x110 that truncates instead of rounding: 320x240
                // becomes iH = (int)(240 * 110/320) = 82 and iW = 110, and the height check then
                // leaves 110x82 unchanged.
                if ((width.Length > 0) && (height.Length > 0))
                {
                    //proportional resize
                    int iW = int.Parse(width);
                    int iH = int.Parse(height);

                    //check width
                    if (iW > MaxWidth)
                    {
                        //no rounding
                        iH = (int)(iH * ((double)MaxWidth / (double)iW));
                        iW = MaxWidth;
                    }

                    //check height
                    if (iH > MaxHeight)
                    {
                        //no rounding
                        iW = (int)(iW * ((double)MaxHeight / (double)iH));
                        iH = MaxHeight;
                    }

                    // Truncation can reach 0 for very thin videos, such as 2000x1 giving iH = 0,
                    // so a floor of 5 pixels keeps the embed visible.
                    if (iH == 0) iH = 5;
                    if (iW == 0) iW = 5;

                    width = iW.ToString();
                    height = iH.ToString();
                }
                else
                {
                    width = MaxWidth.ToString();

                    // Integer division gives 110/4 = 27 and then 27*3 = 81, so an unknown size is
                    // shown at 110x81.
                    int defaultHeight = MaxWidth / 4 * 3;
                    height = defaultHeight.ToString();
                }

                HgcEmbed.Attributes.Add("width", width + "px");
                HgcEmbed.Attributes.Add("height", height + "px");
                HgcEmbed.Attributes.Add("pluginspage", "http://www.macromedia.com/go/getflashplayer");
                HgcEmbed.Attributes.Add("type", "application/x-shockwave-flash");
                // The separator is chosen from the unresolved FlvPlayerUrl, and the original,
                // still-encoded parameter is URL-encoded again as the player's file argument.
                HgcEmbed.Attributes.Add("src", LocalResolveUrl(FlvPlayerUrl) + (FlvPlayerUrl.IndexOf("?") >= 0 ? "&" : "?") + FlvUrlParameter + "=" + HttpUtility.UrlEncode( parameter) + FlvAdditionalParameters);
    
                containerDiv.Controls.Add(HgcEmbed);
                // In Opera this sets a flag on the parent window when the preview frame finishes
                // loading.
                containerDiv.Controls.Add(new LiteralControl("<script>if(Sys.Browser.agent == Sys.Browser.Opera) window.onload = function(){parent._operaReloaded = true;}</script>"));
                
                string DescriptionFileContents = "";
                // The description is read from a sibling file named by appending the extension,
                // such as clip.flv.txt, and only its first line is used.
                if (DescriptionExtension.Length > 0)
                {
                    if (File.Exists(sfilename + "." + DescriptionExtension))
                    {
                        StreamReader DescriptionFile = new StreamReader(sfilename + "." + DescriptionExtension);
                        DescriptionFileContents = DescriptionFile.ReadLine();
                        DescriptionFile.Close();
                    }
                }
                // ReadLine returns null for an empty file, so the null check keeps an empty
                // description from being appended.
                if (DescriptionFileContents != null && DescriptionFileContents.Length > 0)
                {
                    containerDiv.Controls.Add(new LiteralControl("<br />" + DescriptionFileContents));
                }
            }
            return containerDiv;
        }

        /// <summary>
        /// Returns true when the fully resolved filename lies inside any configured gallery folder,
        /// skipping empty entries and folders that MapPath cannot resolve.
        /// </summary>
        private bool IsInGalleryFolders(string filename)
        {
            string fullName = Path.GetFullPath(filename);
            string[] folders = GalleryFoldersArray;
            if (folders == null) return false;
            foreach (string folder in folders)
            {
                if (String.IsNullOrEmpty(folder)) continue;
                string root;
                try
                {
                    root = Path.GetFullPath(HttpContext.Current.Server.MapPath(folder));
                }
                catch
                {
                    continue;
                }
                // Adding a trailing separator stops the gallery folder "C:\g" from matching
                // "C:\g2\x.flv", and the comparison ignores case.
                root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (fullName.StartsWith(root, StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns true, and any failure while reading metadata is swallowed so that both
        /// sizes stay empty.
        /// </summary>
        public override bool GetWidthHeight(string filename, string url, out string width, out string height)
        {
            width = "";
            height = "";
            bool ret = true;
            
            FlvMetaInfo mfInfo = null;
            try
            {
                mfInfo = FlvMetaDataReader.GetFlvMetaInfo(filename);

                width = mfInfo.Width.ToString(CultureInfo.InvariantCulture);
                // Non-integer or zero dimensions become empty strings, so OnFlyPreview's int.Parse
                // only sees whole numbers, such as 320 formatted invariantly as "320".
                if (width.IndexOf(".") >= 0 || mfInfo.Width == 0) width = "";

                height = mfInfo.Height.ToString(CultureInfo.InvariantCulture);
                if (height.IndexOf(".") >= 0 || mfInfo.Height == 0) height = "";
            }
            catch
            {
            }

            return ret;
        }
    }
}
