using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class ImageZoomTests
    {
        const string Page = "ImageZoom/Default.aspx";
        const string P = "ctl00_ContentPlaceHolder1_";
        static readonly string Images = Path.Combine(SiteFixture.Repo, "001_WebApplication1", "ImageZoom", "images");
        readonly Browser b;
        public ImageZoomTests(SiteFixture site) { b = new Browser(site); }

        byte[] Bytes(string url) => b.GetBytes(WebUtility.HtmlDecode(url), out _);

        static Bitmap Picture(byte[] data) => new Bitmap(new MemoryStream(data));

        Size SizeOf(string url) { using (var p = Picture(Bytes(url))) return p.Size; }

        // the thumbnail URLs of a control's entries, in page order
        static string[] Thumbs(string html, string control) =>
            Regex.Matches(html, "<img id=\"" + P + control + "_ImageZoom[^\"]*\" src=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        // the big image URLs the entries' client objects get
        static string[] Bigs(string html, string control) =>
            Regex.Matches(html, "new ImageZoom\\('" + P + control + "_ImageZoom[^']*','([^']+)'").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();

        // a size selector's options, the selected one in brackets
        static string[] Options(string html, string selector) =>
            Regex.Matches(Regex.Match(html, "<select name=\"[^\"]*\\$" + selector + "\".*?</select>", RegexOptions.Singleline).Value, "<option (selected=\"selected\" )?value=\"([^\"]*)\"")
                .Cast<Match>().Select(m => m.Groups[1].Success ? "[" + m.Groups[2].Value + "]" : m.Groups[2].Value).ToArray();

        static string Callback(Browser b, string argument)
        {
            b.Get(Page);
            var r = b.Callback(Page, "ctl00$ContentPlaceHolder1$callback", argument);
            return r.Substring(r.IndexOf(P + "callback||"));
        }

        [Fact]
        public void SingleImageShowsItsThumbnailAndServesItsBigImageWithTheWatermark()
        {
            var html = b.Get(Page);
            Assert.Equal(new Size(100, 75), SizeOf(Thumbs(html, "single").Single()));
            using (var big = Picture(Bytes(Bigs(html, "single").Single())))
            using (var original = new Bitmap(Path.Combine(Images, "01.jpg")))
            {
                Assert.Equal(original.Size, big.Size);
                int lighter = 0; // the text is drawn in half-transparent white from the centre on
                for (int x = 120; x < 200; x++)
                    for (int y = 92; y < 112; y++)
                        if (big.GetPixel(x, y).R - original.GetPixel(x, y).R > 20) lighter++;
                Assert.True(lighter > 100, "watermark pixels: " + lighter);
            }
            var script = Regex.Match(html, "<script src=\"([^\"]+)\" type=\"text/javascript\" ></script>").Groups[1].Value;
            Assert.Contains("function ImageZoom(id, bigImageUrl", b.Get(WebUtility.HtmlDecode(script)));
            Assert.Contains(P + "single_ImageZoomEntries=['" + P + "single_ImageZoom'];", html);
        }

        [Fact]
        public void GalleriesFromAFolderAndFromDataPageByPostbacksAndChangeSizes()
        {
            var first = b.Get(Page);
            Assert.Contains("<span> 1 to 2 of 5</span>", first);
            Assert.Contains("<span> 1 to 2 of 3</span>", first);
            Assert.Contains("<span class='oizDescription'>Two</span>", first);
            Assert.Equal(new[] { "[0X60]", "0X90", "0X0" }, Options(first, "data_ImageSizeSelector")); // the current sizes join the options
            Assert.Equal(new[] { "1", "[2]" }, Options(first, "data_PageSizeSelector"));

            var second = b.Post(Page, "__EVENTTARGET", "ctl00$ContentPlaceHolder1$folder$Page$Next");
            Assert.Contains("<span> 3 to 4 of 5</span>", second);
            Assert.Contains(">folder: page 2 (Next)</span>", second);
            Assert.Empty(Bigs(first, "folder").Intersect(Bigs(second, "folder")));
            Assert.Equal(2, Bigs(second, "folder").Length);

            b.Post(Page, "__EVENTTARGET", "ctl00$ContentPlaceHolder1$data$Page$Next");
            Assert.Contains("<span> 3 to 3 of 3</span>", b.Html);
            Assert.Contains("<span class='oizDescription'>Four</span>", b.Html);
            Assert.Contains(">data: page 2 (Next)</span>", b.Html);

            var selector = "ctl00$ContentPlaceHolder1$folder$Page$folder_PageSizeSelector";
            var all = b.Post(Page, "__EVENTTARGET", selector, selector, "5");
            Assert.Contains("<span> 1 to 5 of 5</span>", all);
            Assert.Equal(Directory.GetFiles(Images, "*.jpg").Select(f => "/ImageZoom/images/" + Path.GetFileName(f)).OrderBy(f => f), Bigs(all, "folder").OrderBy(f => f));

            selector = "ctl00$ContentPlaceHolder1$folder$Page$folder_ImageSizeSelector";
            var small = b.Post(Page, "__EVENTTARGET", selector, selector, "50X50");
            Assert.Equal(5, Thumbs(small, "folder").Length);
            Assert.Equal(new Size(50, 37), SizeOf(Thumbs(small, "folder")[0]));

            var cache = Directory.CreateDirectory(Path.Combine(Images, "IZ_cache")); // a read-only folder is a gallery too
            var attributes = File.GetAttributes(Images);
            File.SetAttributes(Images, attributes | FileAttributes.ReadOnly);
            try { Assert.Contains("<span> 1 to 2 of 5</span>", b.Get(Page)); }
            finally { File.SetAttributes(Images, attributes); cache.Delete(true); }
        }

        [Fact]
        public void CallbackModePagesAndSizesThroughTheCallback()
        {
            var html = b.Get(Page);
            var scripts = Regex.Matches(html, "<script src=\"([^\"]+)\" type=\"text/javascript\" ></script>").Cast<Match>().Select(m => b.Get(WebUtility.HtmlDecode(m.Groups[1].Value)));
            Assert.Contains(scripts, s => s.Contains("function IzCallBack(id)"));

            var next = Callback(b, "NextPage,1,100X75,2").Split(new[] { "||" }, System.StringSplitOptions.None);
            Assert.Equal(7, next.Length);
            Assert.Equal(new[] { "2", "3" }, next.Skip(5));
            Assert.Contains("<span> 3 to 4 of 5</span>", next[2]);
            Assert.Contains("<div class=\"ob_IZPBS\"><a id=\"" + P + "callback_Page_2\"", next[2]);
            Assert.Equal("var " + P + "callback_ImageZoomEntries=['" + P + "callback_ImageZoomEntry20','" + P + "callback_ImageZoomEntry21'];", next[4]);
            Assert.Contains("<img id=\"" + P + "callback_ImageZoomEntry20\"", next[1]);
            Assert.Contains("var " + P + "callback_ImageZoomEntry21 = new ImageZoom(", next[3]);

            var all = Callback(b, "PageSize,5,100X75");
            Assert.EndsWith("||1||1", all);
            Assert.Equal(5, Thumbs(all, "callback").Length);

            var big = Callback(b, "ImageSize,200X150,2");
            Assert.Equal(new Size(200, 150), SizeOf(Thumbs(big, "callback")[1]));
        }

        [Fact]
        public void FactoryResizesByWidthOrHeightServesOriginalsAndTheHandlerAnswersTheSameUrls()
        {
            var html = b.Get(Page);
            var thumb = Thumbs(html, "data")[0];
            Assert.StartsWith("/ImageZoom/ImageZoomHandler.ashx?oboutizf=", thumb);
            Assert.Equal(new Size(80, 60), SizeOf(thumb)); // ThumbnailWidth 0, ThumbnailHeight 60: by height
            Assert.Equal(new Size(80, 60), SizeOf(thumb.Replace("ImageZoomHandler.ashx", "Default.aspx")));
            Assert.Equal(new Size(200, 150), SizeOf(Bigs(html, "data")[0])); // BigImageSize Custom 200 x 150: by width
            Assert.Equal(new Size(100, 75), SizeOf(Thumbs(html, "folder")[0].Replace("Default.aspx", "ImageZoomHandler.ashx")));

            var selector = "ctl00$ContentPlaceHolder1$data$Page$data_ImageSizeSelector";
            var full = b.Post(Page, "__EVENTTARGET", selector, selector, "0X0");
            Assert.Equal(File.ReadAllBytes(Path.Combine(Images, "02.jpg")), Bytes(Thumbs(full, "data")[0]));

            // only the URLs a page built: not the same values written by another
            var made = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("f=/ImageZoom/images/01.jpg&h=50&w=50&rd=False&big=False&wm=&chf=&chk=&strm=False"));
            Assert.NotEqual(HttpStatusCode.OK, b.Send(new HttpRequestMessage(HttpMethod.Get, "/ImageZoom/ImageZoomHandler.ashx?oboutizf=" + WebUtility.UrlEncode(made))).StatusCode);
        }

        [Fact]
        public void FolderThumbnailsAreKeptInTheDiskCacheAndServedFromIt()
        {
            var cache = Path.Combine(Images, "IZ_cache");
            if (Directory.Exists(cache)) Directory.Delete(cache, true);
            var made = Bytes(Thumbs(b.Get(Page), "folder")[0]);
            var file = Directory.GetFiles(cache).Single();
            Assert.Equal(made, File.ReadAllBytes(file));
            File.Copy(Path.Combine(Images, "01.jpg"), file, true); // a cached file is served as it is
            Assert.Equal(new Size(240, 180), SizeOf(Thumbs(b.Get(Page), "folder")[0]));
            Directory.Delete(cache, true);
        }

        [Fact]
        public void ThumbnailUrlsSurviveNonAsciiNamesAndAPageQueryString()
        {
            var all = Callback(b, "PageSize,5,100X75");
            Assert.Contains("'/ImageZoom/images/море.jpg'", all);
            Assert.All(Thumbs(all, "callback"), t => Assert.Equal(new Size(100, 75), SizeOf(t)));
            var thumb = Thumbs(b.Get(Page + "?x=1"), "single")[0];
            Assert.StartsWith("/ImageZoom/Default.aspx?x=1&amp;oboutizf=", thumb);
            Assert.Equal(new Size(100, 75), SizeOf(thumb));
        }

        [Fact]
        public void EntryIdsAreTheIdsInTheEntryArraysAndNoneReplacesTheClientConstructor()
        {
            var html = b.Get(Page);
            foreach (var control in new[] { "single", "folder", "data", "callback" })
            {
                var ids = Regex.Matches(html, "<img id=\"(" + P + control + "_ImageZoom[^\"]*)\" src=").Cast<Match>().Select(m => "'" + m.Groups[1].Value + "'");
                Assert.Contains("var " + P + control + "_ImageZoomEntries=[" + string.Join(",", ids) + "];", html);
            }
            Assert.DoesNotMatch("var ImageZoom\\b", html);
        }

        [Fact]
        public void CallbackPagerLinksCallTheClientObjectAndCarryOneHref()
        {
            var links = Regex.Matches(b.Get(Page), "<a id=\"" + P + "callback_Page_[^\"]*\"[^>]*>").Cast<Match>().Select(m => m.Value).ToArray();
            Assert.Equal(5, links.Length); // Last, Next, pages 1-3
            Assert.All(links, l => Assert.Single(Regex.Matches(l, " href=")));
            Assert.All(links, l => Assert.Matches(" onclick=\"" + P + "callback\\.(LastPage\\(\\)|NextPage\\(\\)|page\\([123]\\));return false;\"", l));
        }

        [Fact]
        public void NextPageStopsAtThePageCountOfTheSentPageSize()
        {
            Assert.EndsWith("||3||3", Callback(b, "NextPage,2,100X75,2"));
            Assert.EndsWith("||3||3", Callback(b, "NextPage,3,100X75,2"));
        }
    }
}
