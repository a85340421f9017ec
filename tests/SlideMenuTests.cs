using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class SlideMenuTests
    {
        const string Page = "SlideMenu/Default.aspx";
        readonly Browser b;
        public SlideMenuTests(SiteFixture site) { b = new Browser(site); }

        [Fact]
        public void MenusRenderFromMarkupCodeAndXmlWithTheirScriptAndStyleSheet()
        {
            var html = b.Get(Page);
            Assert.Contains("<div id=\"menuMarkup\" style=\"visibility:hidden;\"><div id=\"mp1\"><a href=\"\" title=\"\"></a>Fruit</div><div id=\"__mp1\"><div id=\"mc1\"", html);
            Assert.Contains("<div id=\"menuCode\" style=\"visibility:hidden;\"><div id=\"cp1\"><a href=\"\" title=\"\"></a>Added in code</div><div id=\"__cp1\"><div id=\"cc1\">First child</div>", html);
            Assert.Contains("<div id=\"__xp1\"><div id=\"xc1\"><a href=\"../Default.aspx\"><div><img id=\"__ixc1\" />Examples</div></a></div>", html);
            Assert.Contains("new SlideMenu(\"menuXml\", null, 10, false, \"SMParent\"", html);
            Assert.Contains("\"styles/basic/parent.gif\"", html);

            var script = Regex.Match(html, "<script type=\"text/javascript\" src=\"([^\"]+)\"></script><script type=\"text/javascript\">try \\{var oboutSMmenuCode").Groups[1].Value;
            Assert.Contains("SlideMenu.prototype.buildMenu", b.Get(System.Net.WebUtility.HtmlDecode(script)));
            var css = Regex.Match(html, "<link type =\"text/css\" href=\"(/WebResource[^\"]+)\"").Groups[1].Value;
            Assert.Contains(".SMParent", b.Get(css));
        }

        [Fact]
        public void SelectionAndCodeItemsSurvivePostbacks()
        {
            b.Get(Page);
            b.Post(Page, "h_menuMarkup", "mc2");
            Assert.Contains("new SlideMenu(\"menuMarkup\", \"mc2\",", b.Html);
            b.Post(Page); // the hidden field comes back empty: the selection stays
            Assert.Contains("new SlideMenu(\"menuMarkup\", \"mc2\",", b.Html);
            Assert.Contains("<div id=\"cc1\">First child</div>", b.Html);
            b.Post(Page, "h_menuMarkup", "-1");
            Assert.Contains("new SlideMenu(\"menuMarkup\", null,", b.Html);
        }

        [Fact]
        public void ChildPostbackRaisesItsClickEvent()
        {
            var target = Regex.Match(b.Get(Page), "<div id=\"mc2\" onclick=\"__doPostBack\\('([^']+)','mc2'\\)").Groups[1].Value;
            b.Post(Page, "__EVENTTARGET", target, "__EVENTARGUMENT", "mc2", "h_menuMarkup", "mc2");
            Assert.Contains(">Clicked mc2, selected mc2</span>", b.Html);
        }

        [Fact]
        public void MenuInAnUpdatePanelComesBackWithItsScriptsRegistered()
        {
            b.Get(Page);
            var delta = b.AsyncPost(Page, "ctl00$ContentPlaceHolder1$sm1", "ctl00$ContentPlaceHolder1$up1|ctl00$ContentPlaceHolder1$refresh",
                "ctl00$ContentPlaceHolder1$refresh", "Partial update", "h_menuMarkup", "mc1");
            Assert.Contains("|updatePanel|ctl00_ContentPlaceHolder1_up1|", delta);
            Assert.Contains("<div id=\"menuMarkup\" style=\"visibility:hidden;\">", delta);
            var blocks = string.Join("\n", Regex.Matches(delta, @"\|scriptStartupBlock\|ScriptContentWithTags\|([^|]*)\|").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("\"src\":\"/WebResource.axd?d=", blocks);
            Assert.Contains("new SlideMenu(\\\"menuMarkup\\\", \\\"mc1\\\"", blocks);
            Assert.Contains("f_menuMarkup();", blocks);
            Assert.DoesNotMatch("&(amp|lt|gt);", blocks); // Mono hands the scripts over as XML text: no entity may reach the browser
        }

        [Fact]
        public void MenuInACallbackPanelOfAnAlriLiaPageCarriesItsScriptsInline()
        {
            b.Get(Page);
            var req = new HttpRequestMessage(HttpMethod.Post, Page) { Content = new StringContent("<ob_post eventname=\"UpdateAllPanels\"></ob_post>", Encoding.UTF8, "text/xml") };
            req.Headers.Add("OBPostReq", "true");
            b.Send(req);
            Assert.StartsWith("<pbres>", b.Html);
            Assert.Contains("ob_post_updatePanel(response.content,\"cbp1\",true,true,req_id);", b.Html);
            Assert.Contains("<div id=\"menuXml\" style=\"visibility:hidden;\"><div id=\"xp1\">", b.Html);
            Assert.Contains("<![CDATA[try {var oboutSMmenuXml = new SlideMenu(\"menuXml\"", b.Html);
        }

        [Fact]
        public void AnItemInsertedAfterAnotherIsFoundByItsId()
        {
            var items = new DrameTec.SlideMenu.SlideMenuItems();
            items.Add(new DrameTec.SlideMenu.Parent { ID = "p1" });
            items.Add(new DrameTec.SlideMenu.Parent { ID = "p2" });
            items.InsertItemAt("p1", new DrameTec.SlideMenu.Child { ID = "c1" });
            Assert.Same(items[1], items["c1"]);
        }
    }
}
