/*
 * Provides the spell-checking popup of the HTML editor and two small companion classes.
 * SpellCheckPopup builds its dialog in OkCancelFillContent and keeps the created controls in
 * private fields. DescribeComponent later hands those fields, its ViewState-backed settings,
 * localized messages and the dictionary list to the client component, so the fields have to exist
 * by then or they are left out. GetResult serves the server side of a check: it reads posted
 * request values and either adds a word to the custom dictionary or returns an HTML page wrapping
 * the checking output. SpellCheckDictionary carries one file name and display name, and
 * SubmitProperties fixes an input-properties popup to the submit type.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.ObjectModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// A control which represents a spell checker for HTMLEditor.
    /// </summary>
    [RequiredScript(typeof(HTMLEditor))]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.SpellCheckPopup", "Obout.Ajax.UI.HTMLEditor.Popups.SpellCheckPopup.js")]
    [ToolboxItem(false)]
    [ParseChildren(true)]
    public class SpellCheckPopup : OkCancelPopup, Obout.Ajax.UI.SpellChecker.Library.IFormAction
    {
        /// <summary>
        /// Gets the collection of additional dictionaries for Spell Checker with custom names
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Description("Additional dictionaries for Spell checker.")]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual Collection<SpellCheckDictionary> Dictionaries
        {
            // Creates the collection lazily on first read, so the property never returns null and
            // DescribeComponent sees an empty collection when no dictionaries were declared.
            get
            {
                if(_dictionaries == null)
                    _dictionaries = new Collection<SpellCheckDictionary>();
                return _dictionaries;
            }
        }

        /// <summary>
        /// Gets or sets the progress image URL
        /// </summary>
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        public virtual string ProgressImage
        {
            // Falls back to an empty string when nothing is stored; ProgressImageSrc treats that
            // empty value as a request for the built-in wait image.
            get
            {
                if(ViewState["ProgressImage"] != null)
                    return (string)ViewState["ProgressImage"];
                return "";
            }
            set
            {
                // The value goes through LocalResolveUrl before it is stored, so the getter
                // returns the resolved form rather than the raw value assigned.
                ViewState["ProgressImage"] = LocalResolveUrl(value);
            }
        }

        /// <summary>
        /// Gets or sets maximum count of suggestions for a mispelled word
        /// </summary>
        [Bindable(true)]
        [ExtenderControlProperty]
        [Category("Appearance")]
        [Description("Maximum of spell checker suggestions.")]
        [DefaultValue(25)]
        [ClientPropertyName("maxsuggestions")]
        public virtual int MaxSuggestions
        {
            // Returns 25 until a value is stored; no range check is applied, so a stored zero or
            // negative number is kept as given.
            get
            {
                if(ViewState["MaxSuggestions"] != null)
                    return (int)ViewState["MaxSuggestions"];
                return 25;
            }
            set
            {
                ViewState["MaxSuggestions"] = value;
            }
        }

        /// <summary>
        /// Gets the progress image url
        /// </summary>
        protected string ProgressImageSrc
        {
            get
            {
                // A non-empty ProgressImage wins; otherwise the page's ClientScript manager
                // produces the URL of the ed_wait.gif resource embedded in the assembly.
                if(ProgressImage.Length > 0)
                    return ProgressImage;
                return Page.ClientScript.GetWebResourceUrl(typeof (SpellCheckPopup), "Obout.Ajax.UI.HTMLEditor.Images.ed_wait.gif");
            }
        }

        /// <summary>
        /// Gets or sets whether custom words are to be added to the server file or to the cookie
        /// </summary>
        [DefaultValue(false)]
        [Description("If true, custom words are added to the server file, otherwise - to cookie")]
        [Category("Behavior")]
        [ExtenderControlProperty]
        [ClientPropertyName("customDictionaryOnServer")]
        public virtual bool CustomDictionaryOnServer
        {
            get
            {
                // Absent state means false; a stored value is unboxed straight back to bool.
                if(ViewState["CustomDictionaryOnServer"] != null)
                    return (bool)ViewState["CustomDictionaryOnServer"];
                return false;
            }
            set
            {
                ViewState["CustomDictionaryOnServer"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the automatically close pop-up when getting successfull response
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue(false)]
        [Category("Behavior")]
        [ClientPropertyName("autoCloseOnGoodResult")]
        [Description("Whether automatically to close popup on good result recieved from server.")]
        public virtual bool AutoCloseOnGoodResult
        {
            get
            {
                if(ViewState["AutoCloseOnGoodResult"] != null)
                    return (bool)ViewState["AutoCloseOnGoodResult"];
                return false;
            }
            set
            {
                ViewState["AutoCloseOnGoodResult"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether popup is shown only upon spell checking server response
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [ExtenderControlProperty]
        [ClientPropertyName("showOnResult")]
        [Description("Whether to show the popup only when the checking result is recieved from the server.")]
        public virtual bool ShowOnResult
        {
            get
            {
                if(ViewState["ShowOnResult"] != null)
                    return (bool)ViewState["ShowOnResult"];
                return false;
            }
            set
            {
                ViewState["ShowOnResult"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to show the message about finished check
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue(true)]
        [ClientPropertyName("showCompleteAlert")]
        [Description("Whether to show 'complete' alert after spell checking is completed")]
        public virtual bool ShowCompleteAlert
        {
            get
            {
                if(ViewState["ShowCompleteAlert"] != null)
                    return (bool)ViewState["ShowCompleteAlert"];
                // Unlike the other flags this one defaults to true, so the completion alert stays
                // on unless it is switched off explicitly.
                return true;
            }
            set
            {
                ViewState["ShowCompleteAlert"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether automatically close pop-up when spell checking is completed
        /// </summary>
        [ClientPropertyName("autoCloseOnComplete")]
        [DefaultValue(false)]
        [ExtenderControlProperty]
        [Description("Whether to close the popup immediately after checking is completed")]
        public virtual bool AutoCloseOnComplete
        {
            get
            {
                if(ViewState["AutoCloseOnComplete"] != null)
                    return (bool)ViewState["AutoCloseOnComplete"];
                return false;
            }
            set
            {
                ViewState["AutoCloseOnComplete"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the dictionaries folder
        /// </summary>
        [DefaultValue("~/App_Obout/SpellChecker/Dictionaries/")]
        [Description("Folder path used for dictionaries of the Spell Checker")]
        [Category("Behavior")]
        public virtual string DictionariesFolder
        {
            get
            {
                // Absent state yields the default folder under the application root; values that
                // came through the setter already carry a trailing separator.
                if(ViewState["DictionariesFolder"] != null)
                    return (string)ViewState["DictionariesFolder"];
                return "~/App_Obout/SpellChecker/Dictionaries/";
            }
            set
            {
                string val = value;
                // Appends a trailing slash unless the value already ends in a slash or backslash:
                // "~/Dicts" becomes "~/Dicts/", while "~/Dicts/" and "C:\Dicts\" are stored
                // unchanged. An empty string skips the check and is stored empty.
                if(val.Length > 0)
                {
                    string end = val.Substring(val.Length - 1, 1);
                    if(end != @"\" && end != @"/")
                        val += @"/";
                }
                ViewState["DictionariesFolder"] = val;
            }
        }


        /// <summary>
        /// Gets or sets the file name used as a user dictionary
        /// </summary>
        [DefaultValue("user.dic")]
        [Category("Behavior")]
        [Description("User file name used as a custom dictionary")]
        public virtual string UserFile
        {
            get
            {
                if(ViewState["UserFile"] != null)
                    return (string)ViewState["UserFile"];
                // Only the bare name is held here; DescribeComponent passes it to the client as
                // userfile, and GetResult later reads a name back from the userfile request field.
                return "user.dic";
            }
            set
            {
                ViewState["UserFile"] = value;
            }
        }

        /// <summary>
        /// Gets the width of the text buttons
        /// </summary>
        protected virtual Unit TextButtonsLength
        {
            get
            {
                // Full width of the enclosing cell, so each text button fills its table cell;
                // derived classes may override it.
                return new Unit(100, UnitType.Percentage);
            }
        }

        /// <summary>
        /// Gets whether popup control is attached to button
        /// </summary>
        protected sealed override bool AttachedToButton
        {
            get
            {
                // Sealed as false, so the popup is not tied to a toolbar button and derived
                // classes cannot change that.
                return false;
            }
        }

        /// <summary>
        /// Gets the default title
        /// </summary>
        protected override string DefaultTitle
        {
            get
            {
                return "Spell checker";
            }
        }

        /// <summary>
        /// Gets spell check result
        /// </summary>
        /// <param name="page">Current page</param>
        /// <returns>Checking result</returns>
        public string GetResult(Page page)
        {
            // Maps the configured folder to a physical path and collects the parameters posted
            // with the request; a missing field comes back as null and is passed on as such.
            string dicpath = page.Server.MapPath(LocalResolveUrl(DictionariesFolder));
            // Path.GetFileName keeps only the file-name part of the posted value, so
            // "sub/user.dic" is reduced to "user.dic" before it reaches the library.
            string userfile = System.IO.Path.GetFileName(page.Request["userfile"]);
            string dic = page.Request["dictionaries"];
            string diclang = page.Request["diclangs"];
            string maxsugg = page.Request["maxsugg"];
            string poc = page.Request["customonserver"];
            string word = page.Request["addword"];
            string added = page.Request["addedmessage"];

            // Allows this request up to 120 seconds (ScriptTimeout is measured in seconds) before
            // the server aborts it.
            page.Server.ScriptTimeout = 120;

            string res;

            // A non-empty addword field switches to add-word mode, and the library result is
            // returned as is. Otherwise the spell-check output is placed after a UTF-8 head
            // element and followed by an empty body, giving the caller a complete HTML document.
            if(!String.IsNullOrEmpty(page.Request["addword"]))
                res = Obout.Ajax.UI.SpellChecker.Library.AddWordToCustom(word, dicpath, added, userfile);
            else
            {
                res = "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title></title><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head>";
                res += Obout.Ajax.UI.SpellChecker.Library.SpellHTML(page, dicpath, dic, diclang, maxsugg, poc, userfile);
                res += "<body></body></html>";
            }
            return res;
        }

        /// <summary>
        /// Fills content for the popup
        /// </summary>
        protected sealed override void OkCancelFillContent()
        {
            HtmlGenericControl txt;

            // Builds a one-row, two-cell layout. The left cell stacks the label/field table above
            // the suggestion list, and the right cell holds the column of action buttons. The
            // controls the client must reach are kept in fields for DescribeComponent.
            Table t = new Table();
            Content.Add(t);
            t.Attributes.Add("cellspacing", "0");
            t.Attributes.Add("cellpadding", "0");
            TableRow tr = new TableRow();
            t.Rows.Add(tr);
            TableCell tc = new TableCell();
            tr.Cells.Add(tc);
            tc.VerticalAlign = VerticalAlign.Top;

            Table t2 = new Table();
            t2.Attributes.Add("cellspacing", "0");
            t2.Attributes.Add("cellpadding", "0");
            tc.Controls.Add(t2);
            TableRow tr2 = new TableRow();
            t2.Rows.Add(tr2);
            TableCell tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Left;

            // Three label/field rows, each label a bold 12px Arial span with localized text and a
            // colon, kept on one line by the nowrap cell style.
            Table t3 = new Table();
            t3.Attributes.Add("cellspacing", "0");
            t3.Attributes.Add("cellpadding", "2");
            tc2.Controls.Add(t3);
            TableRow tr3 = new TableRow();
            t3.Rows.Add(tr3);
            TableCell tc3 = new TableCell();
            tr3.Cells.Add(tc3);
            tc3.HorizontalAlign = HorizontalAlign.Left;
            tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
            txt = new HtmlGenericControl("span");
            txt.Style[HtmlTextWriterStyle.FontFamily] = "arial";
            txt.Style[HtmlTextWriterStyle.FontSize] = "12px";
            txt.Style[HtmlTextWriterStyle.FontWeight] = "bold";
            txt.Controls.Add(new LiteralControl(GetField("NotInDictionary", "Not in Dictionary")));
            txt.Controls.Add(new LiteralControl(":"));
            tc3.Controls.Add(txt);
            tc3 = new TableCell();
            tr3.Cells.Add(tc3);
            tc3.HorizontalAlign = HorizontalAlign.Right;
            // Read-only so the flagged word cannot be edited, while the replace box below stays
            // editable for the correction.
            not_found = new TextBox();
            not_found.ID = "";
            not_found.Style["width"] = "200px";
            not_found.ReadOnly = true;
            tc3.Controls.Add(not_found);

            tr3 = new TableRow();
            t3.Rows.Add(tr3);
            tc3 = new TableCell();
            tr3.Cells.Add(tc3);
            tc3.HorizontalAlign = HorizontalAlign.Left;
            tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
            txt = new HtmlGenericControl("span");
            txt.Style[HtmlTextWriterStyle.FontFamily] = "arial";
            txt.Style[HtmlTextWriterStyle.FontSize] = "12px";
            txt.Style[HtmlTextWriterStyle.FontWeight] = "bold";
            txt.Controls.Add(new LiteralControl(GetField("ReplaceWith", "Replace with")));
            txt.Controls.Add(new LiteralControl(":"));
            tc3.Controls.Add(txt);
            tc3 = new TableCell();
            tr3.Cells.Add(tc3);
            tc3.HorizontalAlign = HorizontalAlign.Right;
            replace = new TextBox();
            replace.ID = "";
            replace.Style["width"] = "200px";
            tc3.Controls.Add(replace);

            tr3 = new TableRow();
            t3.Rows.Add(tr3);
            tc3 = new TableCell();
            tr3.Cells.Add(tc3);
            tc3.HorizontalAlign = HorizontalAlign.Left;
            tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
            txt = new HtmlGenericControl("span");
            txt.Style[HtmlTextWriterStyle.FontFamily] = "arial";
            txt.Style[HtmlTextWriterStyle.FontSize] = "12px";
            txt.Style[HtmlTextWriterStyle.FontWeight] = "bold";
            txt.Controls.Add(new LiteralControl(GetField("Suggestions", "Suggestions")));
            txt.Controls.Add(new LiteralControl(":"));
            tc3.Controls.Add(txt);
            tc3 = new TableCell();
            tr3.Cells.Add(tc3);
            tc3.HorizontalAlign = HorizontalAlign.Right;
            tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
            // The suggestions row has no input. Its right cell holds two spans separated by a
            // non-breaking space, with language drawn in blue, and both are empty at render time.
            itemfrom = new HtmlGenericControl("span");
            itemfrom.ID = "";
            tc3.Controls.Add(itemfrom);
            tc3.Controls.Add(new LiteralControl("&nbsp;"));
            language = new HtmlGenericControl("span");
            language.ID = "";
            language.Style[HtmlTextWriterStyle.Color] = "#0000cd";
            tc3.Controls.Add(language);

            tr2 = new TableRow();
            t2.Rows.Add(tr2);
            tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Left;
            // A fixed 350px div with hidden overflow frames the list, so long entries cannot widen
            // the dialog; the hidden working div shares this container.
            select_place = new HtmlGenericControl("div");
            select_place.ID = "";
            select_place.Style[HtmlTextWriterStyle.Width] = "350px";
            select_place.Style[HtmlTextWriterStyle.Overflow] = "hidden";
            tc2.Controls.Add(select_place);
            working = new HtmlGenericControl("div");
            working.ID = "";
            working.Style[HtmlTextWriterStyle.Display] = "none";
            select_place.Controls.Add(working);
            // The list shows 10 rows at once and starts with a single empty item.
            select = new HtmlSelect();
            select.ID = "";
            select.Style[HtmlTextWriterStyle.Width] = "100%";
            select.Style[HtmlTextWriterStyle.Margin] = "0px";
            select.Style[HtmlTextWriterStyle.Padding] = "0px";
            select.Style[HtmlTextWriterStyle.Overflow] = "scroll";
            select.Items.Add(new ListItem("",""));
            select.Size = 10;
            select_place.Controls.Add(select);


            // Second cell of the outer row: each button gets its own centered row in a table with
            // 2px cell padding.
            tc = new TableCell();
            tr.Cells.Add(tc);
            tc.VerticalAlign = VerticalAlign.Top;

            t2 = new Table();
            t2.Attributes.Add("cellspacing", "0");
            t2.Attributes.Add("cellpadding", "2");
            tc.Controls.Add(t2);
            tr2 = new TableRow();
            t2.Rows.Add(tr2);
            tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Center;
            // Each Name matches the key it is registered under in DescribeComponent. The text is
            // padded with two non-breaking spaces on each side, and the width comes from
            // TextButtonsLength.
            ignore = new PopupBGIButton();
            ignore.Name = "ignore";
            ignore.Text = "&nbsp;&nbsp;" + GetButton("Ignore", "Ignore") + "&nbsp;&nbsp;";
            ignore.Style[HtmlTextWriterStyle.Width] = TextButtonsLength.ToString();
            tc2.Controls.Add(ignore);
            tr2 = new TableRow();
            t2.Rows.Add(tr2);
            tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Center;
            ignore_all = new PopupBGIButton();
            ignore_all.Name = "ignore_all";
            ignore_all.Text = "&nbsp;&nbsp;" + GetButton("IgnoreAll", "Ignore All") + "&nbsp;&nbsp;";
            ignore_all.Style[HtmlTextWriterStyle.Width] = TextButtonsLength.ToString();
            tc2.Controls.Add(ignore_all);
            tr2 = new TableRow();
            t2.Rows.Add(tr2);
            tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Center;
            change = new PopupBGIButton();
            change.Name = "change";
            change.Text = "&nbsp;&nbsp;" + GetButton("Change", "Change") + "&nbsp;&nbsp;";
            change.Style[HtmlTextWriterStyle.Width] = TextButtonsLength.ToString();
            tc2.Controls.Add(change);
            tr2 = new TableRow();
            t2.Rows.Add(tr2);
            tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Center;
            change_all = new PopupBGIButton();
            change_all.Name = "change_all";
            change_all.Text = "&nbsp;&nbsp;" + GetButton("ChangeAll", "Change All") + "&nbsp;&nbsp;";
            change_all.Style[HtmlTextWriterStyle.Width] = TextButtonsLength.ToString();
            tc2.Controls.Add(change_all);
            tr2 = new TableRow();
            t2.Rows.Add(tr2);
            tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Center;
            add_to_dictionary = new PopupBGIButton();
            add_to_dictionary.Name = "add_to_dictionary";
            add_to_dictionary.Text = "&nbsp;&nbsp;" + GetButton("AddToDictionary", "Add Custom") + "&nbsp;&nbsp;";
            add_to_dictionary.Style[HtmlTextWriterStyle.Width] = TextButtonsLength.ToString();
            tc2.Controls.Add(add_to_dictionary);
            tr2 = new TableRow();
            t2.Rows.Add(tr2);
            tc2 = new TableCell();
            tr2.Cells.Add(tc2);
            tc2.HorizontalAlign = HorizontalAlign.Center;
            // The undo button carries no text, only a localized tooltip, and is not sized by
            // TextButtonsLength.
            undo = new UndoButton();
            undo.Name = "undo";
            undo.ToolTip = GetField("Undo", "Tooltip", "Undo changes");
            tc2.Controls.Add(undo);
        }

        /// <summary>
        /// For handling the OnPreRender event
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        /// <summary>
        /// Describes the client component of the control
        /// </summary>
        /// <param name="descriptor">The script component descriptor</param>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // Elements are registered only when they were created and have a non-empty ClientID,
            // each under a fixed key string.
            if(not_found != null && not_found.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("not_found", not_found));
            if(replace != null && replace.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("replace", replace));
            if (itemfrom != null && itemfrom.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("itemfrom", itemfrom));
            if (language != null && language.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("language", language));
            if(select_place != null && select_place.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("select_place", select_place));
            if(working != null && working.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("working", working));
            if(select != null && select.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("select", select));

            // Buttons are registered as handlers and only need to exist; their ClientID is not
            // checked.
            if(ignore != null)
                RegisteredHandlers.Add(new RegisteredField("ignore", ignore));
            if(ignore_all != null)
                RegisteredHandlers.Add(new RegisteredField("ignore_all", ignore_all));
            if(change != null)
                RegisteredHandlers.Add(new RegisteredField("change", change));
            if(change_all != null)
                RegisteredHandlers.Add(new RegisteredField("change_all", change_all));
            if(add_to_dictionary != null)
                RegisteredHandlers.Add(new RegisteredField("add_to_dictionary", add_to_dictionary));
            if(undo != null)
                RegisteredHandlers.Add(new RegisteredField("undo", undo));

            // Localized messages go to the client with English fallbacks; addedToCustom keeps a
            // {0} placeholder where the word is inserted.
            descriptor.AddProperty("addedToCustom", GetField("AddedToCustom", "'{0}' is added to custom dictionary"));
            descriptor.AddProperty("spellCheckDone", GetField("SpellCheckDone", "The Spell Check is complete."));
            descriptor.AddProperty("noSuggestions", GetField("NoSuggestions", "No suggestions"));
            descriptor.AddProperty("notAllFiles", GetField("NotAllFiles", "Not all dictionary files were found"));
            descriptor.AddProperty("timeOut", GetField("TimeOut", "Server response time out"));
            descriptor.AddProperty("progressImageSrc", ProgressImageSrc);
            // The full runtime type name is sent, so a derived popup reports its own type rather
            // than SpellCheckPopup.
            descriptor.AddProperty("className", this.GetType().FullName);
            // Computes the physical folder path the same way GetResult computes dicpath, but
            // through HttpContext.Current instead of a Page argument.
            descriptor.AddProperty("dictionaries_path", System.Web.HttpContext.Current.Server.MapPath(LocalResolveUrl(DictionariesFolder)));
            descriptor.AddProperty("userfile", UserFile);
            string dicfiles, diclangs;
            // Builds two space-separated lists in step: file names, and display names with spaces
            // removed and wrapped in brackets. For the entries "en-US.dic"/"English (US)" and
            // "fr-FR.dic"/"French", the results are "en-US.dic fr-FR.dic" and "[English(US)]
            // [French]".
            if(Dictionaries.Count > 0)
            {
                dicfiles = "";
                diclangs = "";
                for(int i = 0; i < Dictionaries.Count; ++i)
                {
                    // Entries with an empty FileName are skipped, and a space is put before an
                    // entry whenever its index is above 0.
                    if(Dictionaries[i].FileName.Length > 0)
                    {
                        if(i > 0)
                            dicfiles += " ";
                        dicfiles += Dictionaries[i].FileName;
                        if(i > 0)
                            diclangs += " ";
                        // FileName and DisplayName are read here without a null check, so both
                        // must be non-null; SpellCheckDictionary starts both as empty strings.
                        diclangs += "[" + Dictionaries[i].DisplayName.Replace(" ", "") + "]";
                    }
                }
            }
            else
            {
                // With no declared dictionaries, the client gets the US English file and its
                // bracketed label.
                dicfiles = "en-US.dic";
                diclangs = "[English(US)]";
            }
            descriptor.AddProperty("dictionaries", dicfiles);
            descriptor.AddProperty("dictionariesLangs", diclangs);

            // Called last, after the registered fields, handlers and properties above have been
            // added.
            base.DescribeComponent(descriptor);
        }

        #region Private fields

        /// <summary>
        /// Backing store for Dictionaries; it stays null until the property is first read.
        /// </summary>
        private Collection<SpellCheckDictionary> _dictionaries;
        /// <summary>
        /// Dialog controls created in OkCancelFillContent and read in DescribeComponent; they
        /// remain null if the content has not been built.
        /// </summary>
        private TextBox not_found;
        private TextBox replace;
        private HtmlGenericControl itemfrom;
        private HtmlGenericControl language;
        private HtmlGenericControl select_place;
        private HtmlGenericControl working;
        private HtmlSelect select;
        
        /// <summary>
        /// Action buttons, registered as client handlers under their Name strings.
        /// </summary>
        private PopupBGIButton ignore;
        private PopupBGIButton ignore_all;
        private PopupBGIButton change;
        private PopupBGIButton change_all;
        private PopupBGIButton add_to_dictionary;
        private UndoButton undo;

        #endregion
    }

    /// <summary>
    /// Spell checker external dictionary properties
    /// </summary>
    public class SpellCheckDictionary
    {
        /// <summary>
        /// Initializes a new instance of the SpellCheckDictionary class
        /// </summary>
        public SpellCheckDictionary()
        {
        }

        /// <summary>
        /// Name of dictionary file
        /// </summary>
        public string FileName
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Display name of the dictionary
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayname;
            }
            set
            {
                _displayname = value;
            }
        }

        #region Private members

        /// <summary>
        /// Both start as empty strings rather than null, which the Length and Replace calls in
        /// SpellCheckPopup.DescribeComponent rely on.
        /// </summary>
        private string _name = "";
        private string _displayname = "";

        #endregion
    }

    /// <summary>
    /// A control which displays Submit button properties
    /// </summary>
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.SubmitProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
    [ToolboxItem(false)]
    public class SubmitProperties : InputProperties
    {
        /// <summary>
        /// Gets the value indicating the type of the control
        /// </summary>
        [DefaultValue("submit")]
        public sealed override string InputType
        {
            get
            {
                // Always "submit"; the property is sealed so no derived class can change the input
                // type.
                return "submit";
            }
        }

        /// <summary>
        /// Gets the title
        /// </summary>
        protected override string InputTitle
        {
            get
            {
                // Localized title, with "Submit button" as the fallback.
                return GetField("Submit", "Submit button");
            }
        }

        /// <summary>
        /// Gets the preset value
        /// </summary>
        protected override string DefaultValue
        {
            get
            {
                // A fixed preset text that, unlike InputTitle above, is not localized.
                return "Submit";
            }
        }
    }
}
