using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class EasyMenuTests
    {
        const string Page = "EasyMenu/Default.aspx", P = "ctl00_ContentPlaceHolder1_";
        readonly Browser b;
        public EasyMenuTests(SiteFixture site) { b = new Browser(site); }

        // one menu's markup, from its style sheet link to its init script
        static string Menu(string html, string id) =>
            Regex.Match(html, "<link[^>]*/><div id=\"" + P + id + "\".*?</script>", RegexOptions.Singleline).Value;

        [Fact]
        public void RendersItemsAndSeparatorsHorizontallyAndVerticallyWithIconsAndClasses()
        {
            var html = b.Get(Page);
            var m1 = Menu(html, "menu1");
            Assert.Contains("WebResource.axd", m1.Substring(0, m1.IndexOf("<div")));
            Assert.Contains("</table></td><td><table", m1);
            Assert.DoesNotContain("</tr><tr>", m1);
            Assert.Contains("class=\"easyMenuSeparator\" type=\"MenuSeparator\"", m1);
            Assert.Contains("<td class=\"easyMenuItemIconCell\"><img src=\"/EasyMenu/icon.gif\" alt=\"\" /></td><td class=\"easyMenuItemContentCell\">Examples</td>", m1);

            var m2 = Menu(html, "menu2");
            Assert.Contains("href=\"/EasyMenu/styles/style.css\" /><div id=\"" + P + "menu2\" class=\"menu\" style=\"width:220px\"", m2);
            Assert.Contains("</table></td></tr><tr><td><table", m2);
            Assert.Contains("class=\"item\" type=\"MenuItem\"", m2);
            Assert.Contains("<td class=\"cell\">Examples in a new window</td><td class=\"easyMenuItemIconCell\"><img src=\"/EasyMenu/icon.gif\"", m2);
            Assert.Contains("{'MenuItem':{'c':'item', 'c_o':'itemOver', 'c_c':'cell', 'c_c_o':'cellOver',", m2);
            Assert.Contains("'MenuSeparator':'default'", m2);
        }

        [Fact]
        public void ItemsAndSettingsSurviveAPostbackIncludingItemsAddedInCode()
        {
            b.Get(Page);
            var html = b.Post(Page, "ctl00$ContentPlaceHolder1$post", "x");
            var m2 = Menu(html, "menu2");
            Assert.Contains("id=\"" + P + "menu2_added\" class=\"item\" type=\"MenuItem\" autohidemenu=\"true\" OnClientClick=\"alert('never')\" disabled=\"disabled\"", m2);
            Assert.Contains("<td class=\"cell\">Added in code (disabled)</td><td class=\"easyMenuItemIconCell\"><img src=\"/EasyMenu/icon.gif\"", m2);
            Assert.Contains("url=\"/Default.aspx\" target=\"_blank\"", m2);
            Assert.Contains("'c_c':'cell'", m2);
            var m1 = Menu(html, "menu1");
            Assert.Contains("id=\"" + P + "menu1_hello\" class=\"easyMenuItem\" type=\"MenuItem\" OnClientClick=\"alert('Hello')\">", m1);
            // the button's handler enabled a markup item through the page's field
            Assert.Contains("id=\"" + P + "menu1_off\" class=\"easyMenuItem\" type=\"MenuItem\" autohidemenu=\"true\" OnClientClick=\"alert('never')\">", m1);
        }

        [Fact]
        public void PageCarriesTheClientScriptAndWhatAClickNeeds()
        {
            var html = b.Get(Page);
            var src = Regex.Match(html, "<script src=\"(/WebResource.axd[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&");
            var js = System.Text.Encoding.UTF8.GetString(b.GetBytes(src, out var type));
            Assert.Equal("text/javascript", type);
            Assert.Contains("function EasyMenu(id, classes)", js);
            var m1 = Menu(html, "menu1");
            Assert.Contains("new EasyMenu('" + P + "menu1', {'MenuItem':'default', 'MenuSeparator':'default'});", m1);
            Assert.Contains("id=\"" + P + "menu1_home\" class=\"easyMenuItem\" type=\"MenuItem\" autohidemenu=\"true\" url=\"/Default.aspx\">", m1);
        }
    }
}
