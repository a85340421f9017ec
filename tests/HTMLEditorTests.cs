using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Xunit;

namespace Tests
{
    /// <summary>Part 004: the HTML editor's example page (Editor1: full toolbar, quick formatting, commands, edited context
    /// menu; Editor2: Lite toolbar edited, starting in HTML mode; Editor3: toolbar from a template; Editor1 and 2 share a holder).</summary>
    [Collection("site")]
    public class HTMLEditorTests
    {
        const string Page = "Editor/Default.aspx", P = "ctl00_ContentPlaceHolder1_";
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        readonly Browser b;
        public HTMLEditorTests(SiteFixture site) { b = new Browser(site); }

        // element properties ($get("id")) read as their ids
        static object Parse(string js) => Json.DeserializeObject(Regex.Replace(js, "\\$get\\((\"[^\"]*\")\\)", "$1"));

        // each $create of the client type in the page: (properties, references, element id)
        List<Tuple<Dictionary<string, object>, Dictionary<string, object>, string>> Creates(string type, string html = null) =>
            Regex.Matches(html ?? b.Html, "\\$create\\(" + Regex.Escape(type) + ", (.*?), \\$get\\(\"([^\"]+)\"\\)\\);").Cast<Match>().Select(m =>
            {
                var args = (object[])Parse("[" + m.Groups[1].Value + "]");
                return Tuple.Create(args[0] as Dictionary<string, object> ?? new Dictionary<string, object>(), args[2] as Dictionary<string, object>, m.Groups[2].Value);
            }).ToList();

        Tuple<Dictionary<string, object>, Dictionary<string, object>, string> Create(string type, string id) => Creates(type).Single(c => c.Item3 == id);

        // the buttons a toolbar's client creates from its bbb: (client type, properties, element id)
        static List<Tuple<string, Dictionary<string, object>, string>> Buttons(Tuple<Dictionary<string, object>, Dictionary<string, object>, string> toolbar)
        {
            var list = new List<Tuple<string, Dictionary<string, object>, string>>();
            string ns = "";
            foreach (object[] item in (object[])Parse((string)toolbar.Item1["bbb"]))
                if (item.Length == 1) ns = (string)item[0];
                else list.Add(Tuple.Create(ns + "." + item[0], item[1] as Dictionary<string, object> ?? new Dictionary<string, object>(), toolbar.Item3 + "_" + item[4]));
            return list;
        }

        // the editor's components: its create, top and bottom toolbars, edit panel
        Tuple<Dictionary<string, object>, Dictionary<string, object>, string> Editor(string id) => Create("Obout.Ajax.UI.HTMLEditor.Editor", P + id);
        List<Tuple<string, Dictionary<string, object>, string>> Toolbar(string editor, string which) =>
            Buttons(Create("Obout.Ajax.UI.HTMLEditor.Editor" + (which == "topToolbar" ? "Top" : "Bottom") + "Toolbar", (string)Editor(editor).Item2[which]));
        string Tag(string id) => Regex.Match(b.Html, "<[a-z]+ [^>]*id=\"" + id + "\"[^>]*>").Value;
        string TextArea(string editor) => Regex.Match(b.Html, "<textarea name=\"([^\"]+)\" id=\"" +
            Create("Obout.Ajax.UI.HTMLEditor.EditorEditPanel", (string)Editor(editor).Item2["editPanel"]).Item2["htmlPanel"]).Groups[1].Value;
        string Label(string id) => WebUtility.HtmlDecode(Regex.Match(b.Html, "<span id=\"" + P + id + "\">([^<]*)</span>").Groups[1].Value);

        string Post(params string[] fields) => b.Post(Page, fields);

