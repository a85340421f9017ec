using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Part 003: the ListBox on Combobox/Default.aspx, and what it takes from obout_Interface.</summary>
    [Collection("site")]
    public class OboutListBoxTests
    {
        const string Page = "Combobox/Default.aspx";
        readonly Browser b;
        public OboutListBoxTests(SiteFixture site) { b = new Browser(site); }

        // the fields the client script writes for a list box: its value and index hidden fields and its text box
        static string[] Pick(string list, string index, string value, string text)
        {
            string u = "ctl00$ContentPlaceHolder1$" + list, c = "ctl00_ContentPlaceHolder1_" + list;
            return new[] { u + "$" + u, value, u + "$ob_Cbo" + c + "SIS", index, u + "$ob_Cbo" + c + "TB", text };
        }

        // the fields as the page last rendered them, as a browser posts them back
        string[] Current(string list)
        {
            var f = Pick(list, "", "", "");
            for (int i = 0; i < f.Length; i += 2)
            {
                var tag = Regex.Match(b.Html, "<input[^>]*name=\"" + Regex.Escape(f[i]) + "\"[^>]*>").Value;
                f[i + 1] = System.Net.WebUtility.HtmlDecode(Regex.Match(tag, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            return f;
        }

        static string Result(string html) => Regex.Match(html, "Result\">([^<]*)<").Groups[1].Value;

        [Fact]
        public void RendersDeclaredAddedAndBoundItemsWithTheirTemplates()
        {
            var html = b.Get(Page);
            Assert.Contains("<li><b>Apple</b><i>a</i></li><li><b>Banana</b><i>b</i></li><li><b>Cherry</b><i>c</i></li><li><b>Date</b><i>d</i></li>", html);
            Assert.Contains("<span>Fruit</span>", html);
            Assert.Contains("<span>4 items</span>", html);
            Assert.Contains("<li><span>Red</span><span><em>Red</em> (r)</span><i>r</i></li>", html);
            Assert.Contains("<li><span>Blue</span><span><em>Blue</em> (b)</span><i>b</i></li>", html);
            // the client gets the items' indexes in text order: Blue, Green, Red
            Assert.Matches("ColorsSIS\",\"-1\".*,\\[2,1,0\\],false,\"\",false\\);", html);
        }

        [Fact]
        public void KeepsTheSelectionAndRaisesSelectedIndexChangedWhenItChanges()
        {
            b.Get(Page);
            // a click on Cherry posts back through the value field (AutoPostBack)
            var fields = Pick("Fruit", "2", "c", "Cherry").Concat(new[] { "__EVENTTARGET", Pick("Fruit", "", "", "")[0] }).ToArray();
            var html = b.Post(Page, fields);
            Assert.Equal("Fruit changed: 2 / c / Cherry. ", Result(html));

            html = b.Post(Page, Current("Fruit").Concat(new[] { "ctl00$ContentPlaceHolder1$Send", "Send" }).ToArray());
            Assert.Equal("", Result(html));
            Assert.Equal(Pick("Fruit", "2", "c", "Cherry"), Current("Fruit"));

            html = b.Post(Page, Current("Fruit").Concat(Pick("Colors", "0,2", "r,b", "Red,Blue")).Concat(new[] { "ctl00$ContentPlaceHolder1$Send", "Send" }).ToArray());
            Assert.Equal("Colors changed: 0,2 / r,b / Red,Blue. ", Result(html));
            Assert.Equal(Pick("Colors", "0,2", "r,b", "Red,Blue"), Current("Colors"));
        }

        [Fact]
        public void LoadsItemsOnDemandThroughTheCallback()
        {
            b.Get(Page);
            var result = b.Callback(Page, "ctl00$ContentPlaceHolder1$Cities", "{\"ItemsLoadedCount\":10,\"ItemsCount\":0}");
            var items = Regex.Matches(result, "<li><b>([^<]*)</b>").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(Enumerable.Range(10, 10).Select(i => "City " + i), items);
            Assert.Contains("<div>\n{\"ItemsLoadedCount\":20,\"ItemsCount\":25}\n</div>|", result.Replace("\r", ""));
        }

        [Fact]
        public void RaisesItemEventsPerItemAndRendersTheDetailInsideItsMaster()
        {
            var html = b.Get(Page);
            Assert.Contains("Colors: 3 items created, 3 bound.", html);
            // the detail list sits in the master's main container, and the master's client object knows it
            var master = html.IndexOf("CitiesMainContainer\"");
            var detail = html.IndexOf("Cities_StreetsMainContainer\"");
            Assert.True(master > 0 && detail > master, "detail after its master");
            Assert.DoesNotContain("<p>", html.Substring(master, detail - master));
            Assert.Contains("<li><b>Main Street</b><i>Main Street</i></li>", html);
            Assert.Contains(",false,\"ctl00_ContentPlaceHolder1_Cities_Streets\",false);", html);

            html = b.Post(Page, "ctl00$ContentPlaceHolder1$Send", "Send");
            Assert.Contains("Colors: 3 items created, 0 bound.", html);
        }

        [Fact]
        public void ACallbackRendersEachItemOnce()
        {
            b.Get(Page);
            var result = b.Callback(Page, "ctl00$ContentPlaceHolder1$Fruit", "{\"ItemsLoadedCount\":4,\"ItemsCount\":4}");
            Assert.Contains("<li><b>Apple</b><i>a</i></li><li><b>Banana</b>", result);
            Assert.Contains("<span>4 items</span>", result);
        }

        [Fact]
        public void InAPartialUpdateTheScriptsGoThroughMonosScriptManager()
        {
            b.Get(Page);
            var fields = Pick("Colors", "1", "g", "Green").Concat(new[] { "ctl00$ContentPlaceHolder1$Send", "Send" }).ToArray();
            var delta = b.AsyncPost(Page, "ctl00$ContentPlaceHolder1$ScriptManager1", "ctl00$ContentPlaceHolder1$Panel1|ctl00$ContentPlaceHolder1$Send", fields);
            Assert.Contains("|updatePanel|ctl00_ContentPlaceHolder1_Panel1|", delta);
            Assert.Contains("|scriptStartupBlock|ScriptContentNoTags|", delta);
            var startup = delta.Substring(delta.IndexOf("|scriptStartupBlock|ScriptContentNoTags|"));
            Assert.Contains("new Obout.ListBox(\"ctl00$ContentPlaceHolder1$Colors\"", startup);
            Assert.Equal(2, Regex.Matches(delta, @"\|scriptBlock\|ScriptPath\|/WebResource\.axd").Count);
        }

        [Fact]
        public void ServesTheScriptsAndStyleSheetTheListBoxNames()
        {
            var html = b.Get(Page);
            var css = Regex.Match(html, "<link href=\"([^\"]*)\" rel=\"stylesheet\"").Groups[1].Value.Replace("&amp;", "&");
            Assert.Contains(".ob_iLboICBC", b.Get(css));
            var scripts = Regex.Matches(html, "<script src=\"(/WebResource\\.axd[^\"]*)\"").Cast<Match>()
                .Select(m => b.Get(m.Groups[1].Value.Replace("&amp;", "&"))).ToList();
            Assert.Contains(scripts, s => s.Contains("Obout.ListBox = function") && s.Contains("calriTraJSLoaded"));
            Assert.Contains(scripts, s => s.Contains("browser's own JSON"));
        }
    }
}
