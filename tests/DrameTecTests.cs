using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Part 005: the alriLia page AJAXPage/Default.aspx (AllowCSRFCheck on), called as DrameTec.Script.js calls it.
    [Collection("site")]
    public class DrameTecTests
    {
        const string Page = "AJAXPage/Default.aspx";
        readonly Browser b;
        public DrameTecTests(SiteFixture site) { b = new Browser(site); }

        // a call of a page method: <ob_post> XML with the OBPostReq header and the CSRF token as cookie and header
        string Call(string method, string pars = "", string suffix = "", string token = "t0k", bool cookie = true)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, Page)
            { Content = new StringContent("<ob_post eventname=\"" + method + "\">" + pars + "</ob_post>", Encoding.UTF8, "text/xml") };
            req.Headers.Add("OBPostReq", "true");
            req.Headers.Add("OBPostCookie" + suffix, token);
            if (cookie) req.Headers.Add("Cookie", "OBPostCookie" + suffix + "=t0k");
            b.Send(req);
            Assert.StartsWith("<pbres>", b.Html);
            Assert.EndsWith("</pbres>", b.Html);
            return b.Html;
        }

        static string P(string name, string value) => "<param name=\"" + name + "\"><![CDATA[" + value + "]]></param>";

        [Fact]
        public void CallsAPageMethodWithTypedParametersAndGetsItsValue()
        {
            var r = Call("Hello", P("name", "Bob") + P("n", "41") + "<param name=\"tags\"><c><i><![CDATA[a]]></i><i><![CDATA[b]]></i></c></param>");
            Assert.Contains("<data type=\"s\"><![CDATA[Hello Bob 42 a+b]]></data>", r);
        }

        [Fact]
        public void AnObjectWithANullMemberIsTakenAsAnArgument()
        {
            // Hello('Bob', 41, {a: null}): the client writes the null member as an empty item
            var r = Call("Hello", P("name", "Bob") + P("n", "41") + "<param name=\"tags\"><c><i name=\"a\"></i></c></param>");
            Assert.Contains("<data type=\"s\"><![CDATA[Hello Bob 42 ]]></data>", r);
        }

        [Fact]
        public void GetScriptServesAStubPerJSVisibleMethod()
        {
            var res = b.Send(new HttpRequestMessage(HttpMethod.Get, Page + "?getScript=1"));
            Assert.Equal("text/javascript", res.Content.Headers.ContentType.MediaType);
            Assert.Equal("function Hello(){return ob_post_sp(\"Hello\",[\"name\",\"n\",\"tags\"],arguments);};", b.Html);
        }

        [Fact]
        public void ThePageLoadsTheClientLibraryWithItsSettings()
        {
            var html = b.Get(Page);
            Assert.Contains("src='Default.aspx?getScript=", html);
            Assert.Contains("new ob_post_Constructor(\"Default.aspx\",true,false,120000,true);", html);
            var js = b.Get(System.Net.WebUtility.HtmlDecode(Regex.Match(html, "src='(/WebResource.axd[^']*)'").Groups[1].Value));
            Assert.Contains("function ob_post_Constructor(", js);
            Assert.Contains("function ob_post_sp(", js);
            Assert.Contains("function ob_post_updatePanel(", js);
        }

        [Fact]
        public void UpdatePanelAndUpdateAllPanelsReRenderPanelsWithTheirScripts()
        {
            Assert.Contains("<div  style=\"display:none;\" id=\"cp1_Loading\">Loading...</div>", b.Get(Page));
            var one = Call("UpdatePanel", P("panelId", "cp1") + P("containerId", "cp1"), "cp1");
            Assert.Contains("ob_post_updatePanel(response.content,\"cp1\",true,true,req_id)", one);
            Assert.Contains("<span id=\"ran\"></span>            <span id=\"obpb_script\"></span>", one);
            Assert.Contains("<s><![CDATA[t]]></s><c><s><![CDATA[]]></s><s><![CDATA[]]></s><s><![CDATA[document.getElementById(\"ran\").innerHTML = \"its script ran\";]]></s></c>", one);
            Assert.DoesNotContain("\"cp2\"", one);
            var all = Call("UpdateAllPanels");
            Assert.Contains("ob_post_updatePanel(response.content,\"cp1\"", all);
            Assert.Contains("ob_post_updatePanel(response.content,\"cp2\"", all);
        }

        [Fact]
        public void ServerCommandsReachTheBrowser()
        {
            Assert.Contains("alert(\"Hi\");ob_post_setValue(\"Text1\", \"Hi\");", Call("Commands", P("text", "Hi")));
            Assert.Contains("window.open(\"../Default.aspx\", \"examples\", \"\")", Call("Open"));
            var ask = Call("Ask");
            Assert.Contains("window.confirm(\"Delete it?\")", ask);
            Assert.Contains("ob_post.post(null, \"Delete\", response.funcToExec);response.allowReturn=false;", ask);
            Assert.Contains("<![CDATA[deleted]]>", Call("Delete", P("response", "true")));
            Assert.Contains("ob_post_createTimer(\"clock\",\"ob_post.post(null, 'Tick',function(r){", Call("StartClock"));
            Assert.Contains("ob_post_cancelTimer(\"clock\")", Call("StopClock"));
            // Response.End() in the called method ends the callback: nothing of the page follows the XML
            var go = Call("Go");
            Assert.Contains("document.location.href=response.content;", go);
            Assert.Contains("<![CDATA[../Default.aspx]]>", go);
        }

        [Fact]
        public void AFormPostedIntoAPanelIsAPostbackThatUpdatesThePanel()
        {
            b.Get(Page);
            var f = b.Hidden();
            f["ctl00$ContentPlaceHolder1$Name"] = "Ann";
            f["ctl00$ContentPlaceHolder1$Greet"] = "Greet";
            f["ob_post_callbackPanelId"] = "cp2";
            var req = new HttpRequestMessage(HttpMethod.Post, Page) { Content = new FormUrlEncodedContent(f) };
            foreach (var h in new[] { "OBPostReq", "OBPostFormReq" }) req.Headers.Add(h, "true");
            req.Headers.Add("OBPostCookie", "t0k");
            req.Headers.Add("Cookie", "OBPostCookie=t0k");
            b.Send(req);
            Assert.StartsWith("<pbres>", b.Html);
            Assert.Contains("ob_post_updatePanel(response.content,\"cp2\",true,true,req_id)", b.Html);
            Assert.Contains("<span id=\"ctl00_ContentPlaceHolder1_Greeting\">Hello Ann</span>", b.Html);
        }

        [Fact]
        public void CallsWithoutTheMatchingTokenGetTheCsrfError()
        {
            const string csrf = "<s><![CDATA[CSRFException]]></s>";
            Assert.Contains(csrf, Call("Tick", cookie: false));
            Assert.Contains(csrf, Call("Tick", token: "other"));
            Assert.Contains(csrf, Call("UpdatePanel", P("panelId", "cp1") + P("containerId", "cp1")));
            Assert.DoesNotContain(csrf, Call("Tick"));
        }

        [Fact]
        public void ErrorsOfTheServerReachTheClient()
        {
            const string thrown = "ob_post_ThrowException(response.content[0], response.content[1]);";
            var fail = Call("Fail");
            Assert.Contains(thrown, fail);
            Assert.Contains("<c><s><![CDATA[InvalidOperationException]]></s><s><![CDATA[Something failed]]></s></c>", fail);
            Assert.Contains("<s><![CDATA[ServerMethodNotImplemented]]></s><s><![CDATA[Could not find a method named 'Nope'.]]></s>", Call("Nope"));
            Assert.Contains("Parameter 'n' should be Int32.", Call("Hello", P("name", "Bob") + P("n", "x")));
        }

        [Fact]
        public void CookiesWithoutExpiryAreEchoedAsBrowserSessionCookies()
        {
            Assert.Matches("ob_post_createCookie\\(\"ASP.NET_SessionId\", \"\\w+\", \"\"\\);", Call("Tick"));
        }

        [Fact]
        public void AnUpdatePanelAsyncPostbackIsLeftToAspNetAjax()
        {
            b.Get(Page);
            var delta = b.AsyncPost(Page, "ctl00$ContentPlaceHolder1$ScriptManager1", "ctl00$ContentPlaceHolder1$up1|ctl00$ContentPlaceHolder1$Count",
                "ctl00$ContentPlaceHolder1$Count", "Count");
            Assert.Contains("|updatePanel|ctl00_ContentPlaceHolder1_up1|", delta);
            Assert.Contains("<span id=\"ctl00_ContentPlaceHolder1_Clicks\">1</span>", delta);
            Assert.EndsWith("|pageTitle||AJAXPage|", delta);
        }
    }
}