        [Fact]
        public void EditorRendersToolbarsEditPanelQuickFormattingContextMenuAndPopupHolder()
        {
            b.Get(Page);
            Assert.Contains("<div class=\"oae_editor_base oae_editor_default\" id=\"" + P + "Editor1\">", b.Html);
            foreach (var cell in new[] { "oae_editor_toptoolbar", "oae_editor_editpanel_container", "oae_editor_bottomtoolbar", "oae_editor_qf_container" })
                Assert.Contains("class=\"" + cell + "\"", b.Html);
            var refs = Editor("Editor1").Item2;
            Assert.Equal(new[] { "bottomToolbar", "editPanel", "quickFormatting", "topToolbar" }, refs.Keys.OrderBy(k => k));
            Assert.False(Editor("Editor2").Item2.ContainsKey("quickFormatting"));
            // the full set, the Lite set (edited, see the toolbar test) and a set from a template
            var full = Toolbar("Editor1", "topToolbar").Select(t => t.Item1.Split('.').Last()).ToList();
            Assert.Equal(108, full.Count);
            Assert.True(new[] { "Undo", "Bold", "FixedForeColor", "FontName", "InsertLink", "SpellCheck", "Print", "TextIndicator" }.All(full.Contains));
            Assert.Equal(new[] { "Bold", "Italic", "HorizontalSeparator", "InsertLink" }, Toolbar("Editor3", "topToolbar").Select(t => t.Item1.Split('.').Last()));
            Assert.Equal(new[] { "DesignMode", "HtmlMode", "PreviewMode", "CancelButton", "SubmitButton", "CommandButton" },
                Toolbar("Editor1", "bottomToolbar").Select(t => t.Item1.Split('.').Last()));
            // the edit panel: design iframe, HTML textarea, preview iframe, and its context menu placed off-screen
            var panel = Create("Obout.Ajax.UI.HTMLEditor.EditorEditPanel", (string)refs["editPanel"]).Item2;
            Assert.StartsWith("<iframe ", Tag((string)panel["designPanel"]));
            Assert.StartsWith("<textarea ", Tag((string)panel["htmlPanel"]));
            Assert.StartsWith("<iframe ", Tag((string)panel["previewPanel"]));
            Assert.Matches("class=\"oae_contextmenu\" .*style=\"position:absolute;top:-2000px;", Tag((string)panel["contextMenu"]));
            Assert.Single(Creates("Obout.Ajax.UI.HTMLEditor.QF.QuickFormatting"));
            Assert.Equal(2, Creates("Obout.Ajax.UI.HTMLEditor.PopupHolder").Count); // the shared one and Editor3's own
        }

        [Fact]
        public void ContentShowsInTheEditorAndPostedContentBecomesContentRaisingContentChangedWhenItChanged()
        {
            b.Get(Page);
            string field = TextArea("Editor1");
            Assert.Contains("\n&lt;p&gt;Hello &lt;b&gt;world&lt;/b&gt; &amp;amp; all&lt;/p&gt;</textarea>", b.Html);
            var page = b.Html;
            // the client posts the content HTML-encoded
            Post(field, "&lt;p&gt;New &lt;i&gt;text&lt;/i&gt; &amp;amp; more&lt;/p&gt;");
            Assert.Equal("<p>New <i>text</i> &amp; more</p>", Label("Shown"));
            Assert.Equal("New text & more", Label("Plain"));
            Assert.Equal("ContentChanged; ", Label("Log"));
            Post(field, "&lt;p&gt;New &lt;i&gt;text&lt;/i&gt; &amp;amp; more&lt;/p&gt;");
            Assert.Equal("", Label("Log"));
            Assert.DoesNotContain("The content is required</span>", b.Html);
            b.Html = page;
            Post(field, "");
            Assert.Equal("ContentChanged; ", Label("Log"));
            Assert.Contains(">The content is required</span>", b.Html);
        }

