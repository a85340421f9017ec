/*
 * Builds popup controls for the HTML editor, centred on an image gallery browser. The browser's
 * OnFlyPreview checks that a requested image lies under a gallery or managed folder, reads its
 * bytes and decodes them with System.Drawing, then renders a table of type, width and height.
 * Below that table it adds either an iframe thumbnail or a scaled img, plus an optional one-line
 * description from a sidecar file. The remaining classes are small: plus/minus image buttons, a
 * padding selector caller, a two-state text toggle and its px/% variant, radio and reset input
 * property popups, and a clickable grid of special characters.
 */
using System;
using System.IO;
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups {
    /// <summary>
    /// Image gallery browser whose folder, extension and name defaults live in the array fields
    /// below, and whose preview works from a virtual URL mapped to a physical file.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.ImageBrowser", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class ImageBrowser : GalleryManager {

        private UploadButton _UploadButton;

        /// <summary>
        /// The upload button is created on first access with an UploadImagePopup, and that same
        /// instance is returned afterwards; its tooltip comes from GetField with the literal as the
        /// last argument.
        /// </summary>
        protected override UploadButton UploadButton {
            get {
                if (this._UploadButton == null) {
                    this._UploadButton = new UploadButton(this, new UploadImagePopup());
                    this._UploadButton.ToolTip = this.GetField("UploadButton", "Tooltip", "Upload an image");
                }
                return this._UploadButton;
            }
        }

        protected override string DefaultTitle {
            get {
                return "Browse Image Gallery";
            }
        }

        /// <summary>
        /// Default extension list; the DefaultValue on AvailableExtensions below spells the same
        /// four values joined with semicolons, so keep the two in step.
        /// </summary>
        string[] _AvailableExtensions = new string[] { "gif", "jpg", "jpeg", "png" };

        protected override string[] AvailableExtensionsArray {
            get { return this._AvailableExtensions; }
            set { this._AvailableExtensions = value; }
        }

        /// <summary>
        /// Managed folders count as allowed roots in IsWithinGalleryFolders alongside the gallery
        /// folders, so a preview can read images from either set.
        /// </summary>
        string[] _ManagedFolders = new string[] { "~/App_Obout/HTMLEditor/ImageGallery/users_images" };

        protected override string[] ManagedFoldersArray {
            get { return this._ManagedFolders; }
            set { this._ManagedFolders = value; }
        }	

        string[] _GalleryFolders = new string[] { "~/App_Obout/HTMLEditor/ImageGallery" };

        protected override string[] GalleryFoldersArray {
            get { return this._GalleryFolders; }
            set { this._GalleryFolders = value; }
        }	

        string[] _GalleryNames = new string[] { "Image Gallery" };

        protected override string[] GalleryNamesArray {
            get { return this._GalleryNames; }
            set { this._GalleryNames = value; }
        }

        /// <summary>
        /// These string overrides only forward to the base and exist so their DefaultValue
        /// attributes match the array defaults above.
        /// </summary>
        [DefaultValue("~/App_Obout/HTMLEditor/ImageGallery/users_images")]
        public override string ManagedFolders {
            get { return base.ManagedFolders; }
            set { base.ManagedFolders = value; }
        }

        [DefaultValue("gif;jpg;jpeg;png")]
        public override string AvailableExtensions {
            get { return base.AvailableExtensions; }
            set { base.AvailableExtensions = value; }
        }

        [DefaultValue("~/App_Obout/HTMLEditor/ImageGallery")]
        public override string GalleryFolders {
            get { return base.GalleryFolders; }
            set { base.GalleryFolders = value; }
        }

        [DefaultValue("Image Gallery")]
        public override string GalleryNames {
            get { return base.GalleryNames; }
            set { base.GalleryNames = value; }
        }

        /// <summary>
        /// True makes OnFlyPreview emit an iframe thumbnail; false makes it emit an img element
        /// scaled to fit 100x100.
        /// </summary>
        private bool _UseThumbnail = true;

        /// <summary>
        /// Indicates whether to use Thumbnail for image preview
        /// </summary>
        [Description("Indicates whether to use Thumbnail for image preview")]
        [DefaultValue(true)]
        public virtual bool UseThumbnail {
            get {
                return _UseThumbnail;
            }
            set {
                _UseThumbnail = value;
            }
        }

        /// <summary>
        /// Maps the virtual URL to a physical path and returns the whole file as bytes, or null
        /// when no file exists there, which OnFlyPreview treats as nothing to show.
        /// </summary>
        public virtual byte[] GetImageBytes(string url) {
            string s = HttpContext.Current.Server.MapPath(url);
            byte[] b = null;
            if(System.IO.File.Exists(s)) {
                FileStream file = System.IO.File.OpenRead(s);
                b = new byte[file.Length];
                file.Read(b, 0, (int)file.Length);
                file.Close();
            }
            return b;
        }

        /// <summary>
        /// Lower-cased extension without the dot, e.g. "~/img/Photo.JPG" gives ".JPG", then ".jpg",
        /// then "jpg"; a URL with no extension gives an empty string.
        /// </summary>
        public virtual string GetImageType(string url) {
            return Path.GetExtension(url).ToLower().Replace(".", "");
        }

        /// <summary>
        /// Reads only the first line of a sidecar file named after the image plus "." plus
        /// DescriptionExtension, so with extension "txt" photo.jpg uses photo.jpg.txt. It returns
        /// "" when DescriptionExtension is empty or that file is missing, and ReadLine gives null
        /// for an empty file.
        /// </summary>
        public virtual string GetImageDescription(string url) {
            string d = "";
            string s = HttpContext.Current.Server.MapPath(url);
            if(this.DescriptionExtension.Length > 0 && System.IO.File.Exists(s + "." + this.DescriptionExtension)) {
                StreamReader reader = new StreamReader(s + "." + this.DescriptionExtension);
                d = reader.ReadLine();
                reader.Close();
            }			
            return d;
        }

        /// <summary>
        /// Builds the preview fragment for one image URL. When the path is outside the allowed
        /// folders, the file is missing or the bytes don't decode, the result is just the styled
        /// empty div.
        /// </summary>
        public override Control OnFlyPreview(Page page, string parameter) {
			
            HtmlGenericControl container = new HtmlGenericControl("div");
            container.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
            container.Style[HtmlTextWriterStyle.FontSize] = "11px";
            container.Style[HtmlTextWriterStyle.Padding] = "3px";
            container.Style[HtmlTextWriterStyle.Overflow] = "visible";
			
            // Only "%20" is turned back into a space; any other escape stays as it is in the path
            // that gets mapped.
            string url = parameter.Replace("%20", " ");
            // The folder check runs on the mapped physical path before any bytes are read, so an
            // URL resolving outside the gallery and managed folders never reaches GetImageBytes.
            byte[] b = IsWithinGalleryFolders(HttpContext.Current.Server.MapPath(url)) ? GetImageBytes(url) : null;
            if(b != null) {
                MemoryStream imageStream = new MemoryStream(b);
                imageStream.Position = 0;
                System.Drawing.Image image = null;
                try {
                    // A file with an allowed location but unreadable image data lands in the
                    // catch, which closes the stream and returns the empty container without the
                    // table.
                    image = System.Drawing.Image.FromStream(imageStream);
                }
                catch {
                    imageStream.Close();
                    return (container);
                }
                //begin table
                this.initRm(page);
                // Three-row table: the first row spans both columns and shows the type in blue,
                // and the next two rows each hold a "label:" cell and a bold value cell for width
                // and height.
                Table table = new Table();
                TableRow tr = new TableRow();
                table.Attributes.Add("cellspacing", "0");
                table.Attributes.Add("cellpadding", "0");
                table.Rows.Add(tr);
                TableCell cell = new TableCell();
                tr.Cells.Add(cell);
                cell.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
                cell.Style[HtmlTextWriterStyle.FontSize] = "11px";
                cell.ColumnSpan = 2;
                cell.Controls.Add(new LiteralControl("<span style='color:blue;'>" + GetImageType(url) + "</span>"));
				
                tr = new TableRow();
                table.Rows.Add(tr);
                cell = new TableCell();
                tr.Cells.Add(cell);
                cell.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
                cell.Style[HtmlTextWriterStyle.FontSize] = "11px";
                cell.Controls.Add(new LiteralControl(
                    this.GetField("PreviewImageWidth", "Width")));
                cell.Controls.Add(new LiteralControl(":"));
 
                // For Hebrew the gap between label and value is put on the left side of the label
                // cell instead of the right.
                if(IsHebrew()) {
                    cell.Style[HtmlTextWriterStyle.PaddingLeft] = "2px";
                }
                else {
                    cell.Style[HtmlTextWriterStyle.PaddingRight] = "2px";
                }
                cell = new TableCell();
                tr.Cells.Add(cell);
                cell.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
                cell.Style[HtmlTextWriterStyle.FontSize] = "11px";
                cell.Controls.Add(new LiteralControl(
                    "<b>" + image.Width.ToString() + "</b>"));
                tr = new TableRow();
                table.Rows.Add(tr);
                cell = new TableCell();
                tr.Cells.Add(cell);
                cell.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
                cell.Style[HtmlTextWriterStyle.FontSize] = "11px";
                cell.Controls.Add(new LiteralControl(
                    this.GetField("PreviewImageHeight", "Height")));
                cell.Controls.Add(new LiteralControl(":"));
                if(IsHebrew()) {
                    cell.Style[HtmlTextWriterStyle.PaddingLeft] = "2px";
                }
                else {
                    cell.Style[HtmlTextWriterStyle.PaddingRight] = "2px";
                }
                cell = new TableCell();
                tr.Cells.Add(cell);
                cell.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
                cell.Style[HtmlTextWriterStyle.FontSize] = "11px";
                cell.Controls.Add(new LiteralControl(
                    "<b>" + image.Height.ToString() + "</b>"));
                //end table
                container.Controls.Add(table);
                if(this.UseThumbnail) {
                    HtmlGenericControl frame = new HtmlGenericControl("iframe");
                    frame.Attributes.Add("frameborder", "0");
                    frame.Attributes.Add("scrolling", "no");
                    frame.Style[HtmlTextWriterStyle.Width] = "110px";
                    frame.Style[HtmlTextWriterStyle.Height] = "110px";
                    // The iframe points back at the current page path with two query values, the
                    // original parameter and this control's assembly-qualified type name, both
                    // URL-encoded so spaces or & in them don't break the query string.
                    frame.Attributes.Add("src", page.Request.Path
                        + "?__OAT_POPUPHOLDER_ONFLYPREVIEWIMAGE"
                        + "=" + HttpUtility.UrlEncode(parameter)
                        + "&__OAT_POPUPHOLDER_IMAGEBROWSERTYPE"
                        + "=" + HttpUtility.UrlEncode(this.GetType().AssemblyQualifiedName)
                        );
                    container.Controls.Add(frame);
                }
                else {
                    //create thumbnail
                    int width = 100;
                    int height = 100;
                    int iwidth = image.Width;
                    int iheight = image.Height;
                    if(iwidth > width) {
                        iheight = (int)(iheight * ((double)width / (double)iwidth));
                        iwidth = width;
                    }
                    if(iheight > height) {
                        iwidth = (int)(iwidth * ((double)height / (double)iheight));
                        iheight = height;
                    }
                    // Very thin images can round a side to zero, e.g. 1000x2 gives height
                    // (int)(2*0.1) = 0, so a zero side is raised to 5 pixels to keep the img
                    // visible.
                    if(iheight == 0) {
                        iheight = 5;
                    }
                    if(iwidth == 0) {
                        iwidth = 5;
                    }

                    HtmlImage mimage = new HtmlImage();
                    mimage.Alt = "";
                    mimage.Width = iwidth;
                    mimage.Height = iheight;
                    // The img source is the raw parameter, not the "%20"-decoded URL used to
                    // locate the file.
                    mimage.Src = parameter;
                    container.Controls.Add(mimage);
                }

                // Width and height have already been copied into the table and the thumbnail
                // sizes, so the decoded image can be released here.
                image.Dispose();

                // Client script that, only when the Sys.Browser agent is Opera, sets
                // _operaReloaded on the parent window once this document loads.
                container.Controls.Add(new LiteralControl("<script>if(Sys.Browser.agent == Sys.Browser.Opera) window.onload = function(){parent._operaReloaded = true;}</script>"));

                // The description is HTML-encoded before it is written, so markup in the sidecar
                // file shows as text.
                string d = GetImageDescription(url);
                if(d != null && d.Length > 0) {
                    container.Controls.Add(new LiteralControl("<br />" + HttpUtility.HtmlEncode(d)));
                }
            }

            return (container);
        }

        /// <summary>
        /// True when the physical path lies inside any non-blank entry of the gallery or managed
        /// folders. GetFullPath first collapses ".." segments, so "gallery\..\secret.jpg" is
        /// compared as "secret.jpg" in the parent folder.
        /// </summary>
        private bool IsWithinGalleryFolders(string physicalPath) {
            string full = Path.GetFullPath(physicalPath);
            foreach(string[] folders in new string[][] { this.GalleryFoldersArray, this.ManagedFoldersArray }) {
                // Null arrays and blank or whitespace-only entries are skipped instead of being
                // mapped.
                if(folders == null) continue;
                foreach(string folder in folders) {
                    if(string.IsNullOrEmpty(folder) || folder.Trim().Length == 0) continue;
                    string root = Path.GetFullPath(HttpContext.Current.Server.MapPath(folder.Trim()));
                    // A trailing separator is forced onto each root so
                    // "C:\site\ImageGallery2\a.png" does not count as inside
                    // "C:\site\ImageGallery"; the prefix test ignores case.
                    if(!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                        root += Path.DirectorySeparatorChar;
                    }
                    if(full.StartsWith(root, StringComparison.OrdinalIgnoreCase)) {
                        return true;
                    }
                }
            }
            return false;
        }
		
        /// <summary>
        /// Has the shape of Image.GetThumbnailImageAbort; returning false means never abort.
        /// </summary>
        private bool ThumbnailCallback() {
            return false;
        }

        /// <summary>
        /// Reads the file at the physical path filename and returns its pixel size as strings
        /// through the out values. Undecodable data returns false with both strings left empty,
        /// while a missing or unreadable file throws from OpenRead because that call is outside the
        /// try.
        /// </summary>
        public override bool GetWidthHeight(string filename, string url, out string width, out string height) {
            height = "";
            width = "";
			
            FileStream file = System.IO.File.OpenRead(filename);
            byte[] b = new byte[file.Length];
            System.Drawing.Image.GetThumbnailImageAbort callback = new System.Drawing.Image.GetThumbnailImageAbort(this.ThumbnailCallback);
            file.Read(b, 0, (int)file.Length);
            file.Close();
            MemoryStream imageStream = new MemoryStream(b);
            imageStream.Position = 0;
            bool valid = true;
            try {
                System.Drawing.Image image = System.Drawing.Image.FromStream(imageStream);
                width = image.Width.ToString();
                height = image.Height.ToString();
                image.Dispose();
            }
            catch {
                valid = false;
            }
            imageStream.Close();
			
            return valid;
        }
    }   

    /// <summary>
    /// Image button drawn from the "ed_minus" base image; the CSS class is set at construction and
    /// align="middle" is added just before the base pre-render.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class MinusButton : PopupImageButton {

        public MinusButton() : base() {
            this.CssClass = "oae_popup_imagebutton_tr";
        }

        protected override string BaseImageName {
            get {
                return "ed_minus";
            }
        }
		
        protected override void OnPreRender(EventArgs e){ 
            this.Attributes.Add("align", "middle");
            base.OnPreRender(e);
        }
    }
	
    /// <summary>
    /// Same as MinusButton but drawn from the "ed_plus" base image.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class PlusButton : PopupImageButton {

        public PlusButton() : base() {
            this.CssClass = "oae_popup_imagebutton_tr";
        }

        protected override string BaseImageName {
            get {
                return "ed_plus";
            }
        }
		
        protected override void OnPreRender(EventArgs e){ 
            this.Attributes.Add("align", "middle");
            base.OnPreRender(e);
        }
    }




    /// <summary>
    /// Caller control whose related popup is a PaddingDetails created once on first access; the
    /// property is sealed so subclasses can't swap in another popup.
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupPaddingSelector", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class PopupPaddingSelector : PopupCallerBGI {

        private Popup _relatedPopup = null;

        public PopupPaddingSelector(Popup ownerPopup)
            : base(ownerPopup) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public sealed override Popup RelatedPopup {
            get {
                if(this._relatedPopup == null) {
                    this._relatedPopup = new PaddingDetails();
                }
                return this._relatedPopup;
            }
        }

        protected override string DefaultText {
            get { return "Padding"; }
        }
    }

    /// <summary>
    /// Button showing one of two texts kept in TextCouple as "first/second", chosen by InitIndex;
    /// both values are exposed to the client script as textCouple and initIndex.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupToggleButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class PopupToggleButton : PopupBGIButton {
        private string _textCouple = "";
        [DefaultValue("")]
        [ClientPropertyName("textCouple")]
        [Category("Appearance")]
        [ExtenderControlProperty]
        public virtual string TextCouple {
            get {
                return _textCouple;
            }
            set {
                this._textCouple = value;
            }
        }

        private int _initIndex = 0;
        [ExtenderControlProperty]
        [ClientPropertyName("initIndex")]
        [DefaultValue(0)]
        [Category("Appearance")]
        public virtual int InitIndex {
            get {
                return this._initIndex;
            }
            set {
                // Any value of zero or less is stored as 0 and any positive value as 1, so 5
                // becomes 1 and -3 becomes 0.
                this._initIndex = value <= 0 ? 0 : 1;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override string Text {
            get {
                // With "px/%" and index 1 the text is "%"; when TextCouple has no slash, index 1
                // is out of range and the whole string is used, and an empty TextCouple yields "".
                // The setter writes base.Text, but this getter never reads it back.
                string[] couple = this.TextCouple.Split(new char[] { '/' });
                return couple[this._initIndex < couple.Length ? this._initIndex : 0];
            }
            set {
                base.Text = value;
            }
        }
    }

    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupUnitToggle", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class PopupUnitToggle : PopupToggleButton {

        /// <summary>
        /// Fixed 21px wide toggle between "px" and "%"; its setter forwards to the base while the
        /// getter always returns "px/%", so an assigned value never shows in Text.
        /// </summary>
        public PopupUnitToggle() : base() {
            this.Style[HtmlTextWriterStyle.Width] = "21px";
        }

        public sealed override string TextCouple {
            get { return "px/%"; }
            set { base.TextCouple = value; }
        }
    }

    #region FORM PROPERTIES

    /// <summary>
    /// Checkbox property popup whose input type is always "radio" and whose title text comes from
    /// GetField.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    public class RadioProperties : CheckBoxProperties {

        public RadioProperties()
            : base() { }

        protected override string InputTitle {
            get {
                return GetField("Radio", "Radio button");
            }
        }

        [DefaultValue("radio")]
        public sealed override string InputType {
            get { return "radio"; }
        }
    }

    /// <summary>
    /// Input property popup for a reset button, with input type always "reset" and a default value
    /// of "Reset".
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.ResetProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
    public class ResetProperties : InputProperties {

        public ResetProperties()
            : base() { }

        protected override string InputTitle {
            get {
                return GetField("Reset", "Reset button");
            }
        }

        [DefaultValue("reset")]
        public sealed override string InputType {
            get { return "reset"; }
        }

        protected override string DefaultValue {
            get { return "Reset"; }
        }
    }

    #endregion //FORM PROPERTIES



    #region SPECIALS

    /// <summary>
    /// Popup laying out a fixed grid of HTML character references; its size is always automatic
    /// because the AutoDimensions getter returns true whatever is set.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.SpecialCharacters", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class SpecialCharacters : Popup {

        /// <summary>
        /// Five rows of eight character references, shared by every instance because the field is
        /// static.
        /// </summary>
        static string[][] _characters = new string[][] {
            new string[] { "&#x20AC;", "&#xA2;", "&#xA3;", "&#xA5;", "&#xA4;", "&#xA9;", "&#xAE;", "&#x2122;" },
            new string[] { "&#xB1;", "&#x2260;", "&#x2248;", "&#x2264;", "&#x2265;", "&#xF7;", "&#xD7;", "&#x221E;" },
            new string[] { "&#xBD;", "&#xBC;", "&#xBE;", "&#xB2;", "&#xB3;", "&#x2030;", "&#xB6;", "&#xA7;" },
            new string[] { "&#x3B1;", "&#x3B2;", "&#x394;", "&#x3BC;", "&#x3A9;", "&#x2211;", "&#xD8;", "&#x2217;" },
            new string[] { "&#xB0;", "&#xAB;", "&#xBB;", "&#x2022;", "&#x2026;", "&#x2020;", "&#x2021;", "&#x192;" }
        };

        /// <summary>
        /// Virtual so a subclass can supply its own grid; rows may differ in length because
        /// FillContent loops over each row's own length.
        /// </summary>
        protected virtual string[][] Characters {
            get { return SpecialCharacters._characters; }
        }

        [DefaultValue(true)]
        public sealed override bool AutoDimensions {
            get { return true; }
            set { base.AutoDimensions = value; }
        }

        Table table;

        /// <summary>
        /// Makes one styled cell per entry in row order. Each cell shows the reference as literal
        /// markup and, on click, calls the client function insertCharacter with that same text in
        /// double quotes; the finished table then goes into Content.
        /// </summary>
        protected override void FillContent() {

            table = new Table();
            
            for(int i = 0; i < this.Characters.Length; i++) {
                TableRow tr = new TableRow();
                table.Rows.Add(tr);
                for(int j = 0; j < this.Characters[i].Length; j++) {
                    TableCell tc = new TableCell();
                    tc.Style[HtmlTextWriterStyle.Width] = "20px";
                    tc.Style[HtmlTextWriterStyle.Padding] = "2px";
                    tc.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                    tc.Style[HtmlTextWriterStyle.BorderColor] = "black";
                    tc.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
                    tc.Style[HtmlTextWriterStyle.BorderWidth] = "1px";
                    tc.Style[HtmlTextWriterStyle.BackgroundColor] = "white";
                    tc.Style[HtmlTextWriterStyle.Color] = "#330099";
                    tc.Style[HtmlTextWriterStyle.FontWeight] = "bold";
                    tc.VerticalAlign = VerticalAlign.Middle;
                    tc.HorizontalAlign = HorizontalAlign.Center;
                    tc.Attributes.Add("onclick", "insertCharacter(\"" + this.Characters[i][j] + "\")");
                    tr.Cells.Add(tc);
                    tc.Controls.Add(new LiteralControl(this.Characters[i][j]));
                }
            }
            table.Attributes.Add("cellspacing", "2");
            table.Attributes.Add("cellpadding", "0");
            table.Style["background-color"] = "transparent";
            this.Content.Add(table);
        }

        /// <summary>
        /// The table's parent gets 2px padding, but only outside design mode; table is assigned
        /// only in FillContent, so this step needs FillContent to have run before this point.
        /// </summary>
        protected override void CreateChildControls() {
            base.CreateChildControls();

            if(!this.IsDesign) {
                (this.table.Parent as HtmlGenericControl).Style[HtmlTextWriterStyle.Padding] = "2px";
            }
        }

    }

    #endregion //SPECIALS
}
