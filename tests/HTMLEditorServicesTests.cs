using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Part 004: the services of the HTML editor's popup holder (galleries, thumbnails, uploads, document import,
    /// spell check) on the Editor example page, and the FileManager example.</summary>
    [Collection("site")]
    public class HTMLEditorServicesTests
    {
        const string Page = "Editor/Default.aspx", Holder = "?__OAT_POPUPHOLDER_CLIENTID=ctl00_ContentPlaceHolder1_Holder";
        const string Images = "/App_Obout/HTMLEditor/ImageGallery/", Documents = "/App_Obout/HTMLEditor/DocumentsGallery/users_documents/";
        static readonly string Site = Path.Combine(SiteFixture.Repo, "001_WebApplication1");
        readonly Browser b;
        readonly string page;
        public HTMLEditorServicesTests(SiteFixture site) { b = new Browser(site); page = b.Get(Page); }

        // a popup type as the holder names it to its client
        string Type(string name, string html = null) => Regex.Match(html ?? page, "className: \\\\u0027(Obout\\.Ajax\\.UI\\.HTMLEditor\\.Popups\\." + name + ", [^\\\\]*)").Groups[1].Value;
        string OnFly(string type, string query = "", string on = Page) => b.Get(on + Holder + "&__OAT_POPUPHOLDER_ONFLY=" + Uri.EscapeDataString(Type(type, on == Page ? null : b.Get(on))) + query);
        string Action(string type, string query = "") => Page + Holder + "&__OAT_POPUPHOLDER_FORMACTION=" + Uri.EscapeDataString(Type(type)) + query;
        string Alert() => Regex.Match(b.Html, "alert\\(\"((?:[^\"\\\\]|\\\\.)*)\"\\)").Groups[1].Value;
        static string Local(string url) => Path.Combine(Site, url.TrimStart('/'));

        [Fact]
        public void EachGalleryListsItsFoldersAndFilesWithTheirSizesAndDescriptions()
        {
            var expected = new Dictionary<string, string>
            {
                ["ImageBrowser"] = Images + "sample.png\" ,tooltip:\"A sample image\" ,width:\"200\" ,height:\"120\"",
                ["FlashBrowser"] = "users_flashs/sample.swf\" ,tooltip:\"\" ,width:\"550\" ,height:\"400\"",
                ["MediaBrowser"] = "users_medias/sample.avi\" ,tooltip:\"\" ,width:\"\" ,height:\"\"",
                ["FlashVideoBrowser"] = "users_flashvideos/sample.flv\"",
                ["FileBrowser"] = Documents + "sample.txt\"",
                ["UrlBrowser"] = "/Default.aspx\" ,tooltip:\"The examples\"",
                ["ImportDocumentPopup"] = Documents + "sample.html\"",
            };
            foreach (var gallery in expected)
            {
                OnFly(gallery.Key, "", gallery.Key == "FileBrowser" ? "FileManager/Default.aspx" : Page);
                Assert.Matches("BrowseInformation.push\\(\\{url:\"[^\"]*" + Regex.Escape(gallery.Value), b.Html);
                Assert.Contains("parent.iframeLoaded(window)", b.Html);
            }
            // the managed folder is a folder entry of the tree; the preview tells the image's size and description
            OnFly("ImageBrowser");
            Assert.Contains("BrowseInformation.push({url:\"" + Images + "users_images/\", isFolder: true});", b.Html);
            Assert.Contains(">users_images</a>", b.Html);
            OnFly("ImageBrowser", "&PREVIEW=" + Images + "sample.png");
            Assert.Matches("Width:</td><td[^>]*><b>200</b>[\\s\\S]*Height:</td><td[^>]*><b>120</b>[\\s\\S]*<br />A sample image</div>", b.Html);
            Assert.Contains("parent.previewIframeLoaded(window)", b.Html);
        }

        [Fact]
        public void AnEmptyDescriptionFileGivesNoDescription()
        {
            string file = Images + "users_images/red.png";
            File.WriteAllText(Local(file + ".description"), "");
            try
            {
                OnFly("ImageBrowser");
                Assert.Contains(file + "\" ,tooltip:\"\" ,width:\"40\" ,height:\"30\"", b.Html);
                OnFly("ImageBrowser", "&PREVIEW=" + file);
                Assert.Matches("Width:</td><td[^>]*><b>40</b>", b.Html);
            }
            finally
            {
                File.Delete(Local(file + ".description"));
            }
        }

        [Fact]
        public void FoldersAreAddedAndFilesDeletedInsideManagedFoldersOnly()
        {
            string folder = Images + "users_images/added";
            try
            {
                OnFly("ImageBrowser", "&cmd=addfolder&url=" + folder);
                Assert.Equal("Folder 'added' created successfully", Alert());
                Assert.True(Directory.Exists(Local(folder)));
                Assert.Contains("{url:\"" + folder + "/\", isFolder: true}", b.Html);
                OnFly("ImageBrowser", "&cmd=del&url=" + folder + "/");
                Assert.Equal("'added' deleted successfully", Alert());
                Assert.False(Directory.Exists(Local(folder)));
                // outside the managed folder: refused, with nothing changed
                OnFly("ImageBrowser", "&cmd=del&url=" + Images + "sample.png");
                Assert.EndsWith("Exception: Invalid file/folder name!", Alert());
                Assert.True(File.Exists(Local(Images + "sample.png")));
                OnFly("ImageBrowser", "&cmd=addfolder&url=" + Images + "added");
                Assert.EndsWith("Exception: Invalid file/folder name!", Alert());
                Assert.False(Directory.Exists(Local(Images + "added")));
            }
            finally
            {
                foreach (var d in new[] { folder, Images + "added" })
                    if (Directory.Exists(Local(d))) Directory.Delete(Local(d), true);
            }
        }

        [Fact]
        public void ThumbnailIsTheImageScaledToAtMost100By100AndNothingForAMissingFile()
        {
            Size Thumbnail(string file)
            {
                var data = b.GetBytes(Page + "?__OAT_POPUPHOLDER_ONFLYPREVIEWIMAGE=" + file + "&__OAT_POPUPHOLDER_IMAGEBROWSERTYPE=" + Uri.EscapeDataString(Type("ImageBrowser")), out string type);
                Assert.Equal("image/gif", type);
                if (data.Length == 0) return Size.Empty;
                using (var image = Image.FromStream(new MemoryStream(data))) return image.Size;
            }
            Assert.Equal(new Size(100, 60), Thumbnail(Images + "sample.png"));
            Assert.Equal(new Size(40, 30), Thumbnail(Images + "users_images/red.png"));
            Assert.Equal(Size.Empty, Thumbnail(Images + "missing.png"));
        }

        [Fact]
        public void UploadStoresTheFileWithItsDescriptionAndRefusesAnExtensionNotAllowed()
        {
            string folder = Images + "users_images/", png = File.ReadAllText(Local(folder + "red.png"));
            b.Html = ""; // the upload form holds the file, the folder and the description only
            try
            {
                b.PostFile(Action("ImageBrowser"), "location", "uploaded.png", File.ReadAllBytes(Local(folder + "red.png")), "folder", folder, "description", "Uploaded here");
                Assert.Equal("'uploaded.png' uploaded successfully", Alert());
                Assert.Contains("parent.__stopIt__(\"uploaded.png\")", b.Html);
                Assert.Equal(png, File.ReadAllText(Local(folder + "uploaded.png")));
                Assert.Equal("Uploaded here", File.ReadAllText(Local(folder + "uploaded.png.description")));
                OnFly("ImageBrowser");
                Assert.Contains("uploaded.png\" ,tooltip:\"Uploaded here\" ,width:\"40\" ,height:\"30\"", b.Html);
                b.Html = "";
                b.PostFile(Action("ImageBrowser"), "location", "page.aspx", new byte[] { 60, 37 }, "folder", folder, "description", "");
                Assert.Equal("Incorrect file extension", Alert());
                Assert.Contains("parent.__stopIt__(\"\")", b.Html);
                Assert.False(File.Exists(Local(folder + "page.aspx")));
            }
            finally
            {
                foreach (var f in new[] { "uploaded.png", "uploaded.png.description", "page.aspx" })
                    File.Delete(Local(folder + f));
            }
        }

        [Fact]
        public void ImportedDocumentsComeBackAsHtmlForTheEditor()
        {
            string Import(string file) =>
                Regex.Match(b.Get(Action("ImportDocumentPopup", "&url=" + Documents + file)), "<div id='ImportDocumentPopupAnswer'>(.*)</div>", RegexOptions.Singleline).Groups[1].Value;
            Assert.Equal("Hello from a text file.<br />Second line: 1 &lt; 2 &amp; more.<br />", Import("sample.txt"));
            Assert.Equal("<style>p{color:navy}</style><p>Hello from an <b>HTML</b> file.</p>", Import("sample.html"));
            File.WriteAllText(Local(Documents + "scripts.html"), "<html><head><style>p{color:navy}</style><title>T</title><style>b{color:red}</style><script>a()</script></head>\n" +
                "<body><p>Kept</p><script>b()</script></body></html>");
            try { Assert.Equal("<style>p{color:navy}</style><style>b{color:red}</style><p>Kept</p>", Import("scripts.html")); }
            finally { File.Delete(Local(Documents + "scripts.html")); }
            Assert.Equal("", Import("missing.txt"));
            Assert.StartsWith("ImportDocument: not found file", Alert());
        }

        [Fact]
        public void SpellCheckReportsMisspelledWordsWithSuggestionsUntilTheyAreAddedToTheUserDictionary()
        {
            string dictionaries = Path.Combine(Site, "App_Obout", "SpellChecker", "Dictionaries") + "/", user = "tests-user.dic";
            string Check(string text) => b.Post(Action("SpellCheckPopup"), "dictionaries_path", dictionaries, "userfile", user, "dictionaries", "en-US.dic",
                "diclangs", "[English(US)]", "maxsugg", "5", "customonserver", "true", "text", text);
            try
            {
                Check("The wrld is &lt;b&gt;round&lt;/b&gt;, Zorblax!");
                var words = Regex.Match(b.Html, "var SpellCheckResult = \\{\"words\":\\{(.*)\\},\"missing\":\\[\\]\\};</script>").Groups[1].Value;
                Assert.StartsWith("\"wrld\":[", words);
                Assert.Contains("\"world\"", words);
                Assert.Contains("\"Zorblax\":[", words);
                Assert.Equal(2, Regex.Matches(words, ":\\[").Count);
                b.Post(Action("SpellCheckPopup"), "dictionaries_path", dictionaries, "userfile", user, "addword", "Zorblax", "addedmessage", "'{0}' is added");
                Assert.Equal("'Zorblax' is added", b.Html);
                Check("The wrld is round, Zorblax!");
                Assert.DoesNotContain("Zorblax", b.Html);
                Assert.Contains("\"wrld\":[", b.Html);
            }
            finally
            {
                File.Delete(dictionaries + user);
            }
        }

        [Fact]
        public void FileManagerTakesThePickedFileOnThePostbackAndRaisesPostBack()
        {
            const string fm = "FileManager/Default.aspx", id = "ctl00_ContentPlaceHolder1_File1";
            b.Get(fm);
            Assert.Contains("$create(Obout.Ajax.UI.FileManager.FileManager, {\"autoPostBack\":true,", b.Html);
            Assert.Contains("\"relatedPopupClassName\":\"Obout.Ajax.UI.HTMLEditor.Popups.FileBrowser\"", b.Html);
            Assert.Contains("Obout.Ajax.UI.HTMLEditor.Popups.FileBrowser, obout_Ajax_UI", b.Html);
            var start = b.Html;
            string Picked() => Regex.Match(b.Html, "<span id=\"ctl00_ContentPlaceHolder1_Picked\">([^<]*)</span>").Groups[1].Value;
            // the client's auto postback
            b.Post(fm, "__EVENTTARGET", "ctl00$ContentPlaceHolder1$File1", "ctl00$ContentPlaceHolder1$File1", Documents + "sample.txt", id + "_title", "A text",
                id + "_width", "1", id + "_height", "2", id + "_picked", "1", id + "_autoposted", "1");
            Assert.Equal("True " + Documents + "sample.txt &#39;A text&#39; 1x2", Picked());
            // any other postback
            b.Html = start;
            b.Post(fm, "ctl00$ContentPlaceHolder1$File1", "/x.doc", id + "_picked", "");
            Assert.Equal("False /x.doc &#39;&#39; x", Picked());
        }
    }
}