        [Fact]
        public void SubmitCancelAndCustomCommandButtonsRaiseTheServerCommandWithTheirNameAndArgumentSubmitAfterValidatingThePage()
        {
            b.Get(Page);
            var buttons = Toolbar("Editor1", "bottomToolbar").Skip(3).Select(t => t.Item2["commandName"] + "/" + t.Item2["commandArgument"]);
            Assert.Equal(new[] { "cancel/", "submit/", "Save/draft" }, buttons);
            string field = TextArea("Editor1"), page = b.Html;
            foreach (var command in new[] { "submit/\"\"/submit ", "cancel/\"\"/cancel ", "Save/\"draft\"/save draft" })
            {
                var c = command.Split('/');
                b.Html = page;
                Post("__EVENTTARGET", field, "__EVENTARGUMENT", "{\"name\":\"" + c[0] + "\",\"args\":" + c[1] + "}", field, "");
                Assert.Equal("ContentChanged; Command " + c[2] + "; ", Label("Log"));
                // Submit validates the page first (the empty content fails the example's validator), the others do not
                Assert.Equal(c[0] == "submit", b.Html.Contains(">The content is required</span>"));
            }
        }

        [Fact]
        public void ToolbarsTakeAddedRemovedReplacedAndTemplateButtonsAndShowTheButtonsOfTheStartMode()
        {
            b.Get(Page);
            var lite = Toolbar("Editor2", "topToolbar");
            var names = lite.Select(t => t.Item1.Split('.').Last()).ToList();
            Assert.DoesNotContain("StrikeThrough", names);
            Assert.Contains(".TableProperties,", (string)lite.Last().Item2["relatedPopupClassName"]);
            var bold = lite.Single(t => t.Item1.EndsWith(".Bold")).Item3;
            Assert.Contains("title=\"Strong\"", Tag(bold));
            // Editor2 starts in HTML mode: its design buttons and design iframe are hidden, the mode buttons and textarea are not
            Assert.Contains("display:none;", Tag(bold));
            Assert.All(Toolbar("Editor2", "bottomToolbar"), t => Assert.DoesNotContain("display:none", Tag(t.Item3)));
            Assert.DoesNotContain("display:none", Regex.Match(b.Html, "<textarea name=\"" + Regex.Escape(TextArea("Editor2")) + "\"[^>]*>").Value);
            Assert.DoesNotContain("display:none", Tag(Toolbar("Editor1", "topToolbar").Single(t => t.Item1.EndsWith(".Bold")).Item3));
            // a predefined button to remove that the set does not hold
            var res = b.Get(Page + "?remove=1");
            Assert.Contains("Not found in predefined buttons: InsertTable", res);
        }

        [Fact]
        public void ContextMenuHoldsThePredefinedItemsWithItemsRemovedEditedAndAdded()
        {
            b.Get(Page);
            var items = Buttons(Create("Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu",
                (string)Create("Obout.Ajax.UI.HTMLEditor.EditorEditPanel", (string)Editor("Editor1").Item2["editPanel"]).Item2["contextMenu"]));
            var other = Buttons(Creates("Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu")[1]);
            Assert.Equal(other.Count, items.Count);
            Assert.Contains(other, t => t.Item1.EndsWith(".CutItem"));
            Assert.DoesNotContain(items, t => t.Item1.EndsWith(".CutItem"));
            Assert.EndsWith(".SeparatorItem", items.Last().Item1);
            Func<Tuple<string, Dictionary<string, object>, string>, bool> editLink = t =>
                t.Item2.TryGetValue("relatedPopupClassName", out var popup) && ((string)popup).Contains(".LinkProperties,");
            Assert.Contains("title=\"Change the link\"", Tag(items.Single(editLink).Item3));
            Assert.Contains("title=\"Edit link\"", Tag(other.Single(editLink).Item3));
            // each item's image is a served one or the image of a button of the editor ("[N]": the button's number)
            var numbers = Toolbar("Editor1", "topToolbar").Concat(Toolbar("Editor1", "bottomToolbar"))
                .Where(t => t.Item2.ContainsKey("numberInGlobal")).Select(t => "[" + t.Item2["numberInGlobal"] + "]").ToList();
            foreach (var src in other.Where(t => !t.Item1.EndsWith("SeparatorItem")).Select(t => (string)t.Item2["imageSrc"]).Where(s => !numbers.Contains(s)))
            {
                b.GetBytes(src, out var type);
                Assert.Equal("image/gif", type);
            }
        }

