using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class WebApplication1Tests
    {
        readonly Browser b;
        public WebApplication1Tests(SiteFixture site) { b = new Browser(site); }

        // the names of the row text boxes, in page order: 4 INF boxes, then 50 ItemDetailC quantity boxes
        string[] Boxes()
        {
            var ms = Regex.Matches(b.Get("WebForm1.aspx"), "<input type=\"text\"[^>]* name=\"([^\"]+)\"[^>]*validateFloatKeyPress");
            var names = new string[ms.Count];
            for (int i = 0; i < ms.Count; i++) names[i] = ms[i].Groups[1].Value;
            return names;
        }

        [Fact]
        public void InfBoxEchoesItsTextEncodedInAPartialUpdate()
        {
            var box = Boxes()[1];
            var delta = b.AsyncPost("WebForm1.aspx", "ScriptManager1", "upnl|" + box, box, "<b>", "__EVENTTARGET", box);
            Assert.Contains("|updatePanel|upnl|", delta);
            Assert.Contains("<span>&lt;b&gt;</span>", delta);
        }

        [Theory]
        [InlineData("3", ">30</span>")]
        [InlineData("3 pcs", ">0</span>")]  // no number: no quantity, not an error page
        public void ItemDetailRowComputesQuantityTimesRate(string quantity, string total)
        {
            var qty = Boxes()[4];
            var delta = b.AsyncPost("WebForm1.aspx", "ScriptManager1", "upnl|" + qty, qty, quantity, "__EVENTTARGET", qty);
            Assert.Contains("|updatePanel|upnl|", delta);
            Assert.Matches(total, delta);
        }

        [Fact]
        public void Button1WritesTheInfLabelsAndButton2ChangesNothing()
        {
            var boxes = Boxes();
            b.AsyncPost("WebForm1.aspx", "ScriptManager1", "upnl|" + boxes[0], boxes[0], "1.5", "__EVENTTARGET", boxes[0]);
            b.AsyncPost("WebForm1.aspx", "ScriptManager1", "upnl|" + boxes[2], boxes[0], "1.5", boxes[2], "x", "__EVENTTARGET", boxes[2]);
            var page = b.Post("WebForm1.aspx", boxes[0], "1.5", boxes[2], "x", "Button1", "Button1");
            Assert.StartsWith("1.5x", page);
            var again = b.Post("WebForm1.aspx", boxes[0], "1.5", boxes[2], "x", "Button2", "Button2");
            Assert.StartsWith("<!DOCTYPE", again.TrimStart());
            Assert.Contains("<span>1.5</span>", again);
            Assert.Contains("<span>x</span>", again);
        }

        [Fact]
        public void EveryKindOfPageTellsTheBrowserItsUtf8OnceSoThatPostsComeBackAsTyped()
        {
            // the start page, the row page, a page on the master, a Scheduler template (its callbacks' page)
            foreach (var page in new[] { "Default.aspx", "WebForm1.aspx", "Combobox/Default.aspx", "Scheduler/styles/default/Main.aspx" })
                Assert.Single(Regex.Matches(b.Get(page), "<meta [^>]*charset=utf-8"));
        }

        [Fact]
        public void RowBoxesKeyFilterRunsBeforeMonosOwnKeyHandler()
        {
            // browsers keep the first of the two onkeypress attributes, so the page runs the filter for its text boxes,
            // which are all row boxes, itself
            var html = b.Get("WebForm1.aspx");
            Assert.Equal(Regex.Matches(html, "<input type=\"text\"").Count, Boxes().Length);
            Assert.Matches("document.addEventListener\\('keypress', function \\(evt\\) \\{\\s*if \\(evt.target.type == 'text' && !validateFloatKeyPress\\(evt.target, evt\\)\\) evt.preventDefault\\(\\);\\s*\\}, true\\)", html);
        }
    }
}
