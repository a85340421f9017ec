/*
 * A toolbar panel that reads a style sheet from the server and shows one style button per class
 * found in it, grouped by HTML tag, with a "None" button opening each group. Assigning SourceFile
 * drives everything: the setter maps the path, getClearedText strips the sheet's comments and
 * collects each rule's declarations, and getCSS pulls out the tag, class name and title of every
 * class selector. The setter then turns the four parallel lists into StyleItem buttons. OnInit
 * re-assigns SourceFile so the parse runs on each request, CreateChildControls copies the buttons
 * into the base toolbar and lays out a header and a container div, and DescribeComponent passes
 * both divs to the client script.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.QF
{
    /// <summary>
    /// Class which instantiates the QuickFormat control
    /// </summary>
    [
        ClientScriptResource("Obout.Ajax.UI.HTMLEditor.QF.QuickFormatting", "Obout.Ajax.UI.HTMLEditor.QF.QuickFormatting.js"),
        ClientCssResource("Obout.Ajax.UI.HTMLEditor.QF.QuickFormatting.css"),
        RequiredScript(typeof(StyleItem)),
        RequiredScript(typeof(Obout.Ajax.UI.HTMLEditor.ToolbarButton.BoxButton))
    ]
    public class QuickFormatting : Toolbar
    {    
        /// <summary>
        /// Gets or sets height of the QuickFormatting control.
        /// </summary>
        [
            Category("Appearance"),
            Browsable(true),
            DefaultValue(typeof(Unit), "")
        ]
        public override Unit Height
        {
            get
            {
                // Overridden only to attach designer attributes; the value stored and returned is
                // the base control's.
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets width of the QuickFormatting control.
        /// </summary>
        [
            Category("Appearance"),
            Browsable(true),
            DefaultValue(typeof(Unit), "")
        ]
        public override Unit Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
        /// <summary>
        /// Gets or sets whether to show disabled styles.
        /// </summary>
        [
            Category("Appearabce"),
            ExtenderControlProperty,
            ClientPropertyName("showDisabledStyles"),
            DefaultValue(true),
            NotifyParentProperty(true),
            Description("Whether to show disabled styles")
        ]
        public virtual bool ShowDisabledStyles
        {
            get
            {
                // An unset view state entry reads as true, matching DefaultValue(true); the value
                // reaches the client component as showDisabledStyles.
                return this.ViewState["ShowDisabledStyles"] == null ? true : (bool)this.ViewState["ShowDisabledStyles"];
            }
            set
            {
                this.ViewState["ShowDisabledStyles"] = value;
            }
        }

        #region preloading
        /// <summary>
        /// Cascade styles class decription
        /// </summary>
        private class classDescr
        {
            /// <summary>
            /// true is HTML tag was added in collection of all styles.
            /// </summary>
            public bool was = false;
            /// <summary>
            /// HTML tag for cascade class
            /// </summary>
            public string tagName = "";

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="_tagName">HTML tag</param>
            public classDescr(string _tagName)
            {
                tagName = _tagName;
            }
        }
        #endregion

        /// <summary>
        /// Container for cascade styles tags
        /// </summary>
        private ArrayList _Tags = new ArrayList();

        /// <summary>
        /// Container for cascade styles class
        /// </summary>
        private ArrayList _Classes = new ArrayList();

        /// <summary>
        /// Container for cascade styles comment
        /// </summary>
        private ArrayList _Comments = new ArrayList();

        /// <summary>
        /// Container for cascade styles
        /// </summary>
        private ArrayList _Styles = new ArrayList();

        /// <summary>
        /// Returns cascade style class description, whith HTML tagName = given tagName
        /// </summary>
        /// <param name="collection">classDescrs container</param>
        /// <param name="tagName">HTML tag</param>
        /// <returns>Founded cascade styles class description or null</returns>
        private classDescr findDescr(Collection<classDescr> collection, string tagName)
        {
            // Linear, case-sensitive search on the tag name; callers lowercase tags first, so "P"
            // and "p" share one entry. Returning null is what lets the first pass in the
            // SourceFile setter register each tag only once.
            foreach (classDescr item in collection)
            {
                if (item.tagName == tagName)
                {
                    return item;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Set at the end of CreateChildControls; once it is true, assigning SourceFile rebuilds
        /// the child controls so the shown buttons follow the new sheet.
        /// </summary>
        private bool _childControlsCreated = false;
        /// <summary>
        /// Relative URL of CSS file with styles for items.
        /// </summary>
        [
            Category("Appearance"),
            DefaultValue("~/App_Obout/HTMLEditor/CSS/quickformat.css"),
            Description("Relative URL of CSS file with styles for items")
        ]
        public string SourceFile
        {
            get
            {
                // An unset view state entry falls back to the default sheet path, matching the
                // DefaultValue attribute.
                return this.ViewState["SourceFile"] == null ? 
                                        "~/App_Obout/HTMLEditor/CSS/quickformat.css" : 
                                        (string)this.ViewState["SourceFile"];
            }
            set
            {
                // Records that the path was assigned on this instance; OnInit reads this flag.
                _sourceFileSet = true;
                this.ViewState["SourceFile"] = value;

                // The four lists are filled in parallel and read by the same index below, so they
                // must all be cleared together before getClasses refills them. _Styles is filled
                // by getClearedText and the other three by getCSS.
                _Classes.Clear();
                _Comments.Clear();
                _Tags.Clear();
                _Styles.Clear();
                getClasses();

                // Cleared before the rebuild; without this, repeated assignments, including the
                // one OnInit makes, would append duplicate buttons.
                PredefinedButtons.Clear();
                //add buttons from css file
                Collection<classDescr> Descrs = new Collection<classDescr>();
                // First pass: register one classDescr per distinct lowercased tag, with an empty
                // tag standing for span.
                for (int i = 0; i < _Classes.Count; i++)
                {//init "is stile exists" collection
                    string tag = ((string)_Tags[i]).ToLower();
                    if (tag == "")
                        tag = "span";
                    if (findDescr(Descrs, tag) == null)
                        Descrs.Add(new classDescr(tag));
                }

                // Second pass: emit buttons in sheet order. Example: classes a, b and c with tags
                // "", "p" and "" give None, a, None(p), b, c. The empty tag and span share one
                // descriptor, so c gets no second None button.
                for (int i = 0; i < _Classes.Count; i++)
                {
                    string tag = ((string)_Tags[i]).ToLower();

                    // The empty tag is mapped to span only for the lookup; the buttons keep the
                    // tag as read, which may be empty.
                    classDescr descr = findDescr(Descrs, tag == "" ? "span" : tag);
                    // The was flag puts exactly one None button, with an empty class name and a
                    // localized title falling back to "none", before the first class of each tag.
                    if (!descr.was)
                    {
                        descr.was = true;
                        PredefinedButtons.Add(new StyleItem()
                        {
                            ElementTagName = tag,
                            ClassName = "",
                            TitleName = GetFromResource("None", "none")
                        });
                    }
                    string clas = (string)_Classes[i];
                    string comm = (string)_Comments[i];
                    string styl = (string)_Styles[i];
                    // Each class button carries the title getCSS stored and the rule's
                    // declarations with white space removed. The title is the comment that
                    // preceded the class in the sheet or, when there was none, the class name
                    // itself.
                    PredefinedButtons.Add(new StyleItem()
                    {
                        ElementTagName = tag,
                        ClassName = clas,
                        TitleName = comm,
                        StylesString = styl
                    });
                }
               
                // Before the first CreateChildControls there is nothing to rebuild; the buttons
                // are picked up when the child controls are first created.
                if (_childControlsCreated)
                    CreateChildControls();
            }
        }

        /// <summary>
        /// Exposed to avoid usage by the developer. 
        /// </summary>
        [
            Browsable(false),
            EditorBrowsable(EditorBrowsableState.Never),
            DefaultValue("~/App_Obout/HTMLEditor/CSS/quickformat.css"),
        ]
        public sealed override string AdditionalCSS
        {
            get
            {
                return (RelativeUrl ? "" : @"http://") + SourceFile;
            }
            set
            {
                base.AdditionalCSS = value;
            }
        }

        /// <summary>
        /// Whether to use relative URL of CSS file in HTML content
        /// </summary>
        [
            Category("Behavior"),
            DefaultValue(true),
            Description("Whether to use relative URL of CSS file in HTML content")
        ]
        public bool RelativeUrl
        {
            get
            {
                // An unset view state entry reads as true, matching DefaultValue(true).
                return this.ViewState["RelativeUrl"] == null ? true : (bool)this.ViewState["RelativeUrl"];
            }
            set
            {
                this.ViewState["RelativeUrl"] = value;
            }
        }

        /// <summary>
        /// Class styles
        /// </summary>
        private Collection<StyleItem> _predefinedButtons;
        private bool _sourceFileSet = false;

        /// <summary>
        /// Gets or sets a reference to a collection of predefined buttons.
        /// </summary>
        private Collection<StyleItem> PredefinedButtons
        {
            get
            {
                // Created on first access. This private list is the one the SourceFile setter
                // fills, and CreateChildControls copies it into the base toolbar's collection.
                if (_predefinedButtons == null)
                {
                    _predefinedButtons = new Collection<StyleItem>();
                }
                return _predefinedButtons;
            }
        }

        /// <summary>
        /// The new modifier plus an Obsolete attribute with its error flag set turns any use of
        /// this member through this type into a compile error; Browsable and EditorBrowsable keep
        /// it out of the property grid and code completion.
        /// </summary>
        [Browsable(false)]
        [Obsolete("'AddButtons' is not supported in this class.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Collection<StyleItem> AddButtons
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Hidden the same way as AddButtons, so the inherited member cannot be used through this
        /// type.
        /// </summary>
        [Browsable(false)]
        [Obsolete("'IgnoreVerticalSeparators' is not supported in this class.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool IgnoreVerticalSeparators { get { return base.IgnoreVerticalSeparators; } }

        [Browsable(false)]
        [Obsolete("'GetButtonsByType' is not supported in this class.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Collection<StyleItem> GetButtonsByType(Type type)
        {
            return null;
        }               

        private string PopupHolderID
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Always null: this panel gives the base toolbar no popup holder of its own.
        /// </summary>
        protected override PopupHolder PopupHolder
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Ensures that child controls are created
        /// </summary>
        internal void EnsureChildControls()
        {
            // Raises the protected base method to internal visibility, so other classes in the
            // assembly can force the style buttons to be built.
            base.EnsureChildControls();
        }

        /// <summary>
        /// Gets text of CSS file without comments
        /// </summary>
        /// <param name="dirtyText">Text of CSS file</param>
        /// <param name="_Styles">Cascade styles items container</param>
        /// <returns>Text of CSS file width clear classes</returns>
        internal static string getClearedText(string dirtyText, ArrayList _Styles)
        {
            string ret = "";

            string stil = "";
            string endF = "";//end strink characters for currect nested
            string comment = "";
            bool com = false;
            bool rules = false;
            int selStart = 0;
            int classCount = 0;
            for (int i = 0; i < dirtyText.Length - 1; i++)
            {
                // Inside a section, try to match endF at position i. The first character that does
                // not match is kept in stil only inside a declaration block, and only when it is
                // not a space or a line break.
                if (endF.Length > 0)
                {
                    int j = 0;
                    for (; j < endF.Length; j++)
                    {
                        if (dirtyText[i + j] != endF[j])
                        {
                            if (rules && (dirtyText[i + j] != ' ' && dirtyText[i + j] != '\n' && dirtyText[i + j] != '\r'))
                                stil += dirtyText[i + j];
                            break;
                        }
                    }

                    // On a full match, skip past the terminator and close the section it ended: a
                    // non-empty comment is trimmed and emitted between //// markers, and collected
                    // declarations are stored.
                    if (j == endF.Length)
                    {
                        i += endF.Length - 1;
                        endF = "";
                        if (com)
                        {
                            com = false;
                            if (comment.Length > 0)
                                ret += " ////" + comment.Trim() + "//// ";
                            comment = "";
                        }
                        if (rules)
                        {
                            for (int k = 0; k < classCount; k++)
                                _Styles.Add(stil);
                            rules = false;
                            selStart = ret.Length;
                        }
                    }
                    else
                        if (com && (dirtyText[i] != '\n' && dirtyText[i] != '\r'))
                            comment += dirtyText[i];

                }
                else
                {
                    // // starts a line comment, which is skipped up to the next newline and
                    // reaches neither the result nor the comment text.
                    if ((dirtyText[i] == '/') && (dirtyText[i + 1] == '/'))
                    {
                        endF = "\n";
                        i++;
                        continue;
                    }
                    if ((dirtyText[i] == '/') && (dirtyText[i + 1] == '*'))
                    {
                        endF = "*/";
                        i++;
                        comment = "";
                        com = true;
                        continue;
                    }

                    // An opening brace puts a single space in the result in place of the whole
                    // rule body; that space also ends the selector text for getCSS's class-name
                    // scan.
                    if (dirtyText[i] == '{')
                    {
                        ret += " ";
                        endF = "}";
                        rules = true;
                        stil = "";
                        ArrayList selClasses = new ArrayList();
                        getCSS(ret.Substring(selStart), new ArrayList(), selClasses, new ArrayList());
                        classCount = selClasses.Count;
                    }
                    else if (dirtyText[i] != '\n' && dirtyText[i] != '\r')
                        ret += dirtyText[i];
                }
            }
            // Stores the declarations of a rule whose closing brace was never matched because the
            // loop ended first, provided some were collected.
            if (rules && stil.Length > 0)
            {
                for (int k = 0; k < classCount; k++)
                    _Styles.Add(stil);
                rules = false;
            }
            return ret;
        }

        /// <summary>
        /// Gets collection of class names, comments and styles from CSS file content
        /// </summary>
        /// <param name="text">CSS file content</param>
        /// <param name="_Tags">Tags container</param>
        /// <param name="_Classes">Class container</param>
        /// <param name="_Comments">Comments container</param>
        /// <returns>CSS file content</returns>
        internal static string getCSS(string text, ArrayList _Tags, ArrayList _Classes, ArrayList _Comments)
        {
            // Scans the text produced by getClearedText and, for each class selector, appends one
            // entry to each of _Tags, _Classes and _Comments, keeping them index-aligned with
            // _Styles. cs is set after a dot while the class name is read, and newCs is set
            // between a pair of //// markers while comment text is read. The text itself is
            // returned unchanged.
            bool cs = false;
            bool newCs = false;
            string name = "";
            string comment = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (cs)
                {
                    // On the first character after the dot, look back from the character before
                    // the dot to the previous space, dot, slash, semicolon or tab; whatever lies
                    // between is the element tag. Example: in " p.note " the tag is "p", and in "
                    // .red " the look-back stops at once and the tag is empty.
                    if (name == "")
                    {
                        string ret = "";
                        int b = i - 2;
                        for (; b >= 0; b--)
                        {
                            if ((text[b] != ' ') && (text[b] != '.') && (text[b] != '/') && (text[b] != ';') && (text[b] != '\t'))
                                continue;
                            b++;
                            break;
                        }
                        if (b < 0)
                            b = 0;
                        int size = (i - 1) - b;
                        if (size > 0 && b >= 0)
                            ret = text.Substring(b, size);
                        _Tags.Add(ret);
                    }

                    // The name runs until a space, dot, semicolon or tab. It is then stored with
                    // the pending comment as its title, or with itself as title when no comment
                    // came before it. The comment is consumed, so it applies to one class only.
                    if ((text[i] != ' ') && (text[i] != '.') && (text[i] != ';') && text[i] != '\t')
                        name += text[i];
                    else
                        if (name.Length > 0)
                        {
                            _Classes.Add(name);
                            cs = false;
                            if (comment.Length > 0)
                            {
                                _Comments.Add(comment);
                                comment = "";
                            }
                            else
                                _Comments.Add(name);
                            name = "";
                        }
                }
                else
                    if (newCs)
                {
                    // Comment text runs until the closing ////, and i then skips the other three
                    // slashes.
                    if (text[i] == '/')
                        if (text[i + 1] == '/')
                            if (text[i + 2] == '/')
                                if (text[i + 3] == '/')
                                {
                                    newCs = false;
                                    i += 3;
                                    continue;
                                }
                    comment += text[i];
                }
                else
                {
                    // A dot outside a comment starts a class name.
                    if (text[i] == '.')
                    {
                        cs = true;
                        name = "";
                        continue;
                    }
                    // An opening //// starts collecting the comment that titles the next class.
                    if (text[i] == '/')
                        if (text[i + 1] == '/')
                            if (text[i + 2] == '/')
                                if (text[i + 3] == '/')
                                {
                                    newCs = true;
                                    comment = "";
                                    i += 3;
                                }
                }
            }

            return text;
        }

        /// <summary>
        /// Gets collection of class names, comments and styles from CSS file.
        /// </summary>
        /// <returns>CSS file content</returns>
        private string getClasses()
        {
            // At design time the path is mapped through _designer, and at run time through the
            // current request's Server.MapPath. An empty mapped path or a missing file returns
            // early with the lists left empty, so the panel shows no style buttons.
            string path = "";
            if (IsDesign && _designer != null)
                path = _designer.MapPath(this.SourceFile);
            else
                path = HttpContext.Current.Server.MapPath(this.SourceFile);
            if (string.IsNullOrEmpty(path))
                return "";
            if (!File.Exists(path))
                return "";

            string text;
            StreamReader sR = new StreamReader(path);
            text = sR.ReadToEnd();

            string cleared = getClearedText(text, _Styles);

            sR.Close();
            return getCSS(cleared, _Tags, _Classes, _Comments);
        }

        /// <summary>
        /// Gets value from current RM
        /// </summary>
        /// <param name="name">Name of value to find in resources</param>
        /// <param name="defaultValue">Value to return if value not found in resources</param>
        /// <returns>string value</returns>
        protected string GetFromResource(string name, string defaultValue)
        {
            // Passes the runtime type of this control, not QuickFormatting, together with the name
            // and the fallback value.
            return _rm.GetString(this.GetType(), name, defaultValue);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // At run time the SourceFile setter is triggered on every Init by assigning the
            // property to itself, so the sheet is parsed and the buttons built on each request.
            // When the path was assigned earlier on this instance, _rm is set to null first.
            if (!IsDesign)
            {
                if (_sourceFileSet)
                {
                    _rm = null;
                }
                SourceFile = SourceFile;
            }
        }

        private HtmlGenericControl header;
        private HtmlGenericControl container;

        protected override void CreateChildControls()
        {
            // OnInit does not parse in design mode, so the first call here assigns SourceFile to
            // itself to load the sheet. _childControlsCreated is still false at that point, so the
            // setter does not call back into this method.
            if (IsDesign && !_childControlsCreated)
                SourceFile = SourceFile;
            //add predefined buttons by ref for access from SF property
            base.PredefinedButtons.Clear();
            // The base collection is cleared first so a rebuild after a SourceFile change drops
            // the previous sheet's buttons; the same StyleItem instances are also placed in the
            // container below.
            foreach (StyleItem item in PredefinedButtons)
                base.PredefinedButtons.Add(item);

            // Clearing Controls lets the method run again from the SourceFile setter without
            // piling up old header and container divs.
            this.Controls.Clear();

            header = new HtmlGenericControl("div");
            header.Attributes.Add("class", "header");
            header.Controls.Add(new LiteralControl(GetFromResource("Title", "Quick formatting")));
            this.Controls.Add(header);
            
            container = new HtmlGenericControl("div");
            container.Attributes.Add("class", "container");
            foreach (StyleItem item in PredefinedButtons)
            {
                // Each button receives this control's _rm before it joins the container.
                item._rm = this._rm;
                container.Controls.Add(item);
            }
            this.Controls.Add(container);
            _childControlsCreated = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The divs are created without an ID, so their ClientID is written as an explicit id
            // attribute. DescribeComponent hands the same ClientIDs to the client component, which
            // locates the divs by them.
            if (header != null && header.ClientID.Length > 0)
                header.Attributes.Add("id", this.header.ClientID);
            if (container != null && container.ClientID.Length > 0)
                container.Attributes.Add("id", container.ClientID);
            base.OnPreRender(e);
            //assign values to handle resets if any
            this.Height = Height;
        }

        protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);

            // The null checks cover the case where child controls were never created.
            if (container != null)
                descriptor.AddElementProperty("container", container.ClientID);
            if (header != null)
                descriptor.AddElementProperty("header", header.ClientID);
        }


        /// <summary>
        /// Adds styles to the beggining of style attribute for ClientObj's element
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Writes the class attribute before the base adds its own attributes; CssClass falls
            // back to oae_quickformatting when unset.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.CssClass);
            base.AddAttributesToRender(writer);
        }


        #region Default Properties

        /// <summary>
        /// Gets or sets the style of the client object
        /// </summary>
        [
            Category("Appearance"),
            NotifyParentProperty(true),
            DefaultValue("oae_quickformatting")
        ]
        public override string CssClass
        {
            get
            {
                return this.ViewState["CssClass"] == null ? "oae_quickformatting" : (string)this.ViewState["CssClass"];
            }
            set
            {
                this.ViewState["CssClass"] = value;
            }
        }

        #endregion
    }
}