        [Fact]
        public void QuickFormattingTurnsTheStylesOfItsCssFileIntoStyleButtonsGroupedByTag()
        {
            b.Get(Page);
            var qf = Creates("Obout.Ajax.UI.HTMLEditor.QF.QuickFormatting").Single();
            Assert.Equal(new[] { "span/", "span/red", "h1/", "h1/big", "p/", "p/note" }, Buttons(qf).Select(t => t.Item2["tagName"] + "/" + t.Item2["className"]));
            Assert.Equal(new[] { "none", "Red text", "none", "Big header", "none", "Note" },
                Buttons(qf).Select(t => Regex.Match(b.Html, "id=\"" + t.Item3 + "\"[^>]*>\\s*<span[^>]*>([^<]*)<").Groups[1].Value));
            Assert.Contains("<span style=\"color:red;\">Red text</span>", b.Html);
            Assert.Contains(">Quick formatting</div>", b.Html);
            Assert.Equal("/App_Obout/HTMLEditor/CSS/quickformat.css", Create("Obout.Ajax.UI.HTMLEditor.EditorEditPanel", (string)Editor("Editor1").Item2["editPanel"]).Item1["additionalCSS"]);
        }

        [Fact]
        public void PopupHolderRendersPreloadedPopupsReturnsOnDemandOnesAndServesSeveralEditors()
        {
            b.Get(Page);
            var holder = Create("Obout.Ajax.UI.HTMLEditor.PopupHolder", P + "Holder").Item1;
            Assert.Equal(P + "Holder", Editor("Editor1").Item1["popupHolderID"]);
            Assert.Equal(P + "Holder", Editor("Editor2").Item1["popupHolderID"]);
            Assert.NotEqual(P + "Holder", Editor("Editor3").Item1["popupHolderID"]);
            Assert.All(Toolbar("Editor2", "topToolbar").Where(t => t.Item2.ContainsKey("popupHolderId")), t => Assert.Equal(P + "Holder", t.Item2["popupHolderId"]));
            // preloaded: in the holder's element (before the first editor)
            foreach (var type in new[] { "ColorPickerPopup", "SpecialCharacters", "Icons" })
            {
                int at = b.Html.IndexOf("id=\"" + Creates("Obout.Ajax.UI.HTMLEditor.Popups." + type).Single().Item3 + "\"");
                Assert.InRange(at, b.Html.IndexOf("id=\"" + P + "Holder\""), b.Html.IndexOf("id=\"" + P + "Editor1\""));
            }
            // on demand: the holder's request returns the popup in a page of its own
            var link = ((string)holder["popups"]).Split('}').First(p => p.Contains("Popups.LinkProperties,"));
            string owner = Regex.Match(link, "ownerClientID: '([^']+)'").Groups[1].Value, id = owner + "_popup";
            var req = new HttpRequestMessage(HttpMethod.Post, Page) { Content = new FormUrlEncodedContent(new Dictionary<string, string> {
                ["__OAT_POPUPHOLDER_CLIENTID"] = P + "Holder", ["__OAT_POPUPHOLDER_LPCL"] = Regex.Match(link, "className: '([^']+)'").Groups[1].Value,
                ["__OAT_POPUPHOLDER_LPDD"] = "", ["__OAT_POPUPHOLDER_SMID"] = (string)holder["scriptManagerId"], ["__OAT_POPUPHOLDER_UPID"] = owner,
                ["__OAT_POPUPHOLDER_LPID"] = id, ["__OAT_POPUPHOLDER_UICulture"] = "", ["__OAT_POPUPHOLDER_PARAMS"] = "" }) };
            b.Send(req);
            Assert.Matches("<div id=\"" + owner + "\">\\s*<div id=\"" + id + "\" class=\"oae_popup\"", b.Html);
            Assert.Contains("URL Link properties", b.Html);
            var popup = Create("Obout.Ajax.UI.HTMLEditor.Popups.LinkProperties", id).Item1;
            Assert.Subset(new HashSet<string>(((Dictionary<string, object>)popup["registeredHandlers"]).Keys), new HashSet<string> { "OK", "Cancel", "Close" });
            Assert.Equal(id, Creates("Obout.Ajax.UI.HTMLEditor.Popups.BrowseButton").Single().Item1["ownerPopupClientID"]);
            Assert.DoesNotContain("form1", b.Html);
        }

