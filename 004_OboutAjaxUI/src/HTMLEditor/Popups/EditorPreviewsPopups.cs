/*
 * Server-side controls for the HTML editor's popups: a Preview holder that creates an IPreview
 * object from a type name, a form-properties dialog, a hidden-input dialog, a document gallery
 * browser, a document-import popup and a plain-text reader. FormProperties builds its input table
 * in OkCancelFillContent and later registers the same lazily created inputs, plus the unit toggles
 * made there, in DescribeComponent, so content must be filled before the component is described.
 * UrlBrowser and ImportDocumentPopup map a client-supplied virtual path to disk and act on it only
 * when it lies under a gallery or managed folder. ImportDocumentPopup chooses an IDocumentReader
 * by file extension from a semicolon list of descriptors, creates it by reflection, and wraps its
 * HTML in a small page for the client.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.ComponentModel.Design;
using System.Drawing;
using System.Web.UI.Design;
using System.ComponentModel;
using System.Web.UI.HtmlControls;
using System.Web;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Pairs an extension list with a preview object built from TypeName; Type stays null until
    /// TypeName is assigned.
    /// </summary>
    public class Preview
    {
        private string _TypeName = "";

        public string TypeName
        {
            get { return _TypeName; }
            set
            {
                _TypeName = value;
                // Lookup ignores case and returns null instead of throwing, so the check below
                // reports a missing class; a name without an assembly qualifier is searched only
                // in the calling assembly and the core library.
                Type type = System.Type.GetType(_TypeName, false, true);
                if (type == null) throw new Exception("Not found class: '" + _TypeName + "'");
                // Only a public parameterless constructor qualifies, and a new instance is created
                // on every assignment of TypeName.
                ConstructorInfo constructor = type.GetConstructor(System.Type.EmptyTypes);
                if (constructor == null) throw new Exception("Not found constructor for the class: '" + _TypeName + "'");
                // The 'as' cast yields null for a class that does not implement IPreview, which
                // the next line turns into an exception.
                _Type = constructor.Invoke(null) as IPreview;
                if (_Type == null) throw new Exception("The class '" + _TypeName + "' doesn't implement IPreview interface");
            }
        }

        private string _Extensions = "";

        public string Extensions
        {
            get { return _Extensions; }
            set { _Extensions = value; }
        }
        private IPreview _Type;

        public IPreview Type
        {
            get { return _Type; }
        }
    }
    /// <summary>
    /// Dialog for a form element's width, height, method, ID, name and action; the client script
    /// named in the attribute receives these inputs under the keys registered in DescribeComponent.
    /// </summary>
    [ParseChildren(true)]
    [ToolboxItem(false)]
    [ClientScriptResource
        ("Obout.Ajax.UI.HTMLEditor.Popups.FormProperties", "Obout.Ajax.UI.HTMLEditor.Popups.FormProperties.js")]
    public class FormProperties : OkCancelPopup
    {
        /// <summary>
        /// Created only while OkCancelFillContent builds the width and height rows, so they are
        /// null before that and DescribeComponent skips them then.
        /// </summary>
        private PopupUnitToggle WidthUnitToggle;
        private PopupUnitToggle HeightUnitToggle;

        #region <<Content defining properties>>
        /// <summary>
        /// Created on first access, so OkCancelFillContent, OnPreRender and DescribeComponent all
        /// work with the same instance; MaxLength 4 allows values up to four characters, such as
        /// 1000.
        /// </summary>
        private TextBox _FormWidth;
        protected virtual TextBox FormWidth
        {
            get
            {
                if (_FormWidth == null)
                {
                    _FormWidth = new TextBox();
                    _FormWidth.Style["width"] = "30px";
                    _FormWidth.MaxLength = 4;
                }
                return _FormWidth;
            }
        }
        private TextBox _FormHeight;
        protected virtual TextBox FormHeight
        {
            get
            {
                if (_FormHeight == null)
                {
                    _FormHeight = new TextBox();
                    _FormHeight.Style["width"] = "30px";
                    _FormHeight.MaxLength = 4;
                }
                return _FormHeight;
            }
        }

        /// <summary>
        /// ID, name and action boxes share the wider 100px layout and a 255-character limit.
        /// </summary>
        private TextBox _FormID;
        protected virtual TextBox FormID
        {
            get
            {
                if (_FormID == null)
                {
                    _FormID = new TextBox();
                    _FormID.Style["width"] = "100px";
                    _FormID.MaxLength = 255;
                }
                return _FormID;
            }
        }

        private TextBox _FormName;
        protected virtual TextBox FormName
        {
            get
            {
                if (_FormName == null)
                {
                    _FormName = new TextBox();
                    _FormName.Style["width"] = "100px";
                    _FormName.MaxLength = 255;
                }
                return _FormName;
            }
        }

        private TextBox _FormAction;
        protected virtual TextBox FormAction
        {
            get
            {
                if (_FormAction == null)
                {
                    _FormAction = new TextBox();
                    _FormAction.Style["width"] = "100px";
                    _FormAction.MaxLength = 255;
                }
                return _FormAction;
            }
        }

        private HtmlSelect _FormMethod;
        /// <summary>
        /// The first item has an empty value and stands for no method; get and post are the values
        /// sent to the client, while the shown texts come from GetField with the given fallbacks.
        /// </summary>
        protected virtual HtmlSelect FormMethod
        {
            get
            {
                if (_FormMethod == null)
                {
                    _FormMethod = new HtmlSelect();
                    _FormMethod.Style["width"] = "80px";
                    _FormMethod.Items.Add(new ListItem(GetField("FormMethod", "NotSet", "Not set"), ""));
                    _FormMethod.Items.Add(new ListItem(GetField("FormMethod", "Get", "get"), "get"));
                    _FormMethod.Items.Add(new ListItem(GetField("FormMethod", "Post", "post"), "post"));
                }
                return _FormMethod;
            }
        }


        /// <summary>
        /// Fixed text exposed to the client as defaultInnerHtml; with no setter, markup cannot
        /// change it.
        /// </summary>
        [Category("Appearance")]
        [ExtenderControlProperty]
        [ClientPropertyName("defaultInnerHtml")]
        public virtual string DefaultInnerHtml
        {
            get { return "Form"; }
        }
        //hide this property in the C# design view's code behind
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeDefaultInnerHtml()
        {
            return IsRenderingScript;
        }
        #endregion


        protected override bool AttachedToButton
        {
            get
            {
                return false;
            }
        }
        protected override string DefaultTitle
        {
            get
            {
                return "Form properties";
            }
        }
        /// <summary>
        /// Builds one outer row with two top-aligned cells: the left holds width, height and
        /// method, the right holds ID, name and action, each as a label cell plus an input cell.
        /// The getters are lazy and never return null here, so every row appears unless a subclass
        /// overrides a getter to return null.
        /// </summary>
        protected override void OkCancelFillContent()
        {
            Table t = new Table();
            t.Attributes.Add("cellspacing", "0");
            t.Attributes.Add("cellpadding", "2");

            HtmlGenericControl span;

            TableRow tr = new TableRow();
            t.Rows.Add(tr);
            TableCell td = new TableCell();
            tr.Cells.Add(td);
            td.HorizontalAlign = HorizontalAlign.Left;
            td.VerticalAlign = VerticalAlign.Top;

            Table sub = new Table();
            sub.Attributes.Add("cellspacing", "0");
            sub.Attributes.Add("cellpadding", "2");
            td.Controls.Add(sub);

            TableRow subtr;
            TableCell subtd;
            Table userControl;
            TableRow usertr;
            TableCell usertd;
            // The width box and its unit toggle share a borderless inner table, and nowrap keeps
            // the toggle on the same line as the box.
            if (FormWidth != null)
            {
                subtr = new TableRow();
                sub.Rows.Add(subtr);

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                span = new HtmlGenericControl("span");
                subtd.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Width", "Width")));
                subtd.Controls.Add(new LiteralControl(": "));
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;

                subtd = new TableCell();
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;
                subtd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                subtr.Cells.Add(subtd);
                userControl = new Table();
                userControl.Attributes.Add("cellspacing", "0");
                userControl.Attributes.Add("cellpadding", "0");
                subtd.Controls.Add(userControl);

                usertr = new TableRow();
                userControl.Rows.Add(usertr);

                usertd = new TableCell();
                usertd.HorizontalAlign = HorizontalAlign.Left;
                usertd.VerticalAlign = VerticalAlign.Middle;
                usertd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                usertr.Cells.Add(usertd);
                FormWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                usertd.Controls.Add(FormWidth);

                usertd = new TableCell();
                usertd.HorizontalAlign = HorizontalAlign.Left;
                usertd.VerticalAlign = VerticalAlign.Middle;
                usertd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                usertr.Cells.Add(usertd);
                // The toggle is created here, not lazily, so it exists only after this method ran;
                // its Name matches the handler key used in DescribeComponent.
                WidthUnitToggle = new PopupUnitToggle();
                WidthUnitToggle.Name = "widthUnitToggle";
                usertd.Controls.Add(WidthUnitToggle);
            }
            // Same layout as the width row, with its own toggle named heightUnitToggle.
            if (FormHeight != null)
            {
                subtr = new TableRow();
                sub.Rows.Add(subtr);

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                span = new HtmlGenericControl("span");
                subtd.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Height", "Height")));
                subtd.Controls.Add(new LiteralControl(": "));
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;

                subtd = new TableCell();
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;
                subtd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                subtr.Cells.Add(subtd);
                userControl = new Table();
                userControl.Attributes.Add("cellspacing", "0");
                userControl.Attributes.Add("cellpadding", "0");
                subtd.Controls.Add(userControl);

                usertr = new TableRow();
                userControl.Rows.Add(usertr);

                usertd = new TableCell();
                usertd.HorizontalAlign = HorizontalAlign.Left;
                usertd.VerticalAlign = VerticalAlign.Middle;
                usertd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                usertr.Cells.Add(usertd);
                FormHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                usertd.Controls.Add(FormHeight);

                usertd = new TableCell();
                usertd.HorizontalAlign = HorizontalAlign.Left;
                usertd.VerticalAlign = VerticalAlign.Middle;
                usertd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                usertr.Cells.Add(usertd);
                HeightUnitToggle = new PopupUnitToggle();
                HeightUnitToggle.Name = "heightUnitToggle";
                usertd.Controls.Add(HeightUnitToggle);
            }
            // The method select sits directly in the cell, with no inner table, because it has no
            // unit toggle.
            if (FormMethod != null)
            {
                subtr = new TableRow();
                sub.Rows.Add(subtr);
                subtd = new TableCell();
                subtr.Cells.Add(subtd);

                span = new HtmlGenericControl("span");
                subtd.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("FormMethod", "Method")));
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;

                subtd.Controls.Add(new LiteralControl(": "));

                subtd = new TableCell();
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;
                subtd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                subtr.Cells.Add(subtd);
                FormMethod.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                subtd.Controls.Add(FormMethod);
            }
            // Second cell of the same outer row, forming the right-hand column.
            td = new TableCell();
            tr.Cells.Add(td);
            td.HorizontalAlign = HorizontalAlign.Left;
            td.VerticalAlign = VerticalAlign.Top;

            sub = new Table();
            sub.Attributes.Add("cellspacing", "0");
            sub.Attributes.Add("cellpadding", "2");
            td.Controls.Add(sub);

            if (FormID != null)
            {
                subtr = new TableRow();
                sub.Rows.Add(subtr);

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                span = new HtmlGenericControl("span");
                subtd.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("ID", "ID")));
                subtd.Controls.Add(new LiteralControl(": "));
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;
                subtd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                FormID.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                subtd.Controls.Add(FormID);
            }

            if (FormName != null)
            {
                subtr = new TableRow();
                sub.Rows.Add(subtr);

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                span = new HtmlGenericControl("span");
                subtd.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Name", "Name")));
                subtd.Controls.Add(new LiteralControl(": "));
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;
                subtd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                FormName.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                subtd.Controls.Add(FormName);
            }

            if (FormAction != null)
            {
                subtr = new TableRow();
                sub.Rows.Add(subtr);

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                span = new HtmlGenericControl("span");
                subtd.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Action", "Action")));
                subtd.Controls.Add(new LiteralControl(": "));
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;

                subtd = new TableCell();
                subtr.Cells.Add(subtd);
                subtd.HorizontalAlign = HorizontalAlign.Left;
                subtd.VerticalAlign = VerticalAlign.Middle;
                subtd.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                FormAction.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                subtd.Controls.Add(FormAction);
            }
            // Only the outer table is added to Content; every other control hangs below it.
            Content.Add(t);
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (FormWidth != null) String.Format("{0}", FormWidth.ClientID);
            if (FormHeight != null) String.Format("{0}", FormHeight.ClientID);

            if (FormID != null) String.Format("{0}", FormID.ClientID);
            if (FormName != null) String.Format("{0}", FormName.ClientID);
            if (FormAction != null) String.Format("{0}", FormAction.ClientID);
            if (FormMethod != null) String.Format("{0}", FormMethod.ClientID);

            base.OnPreRender(e);
        }
        /// <summary>
        /// Registers each input under the key the client script reads, skipping any whose client id
        /// is empty; the two toggles go into RegisteredHandlers, not RegisteredFields. The base
        /// call comes last so both lists are filled before it runs.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            if (FormWidth != null && FormWidth.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("width", FormWidth));
            if (FormHeight != null && FormHeight.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("height", FormHeight));
            if (FormID != null && FormID.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("ID", FormID));
            if (FormName != null && FormName.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("name", FormName));
            if (FormAction != null && FormAction.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("action", FormAction));
            if (FormMethod != null && FormMethod.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("method", FormMethod));

            // Null when OkCancelFillContent has not run or left out the width row.
            if (WidthUnitToggle != null)
            {
                RegisteredHandlers.Add(new RegisteredField("widthUnitToggle", WidthUnitToggle));
            }
            if (HeightUnitToggle != null)
            {
                RegisteredHandlers.Add(new RegisteredField("heightUnitToggle", HeightUnitToggle));
            }
            base.DescribeComponent(descriptor);
        }

    }

    /// <summary>
    /// Reuses the input-properties dialog and its client script for a hidden input; the title comes
    /// from GetField with the fallback text.
    /// </summary>
    [ParseChildren(true)]
    [ToolboxItem(false)]
    [ClientScriptResource
        ("Obout.Ajax.UI.HTMLEditor.Popups.HiddenProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
    public class HiddenProperties : InputProperties
    {
        protected override string InputTitle
        {
            get
            {
                return GetField("Hidden", "Hidden field");
            }
        }
        /// <summary>
        /// Sealed and fixed to hidden, so neither a subclass nor markup can change the input type;
        /// the DefaultValue matches so designers treat it as unchanged.
        /// </summary>
        [DefaultValue("hidden")]
        public override sealed string InputType
        {
            get { return "hidden"; }
        }
    }
    /// <summary>
    /// Gallery browser for documents: default extensions doc, pdf and docx, uploads through
    /// UploadDocumentPopup, and previews that show a description instead of dimensions.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource
        ("Obout.Ajax.UI.HTMLEditor.Popups.UrlBrowser", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    public class UrlBrowser : GalleryManager
    {
        private UploadButton _UploadButton = null;

        protected override UploadButton UploadButton
        {
            get
            {
                if (_UploadButton == null)
                {
                    // Built once on first access, tying this browser to a new UploadDocumentPopup,
                    // with a GetField tooltip that falls back to the given text.
                    _UploadButton = new UploadButton(this, new UploadDocumentPopup());
                    _UploadButton.ToolTip = GetField("UploadButton", "Tooltip", "Upload a document");
                }
                return _UploadButton;
            }
        }
        protected override string DefaultTitle
        {
            get
            {
                return "Browse Documents Gallery";
            }
        }

        /// <summary>
        /// Array values behind the overridden properties; the string properties below carry
        /// matching DefaultValue attributes, such as doc;pdf;docx for this list.
        /// </summary>
        private string[] _AvailableExtensions = new string[] { "doc", "pdf", "docx" };

        protected override string[] AvailableExtensionsArray
        {
            get { return _AvailableExtensions; }
            set { _AvailableExtensions = value; }
        }

        private string[] _ManagedFolders = new string[] { "~/App_Obout/HTMLEditor/DocumentsGallery/users_documents" };

        protected override string[] ManagedFoldersArray
        {
            get { return _ManagedFolders; }
            set { _ManagedFolders = value; }
        }

        private string[] _GalleryFolders = new string[] { "~/App_Obout/HTMLEditor/DocumentsGallery" };

        protected override string[] GalleryFoldersArray
        {
            get { return _GalleryFolders; }
            set { _GalleryFolders = value; }
        }

        private string[] _GalleryNames = new string[] { "Documents Gallery" };

        protected override string[] GalleryNamesArray
        {
            get { return _GalleryNames; }
            set { _GalleryNames = value; }
        }
        /// <summary>
        /// These overrides only add DefaultValue attributes so designers omit default values from
        /// markup; reading and storing stay with the base implementation.
        /// </summary>
        [DefaultValue("~/App_Obout/HTMLEditor/DocumentsGallery/users_documents")]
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
        [DefaultValue("doc;pdf;docx")]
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
        [DefaultValue("~/App_Obout/HTMLEditor/DocumentsGallery")]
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
        [DefaultValue("Documents Gallery")]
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
        /// When a predefined links file is set, its reader comes first and is followed only by the
        /// first reader of the base list; otherwise the base list is returned unchanged.
        /// </summary>
        protected override XmlTextReader[] XmlTextReaderObject
        {
            get
            {
                if (!String.IsNullOrEmpty(PredefinedLinksFile))
                {
                    // The virtual path is resolved with LocalResolveUrl and then mapped to a disk
                    // path; XmlResolver is set to null so external references in the file are not
                    // fetched.
                    XmlTextReader reader0 = new XmlTextReader(HttpContext.Current.Server.MapPath(LocalResolveUrl(PredefinedLinksFile)));
                    reader0.XmlResolver = null;
                    return new XmlTextReader[] { reader0, base.XmlTextReaderObject[0] };
                }
                else
                    return base.XmlTextReaderObject;
            }
        }

        [Category("Appearance")]
        [DefaultValue("~/App_Obout/HTMLEditor/XML/PredefinedLinks.xml")]
        [Description("XML file with predefined links")]
        public virtual string PredefinedLinksFile
        {
            // An unset ViewState entry falls back to the default file, while an explicitly stored
            // empty string turns off the extra reader in XmlTextReaderObject.
            get { return (string)ViewState["PredefinedLinksFile"] ?? "~/App_Obout/HTMLEditor/XML/PredefinedLinks.xml"; }
            set { ViewState["PredefinedLinksFile"] = value; }
        }

        /// <summary>
        /// Returns a small styled div that holds at most the first line of the file's description
        /// file; any failure, including a path that cannot be mapped, yields the empty div because
        /// the catch takes every exception.
        /// </summary>
        public override Control OnFlyPreview(Page page, String parameter)
        {
            HtmlGenericControl d = new HtmlGenericControl("div");
            d.Style[HtmlTextWriterStyle.FontFamily] = "verdana";
            d.Style[HtmlTextWriterStyle.FontSize] = "11px";
            d.Style[HtmlTextWriterStyle.Padding] = "3px";

            try
            {
                // Only %20 is decoded; other escapes stay as written. Example: /Docs/My%20File.pdf
                // maps to the disk file for /Docs/My File.pdf.
                String path = HttpContext.Current.Server.MapPath(parameter.Replace("%20", " "));
                // Nothing is read unless the mapped path lies inside a gallery or managed folder
                // and the file exists.
                if (IsInsideGalleryFolders(path) && File.Exists(path))
                {
                    initRm(page);

                    String description = "";
                    // The description sits beside the file: for report.pdf with extension txt it
                    // is report.pdf.txt, and only its first line is shown.
                    if (DescriptionExtension.Length > 0 && File.Exists(path + "." + DescriptionExtension))
                    {
                        StreamReader reader2 = new StreamReader(path + "." + DescriptionExtension);
                        description = reader2.ReadLine();
                        reader2.Close();
                    }
                    if (description.Length > 0)
                        d.Controls.Add(new LiteralControl(description));
                }
            }
            catch
            {

            }
            return d;
        }
        /// <summary>
        /// Documents carry no dimensions, so both outputs are empty and the method returns false.
        /// </summary>
        public override bool GetWidthHeight(string filename, string url, out string width, out string height)
        {
            width = "";
            height = "";

            return false;
        }

        /// <summary>
        /// Normalizes the candidate with GetFullPath so segments like .. are resolved before
        /// comparing, then tests it against each gallery and managed folder root. Each root gets
        /// exactly one trailing separator, so C:\g\docs matches C:\g\docs\a.pdf but not
        /// C:\g\docs2\a.pdf. Case is ignored, a root that fails to resolve is skipped, and no match
        /// gives false.
        /// </summary>
        private bool IsInsideGalleryFolders(String path)
        {
            String fullPath = Path.GetFullPath(path);
            String[][] folderSets = new String[][] { GalleryFoldersArray, ManagedFoldersArray };
            foreach (String[] folders in folderSets)
            {
                if (folders == null) continue;
                foreach (String folder in folders)
                {
                    if (String.IsNullOrEmpty(folder)) continue;
                    try
                    {
                        String root = Path.GetFullPath(HttpContext.Current.Server.MapPath(LocalResolveUrl(folder.Trim())))
                            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase)) return true;
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Browser variant that returns a chosen document's content as HTML instead of a link; its
    /// extensions come from DocumentReaders, predefined links are off, and URLs are always
    /// relative.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    public class ImportDocumentPopup : UrlBrowser
    {
        /// <summary>
        /// The getter ignores what the setter stores, so RelativeUrl always reads true.
        /// </summary>
        public override sealed bool RelativeUrl
        {
            get
            {
                return true;
            }
            set
            {
                base.RelativeUrl = value;
            }
        }
        /// <summary>
        /// Every part of a descriptor except the last is an extension, lower-cased:
        /// txt:TxtReader;html:htm:HtmlReader gives txt, html and htm. Descriptors without a colon
        /// contribute nothing.
        /// </summary>
        protected override string[] AvailableExtensionsArray
        {
            get
            {
                String[] readers = DocumentReaders.Split(';');
                String extensions = "";
                for (int i = 0; i < readers.Length; i++)
                {
                    if (readers[i].Length > 0)
                    {
                        String[] _parts = readers[i].Split(':');
                        if (_parts.Length >= 2)
                        {
                            for (int j = 0; j < _parts.Length - 1; j++)
                            {
                                if (_parts[j].Length > 0)
                                {
                                    if (extensions.Length > 0) extensions += ";";
                                    extensions += _parts[j].ToLower();
                                }
                            }
                        }
                    }
                }
                return extensions.Split(';');
            }
        }
        public override string AvailableExtensions
        {
            get
            {
                return base.AvailableExtensions;
            }
        }

        /// <summary>
        /// Each descriptor is ext[:ext...]:TypeName. A value starting with + is appended to the
        /// current list instead of replacing it: with txt:A stored, assigning +pdf:B stores
        /// txt:A;pdf:B, and no extra semicolon is added when the list already ends with one.
        /// </summary>
        [Description("Semicolon separated reader descriptors")]
        [NotifyParentProperty(true)]
        [DefaultValue("txt:Obout.Ajax.UI.HTMLEditor.Popups.TxtReader;html:Obout.Ajax.UI.HTMLEditor.Popups.HtmlReader")]
        [Category("Behavior")]
        public virtual String DocumentReaders
        {
            get { return (string)ViewState["DocumentReaders"] ?? "txt:Obout.Ajax.UI.HTMLEditor.Popups.TxtReader;html:Obout.Ajax.UI.HTMLEditor.Popups.HtmlReader"; }
            set
            {
                String _Reader = value;
                if (_Reader.Length > 0 && _Reader[0] == '+')
                {
                    _Reader = _Reader.Substring(1);
                    if (DocumentReaders.Length > 0 && DocumentReaders[DocumentReaders.Length - 1] != ';')
                        _Reader = ";" + _Reader;
                    _Reader = DocumentReaders + _Reader;
                }
                ViewState["DocumentReaders"] = _Reader;
            }
        }

        [Description("XML file with predefined links")]
        [DefaultValue("")]
        [Category("Appearance")]
        public override String PredefinedLinksFile
        {
            // Always empty, so XmlTextReaderObject here never adds the predefined links reader.
            get { return ""; }
        }

        /// <summary>
        /// Finds a reader whose descriptor lists the file's extension and asks it for HTML; the
        /// result is wrapped in a full XHTML page whose ImportDocumentPopupAnswer div carries the
        /// content, and any message is shown through a deferred alert script.
        /// </summary>
        protected override String GetContent(String relativeUrl)
        {
            String ans_content = "";
            String ans = "";
            String alertMessage = "";

            IDocumentReader reader = null;
            String[] readers = DocumentReaders.Split(';');
            // GetExtension keeps the leading dot, which is why a dot is put before each descriptor
            // extension below.
            String extension = Path.GetExtension(relativeUrl).ToLower();
            String path = HttpContext.Current.Server.MapPath(relativeUrl);
            // Without an existing file under a gallery or managed folder no reader is looked up,
            // and the message names the mapped path.
            if (!IsInsideGalleryFolders(path) || !File.Exists(path))
            {
                alertMessage = "ImportDocument: not found file '" + path + "'";
            }
            else
            {
                for (int i = 0; i < readers.Length; i++)
                {
                    if (readers[i].Length > 0)
                    {
                        String[] sreader = readers[i].Split(':');
                        if (sreader.Length >= 2)
                        {
                            String rType = sreader[sreader.Length - 1];
                            for (int j = 0; j < sreader.Length - 1; j++)
                            {
                                String ext = "." + sreader[j].ToLower();
                                if (ext == extension)
                                {

                                    // A name without an assembly qualifier is retried in App_Code,
                                    // the assembly ASP.NET compiles from that site folder, so a
                                    // reader class placed there needs no qualifier.
                                    Type type = System.Type.GetType(rType, false, true);
                                    if (type == null && rType.IndexOf(",") < 0)
                                    {
                                        rType = rType + ", App_Code";
                                        type = System.Type.GetType(rType, false, true);
                                    }
                                    if (type == null)
                                    {
                                        alertMessage = "ImportDocument: not found '" + sreader[1] + "' class.";
                                    }
                                    else
                                    {
                                        ConstructorInfo typeConstructor = type.GetConstructor(Type.EmptyTypes);
                                        if (typeConstructor == null)
                                        {
                                            alertMessage = "ImportDocument: not found constructor for class '" + sreader[1] + "'";
                                        }
                                        else
                                        {
                                            reader = typeConstructor.Invoke(null) as IDocumentReader;
                                            if (reader == null)
                                            {
                                                alertMessage = "ImportDocument: not found '" + sreader[1] + "' DocumentReader class.";
                                            }
                                        }
                                    }
                                    // Leaves only the extension loop; later descriptors are still
                                    // scanned, and one listing the same extension replaces the
                                    // reader or message set here.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (reader != null)
            {
                // The reader's own message replaces any earlier one through the out parameter.
                ans_content = reader.GetHtml(path, out alertMessage);
            }
            else if (alertMessage.Length == 0)
            {
                // Reached when no descriptor listed the extension and no earlier step set a
                // message.
                alertMessage = "ImportDocument: not found reader for '" + extension + "' file";
            }
            ans = "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title></title><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head>";
            if (alertMessage.Length > 0)
            {
                // Backslashes are escaped before quotes so the backslashes added for quotes are
                // not doubled: a"b\c becomes a\"b\\c inside the JavaScript string.
                alertMessage = alertMessage.Replace("\\", "\\\\").Replace("\"", "\\\"");
                // The zero-delay timeout runs the alert after the current script finishes instead
                // of while the page is still being parsed.
                ans += "<script>setTimeout(function(){alert(\"" + alertMessage + "\");},0)</script>";
            }
            ans += "<body><div id='ImportDocumentPopupAnswer'>" + ans_content + "</div></body></html>";
            return ans;
        }

        /// <summary>
        /// Same containment test as in UrlBrowser, whose copy is private; it uses this class's
        /// gallery and managed folder arrays.
        /// </summary>
        private bool IsInsideGalleryFolders(String path)
        {
            String fullPath = Path.GetFullPath(path);
            String[][] folderSets = new String[][] { GalleryFoldersArray, ManagedFoldersArray };
            foreach (String[] folders in folderSets)
            {
                if (folders == null) continue;
                foreach (String folder in folders)
                {
                    if (String.IsNullOrEmpty(folder)) continue;
                    try
                    {
                        String root = Path.GetFullPath(HttpContext.Current.Server.MapPath(LocalResolveUrl(folder.Trim())))
                            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase)) return true;
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Turns a text file into HTML by encoding it and replacing line breaks; the message is always
    /// empty, so read failures come out as exceptions from File.ReadAllText.
    /// </summary>
    public class TxtReader : IDocumentReader
    {
        public String GetHtml(String path, out String alertMessage)
        {
            alertMessage = "";
            // Encoding.Default is the system's default code page on .NET Framework; encoding runs
            // before the br tags are inserted, so the tags themselves stay unescaped.
            String ans = HttpUtility.HtmlEncode(File.ReadAllText(path, Encoding.Default));
            // Each run of CR and LF becomes a single break, so a\r\n\r\nb yields a<br />b and
            // blank lines collapse.
            Regex re = new Regex("([\\n\\r]+)", RegexOptions.Compiled);
            ans = re.Replace(ans, "<br />");
            return ans;
        }
    }
}
