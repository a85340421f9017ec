/*
 * Supplies the media-specific defaults (extensions, gallery folders and names, title and upload
 * button) for a gallery browser built on GalleryManager, and builds the preview panel for a
 * selected file. OnFlyPreview maps the requested virtual path, accepts it only if it exists and
 * resolves under a configured gallery folder, then asks GetWidthHeight for the frame size and
 * scales it into a 110-pixel box for an embed element. Frame size is read through native AVI
 * calls, which run only when the cached static TrustLevel probe reports unrestricted trust. An
 * optional one-line description is appended from a companion file beside the media file.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.Security.AntiXss;
using System.Security;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Creates a file browser that allows users to browse the media files stored at the server.
    /// </summary>
    
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.MediaBrowser", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    
    [ToolboxItem(false)]
    public class MediaBrowser : GalleryManager
    {
        /// <summary>
        /// Created lazily by the UploadButton property, so each browser instance holds at most one
        /// button.
        /// </summary>
        private UploadButton _UploadButton;

        public static System.Web.AspNetHostingPermissionLevel TrustLevel
        {
            get
            {
                // None doubles as "not probed yet", so if every demand fails the probe runs again
                // on the next read.
                if (_trustLevel == AspNetHostingPermissionLevel.None)
                {
                    // Levels are tried from highest to lowest, so the first demand that succeeds
                    // is the highest level granted.
                    foreach (AspNetHostingPermissionLevel trustLevel in
                            new AspNetHostingPermissionLevel[] {
                                AspNetHostingPermissionLevel.Unrestricted,
                                AspNetHostingPermissionLevel.High,
                                AspNetHostingPermissionLevel.Medium,
                                AspNetHostingPermissionLevel.Low,
                                AspNetHostingPermissionLevel.Minimal} )
                    {
                        try
                        {
                            // Demand throws SecurityException when the level is not granted; the
                            // catch moves on to the next lower level.
                            new AspNetHostingPermission(trustLevel).Demand();
                            _trustLevel = trustLevel;
                            break;
                        }
                        catch (SecurityException)
                        {
                            continue;
                        }
                    }

                    if (_trustLevel == AspNetHostingPermissionLevel.None)
                        _trustLevel = AspNetHostingPermissionLevel.None;
                }
                // The result sits in a static field and is shared by every MediaBrowser in the
                // application domain.
                return _trustLevel;
            }
        }

        protected override UploadButton UploadButton
        {
            get
            {
                if (_UploadButton == null)
                {
                    // The upload popup passed here is specific to media.
                    _UploadButton = new UploadButton(this, new UploadMediaPopup());
                    _UploadButton.ToolTip = base.GetField("UploadButton", "Tooltip", "Upload an media");
                }
                return _UploadButton;
            }
        }

        /// <summary>
        /// Shared cache for TrustLevel; None means no level has been confirmed yet.
        /// </summary>
        private static System.Web.AspNetHostingPermissionLevel _trustLevel = System.Web.AspNetHostingPermissionLevel.None;

        protected override string DefaultTitle
        {
            get
            {
                return "Browse Media Gallery";
            }
        }


        /// <summary>
        /// Default extensions, listed without the leading dot.
        /// </summary>
        private string[] _AvailableExtensions = { "avi", "mpeg" };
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

        private string[] _ManagedFolders = {"~/App_Obout/HTMLEditor/MediaGallery/users_medias" };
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


        private string[] _GalleryFolders = { "~/App_Obout/HTMLEditor/MediaGallery" };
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

        private string[] _GalleryNames = { "Media Gallery" };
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
        /// DefaultValue only tells designers and serializers which value need not be persisted; the
        /// actual value still comes from the base property.
        /// </summary>
        [DefaultValue("users_medias")]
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

        [DefaultValue("avi;mpeg")]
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


        [DefaultValue("~/App_Obout/HTMLEditor/MediaGallery")]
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

        [DefaultValue("Media Gallery")]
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
        /// Always returns the styled div; when the path is outside the galleries or missing, the
        /// div is returned empty.
        /// </summary>
        public override Control OnFlyPreview(System.Web.UI.Page page, string parameter)
        {
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
            div.Style[HtmlTextWriterStyle.FontSize] = "11px";
            div.Style[HtmlTextWriterStyle.Padding] = "3px";
            // Encoded spaces are decoded before MapPath so the file can be found on disk, while
            // the raw parameter is kept for the embed src.
            string mapedPath = System.Web.HttpContext.Current.Server.MapPath(parameter.Replace("%20", " "));
            // The containment check runs before File.Exists, so a file outside every gallery root
            // is never probed or previewed.
            if (IsInGalleryFolders(mapedPath) && File.Exists(mapedPath))
            {
                initRm(page);
                string width, height;
                GetWidthHeight(mapedPath, parameter.Replace("%20", " "), out width, out height);
                // Shows the extension lower-cased without its dot, e.g. "Clip.AVI" gives "avi".
                div.Controls.Add(new LiteralControl("<span style='color:blue;'>" + Path.GetExtension(mapedPath).ToLower().Replace(".", "") + "</span>"));
                // Width and height are empty strings whenever the size could not be read, so those
                // lines are simply left out.
                if (width.Length > 0)
                    div.Controls.Add(new LiteralControl("<br/>" + GetField("PreviewMediaWidth", "Width") + ": <b>" + width + "</b>"));
                if (height.Length > 0)
                    div.Controls.Add(new LiteralControl("<br/>" + GetField("PreviewMediaHeight", "Height") + ": <b>" + height + "</b>"));

                div.Controls.Add(new LiteralControl("<br /><br />"));

                HtmlGenericControl embed = new HtmlGenericControl("embed");
                int iconWidth = 110;
                int iconHeight = 110;

                // Scales to fit 110x110 while keeping the aspect ratio: 320x240 becomes 110x82
                // (240*110/320 = 82.5, truncated), and 100x400 becomes 27x110.
                if (width.Length > 0 && height.Length > 0)
                {
                    int vwidth = int.Parse(width);
                    int vheight = int.Parse(height);

                    if (vwidth > iconWidth)
                    {
                        vheight = (int)(vheight * ((double)iconWidth / (double)vwidth));
                        vwidth = iconWidth;
                    }

                    // Applied after the width step, so a result already narrowed to 110 wide can
                    // still be shrunk further when it is too tall.
                    if (vheight > iconHeight)
                    {
                        vwidth = (int)(vwidth * ((double)iconHeight / (double)vheight));
                        vheight = iconHeight;
                    }

                    // Truncation can reach zero for extreme ratios, e.g. 1000x2 gives 110x0, so
                    // each side is kept at least 5 pixels.
                    if (vheight == 0) vheight = 5;
                    if (vwidth == 0) vwidth = 5;

                    width = vwidth.ToString();
                    height = vheight.ToString();
                }
                else
                {
                    width = iconWidth.ToString();
                    // Integer division gives 110/4 = 27, then 27*3 = 81, so the fallback box is
                    // 110x81.
                    height = (iconWidth / 4 * 3).ToString();
                }

                embed.Attributes.Add("width", width + "px");
                embed.Attributes.Add("height", height + "px");
                embed.Attributes.Add("pluginspage", "http://www.microsoft.com/Windows/MediaPlayer");
                embed.Attributes.Add("type", "application/x-mplayer2");
                embed.Attributes.Add("autostart", "0");
                embed.Attributes.Add("showcontrols", "0");
                embed.Attributes.Add("src", parameter);
                div.Controls.Add(embed);

                // For one browser agent, the page body is re-rendered after one second and a flag
                // is set on the parent window.
                div.Controls.Add(new LiteralControl("<script>if(Sys.Browser.agent == Sys.Browser.Opera){setTimeout(function(){document.body.innerHTML = document.body.innerHTML; parent._operaReloaded = true;},1000);}</script>"));

                string description = "";
                // The companion file name is the full media path plus the extension, e.g.
                // clip.avi.txt when DescriptionExtension is "txt".
                if (DescriptionExtension.Length > 0 && File.Exists(mapedPath + "." + DescriptionExtension))
                {
                    StreamReader sr = new StreamReader(mapedPath + "." + DescriptionExtension);
                    // Only the first line is used; an empty file yields null from ReadLine, which
                    // becomes an empty string.
                    description = sr.ReadLine() ?? "";
                    sr.Close();
                }
                if (description.Length > 0)
                {
                    div.Controls.Add(new LiteralControl("<br />" + description));
                }
            }

            return div;

        }


        /// <summary>
        /// Returns true only if the fully resolved path lies inside one of the gallery roots.
        /// </summary>
        private bool IsInGalleryFolders(string mappedPath)
        {
            // GetFullPath collapses ".." segments, so a path that climbs out of a gallery root
            // fails the prefix test.
            string fullPath = Path.GetFullPath(mappedPath);
            foreach (string folder in GalleryFoldersArray)
            {
                if (string.IsNullOrEmpty(folder)) continue;
                string root;
                try
                {
                    // A gallery entry that MapPath rejects with HttpException is skipped rather
                    // than failing the whole check.
                    root = Path.GetFullPath(System.Web.HttpContext.Current.Server.MapPath(folder));
                }
                catch (HttpException)
                {
                    continue;
                }
                // A single trailing separator is forced so that a root "MediaGallery" does not
                // also match a sibling folder such as "MediaGallery2".
                root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns true; both outputs stay empty unless TrustLevel is Unrestricted, because
        /// only then are the native AVI calls attempted.
        /// </summary>
        public override bool GetWidthHeight(string filename, string url, out string width, out string height)
        {
            width = "";
            height = "";
            bool result = true;
            if (TrustLevel == System.Web.AspNetHostingPermissionLevel.Unrestricted)
            {
                _getWidthHeight(filename, url, out width, out height);
            }

            return result;
        }

        /// <summary>
        /// Reads the frame rectangle of the first video stream; each step runs only after the
        /// previous call returned zero, and rcFrame right and bottom are taken as width and height.
        /// </summary>
        private void _getWidthHeight(string filename, string url, out string width, out string height)
        {
            width = "";
            height = "";

            int pFile = 0;
            IntPtr psi = IntPtr.Zero;
            Avi.AVIFileInit();
            int retVal = Avi.AVIFileOpen(ref pFile, filename, 0, 0);
            if (retVal == 0)
            {
                retVal = Avi.AVIFileGetStream(pFile, out psi, Avi.streamtypeVIDEO, 0);
                if (retVal == 0)
                {
                    Avi.AVISTREAMINFO pgetinfo;
                    pgetinfo = new Avi.AVISTREAMINFO();
                    retVal = Avi.AVIStreamInfo(psi, ref pgetinfo, Marshal.SizeOf(pgetinfo));
                    if (retVal == 0)
                    {
                        width = pgetinfo.rcFrame.right.ToString();
                        height = pgetinfo.rcFrame.bottom.ToString();
                    }
                }
            }

            // Handles are released in reverse order of acquisition, and only those actually
            // obtained, so a failed open or stream lookup still gets cleaned up.
            if (psi != IntPtr.Zero) Avi.AVIStreamRelease(psi);
            if (pFile != 0) Avi.AVIFileRelease(pFile);
            // Balances the AVIFileInit call on every path through the method.
            Avi.AVIFileExit();
        }

    }

}