        [Fact]
        public void TextsComeFromTheCulturesResourceFileWhenThereIsOneElseEnglish()
        {
            string Get(string language)
            {
                var req = new HttpRequestMessage(HttpMethod.Get, Page);
                req.Headers.Add("Accept-Language", language);
                b.Send(req);
                return Tag(Toolbar("Editor1", "topToolbar").Single(t => t.Item1.EndsWith(".Bold")).Item3);
            }
            string UseVerb() => (string)Creates("Obout.Ajax.UI.HTMLEditor.DesignPanel")[0].Item1["useVerb"];
            Assert.Contains("title=\"Gras\"", Get("fr-FR"));
            Assert.Contains(">Envoyer</div>", b.Html);
            Assert.Contains(">Mise en forme rapide</div>", b.Html);
            Assert.Equal("Utilisez {0}", UseVerb());
            Assert.Contains("title=\"Bold\"", Get("de-DE"));
            Assert.Contains(">Submit</div>", b.Html);
            Assert.Equal("Use {0}", UseVerb());
        }

        [Fact]
        public void EveryScriptStyleAndImageTheEditorPageNamesIsServed()
        {
            b.Get(Page);
            var page = b.Html;
            var urls = Regex.Matches(page, "(/(?:Web|Script)Resource\\.axd\\?[^\"\\\\]+)").Cast<Match>()
                .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value.Replace("\\u0026", "&"))).Distinct().ToList();
            Assert.True(urls.Count > 40);
            foreach (var url in urls)
                Assert.NotEmpty(b.GetBytes(url, out _));
            // the client types the descriptors name are defined by the scripts
            var scripts = string.Concat(urls.Where(u => u.StartsWith("/ScriptResource")).Select(u => b.Get(u)));
            foreach (var type in Regex.Matches(page, "\\$create\\((Obout\\.Ajax\\.UI\\.HTMLEditor\\.[\\w.]+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct())
                Assert.Contains("'" + type.Substring(type.LastIndexOf('.') + 1) + "'", scripts);
        }

        [Fact]
        public void ToolbarsNameTheirButtonsSoThatEachButtonIsCreatedOnItsOwnElement()
        {
            b.Get(Page);
            var ids = new List<string>();
            foreach (var type in new[] { "EditorTopToolbar", "EditorBottomToolbar", "ContextMenu.ContextMenu", "QF.QuickFormatting" })
                foreach (var toolbar in Creates("Obout.Ajax.UI.HTMLEditor." + type))
                    ids.AddRange(Buttons(toolbar).Select(t => t.Item3));
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.All(ids, id => Assert.Contains("id=\"" + id + "\"", b.Html));
            Assert.Equal(2, ids.Count(id => id.EndsWith("_FixedForeColor")));
        }

        [Fact]
        public void PopupHolderSendsChangingOnLoadUnderItsOwnNameAndAnswersUnknownPopups()
        {
            b.Get(Page);
            var holder = Create("Obout.Ajax.UI.HTMLEditor.PopupHolder", P + "Holder").Item1;
            Assert.Equal(true, holder["changingOnLoad"]);
            Assert.False(holder.ContainsKey("keepPaternity"));
            // a popup type that is not there
            var req = new HttpRequestMessage(HttpMethod.Post, Page) { Content = new FormUrlEncodedContent(new Dictionary<string, string> {
                ["__OAT_POPUPHOLDER_CLIENTID"] = P + "Holder", ["__OAT_POPUPHOLDER_LPCL"] = "No.Such.Popup" }) };
            Assert.Equal(HttpStatusCode.InternalServerError, b.Send(req).StatusCode);
            Assert.Contains("&#39;No.Such.Popup&#39; not found", b.Html);
        }
    }
}
