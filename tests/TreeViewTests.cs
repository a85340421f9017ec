using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Obout.Ajax.UI.TreeView;
using Xunit;

namespace Tests
{
    /// <summary>Part 004: the Tree (ASPTreeView/) and the SiteMap (SiteMap/) pages, sending what OboutTree.js sends.</summary>
    [Collection("site")]
    public class TreeViewTests
    {
        const string Page = "ASPTreeView/Default.aspx", Tree1 = "ctl00$ContentPlaceHolder1$Tree1", State = "ctl00_ContentPlaceHolder1_Tree1_ClientState";
        readonly Browser b;
        public TreeViewTests(SiteFixture site) { b = new Browser(site); }

        // A tree's nodes as text: "Parent(open children) Other[collapsed children]", "*" after a selected node.
        static string Outline(string html, string id)
        {
            int start = html.IndexOf("id=\"ctl00_ContentPlaceHolder1_" + id + "\"");
            html = html.Substring(start, html.IndexOf("</ul></div>", start) - start);
            var s = new StringBuilder();
            var open = new System.Collections.Generic.Stack<char>();
            foreach (Match m in Regex.Matches(html, "<ul class=\"obUl subnode\"( style=\"display:block\")?>|</ul>|<div class=\"node([^\"]*)\"[^>]*>.*?<span class=\"textcon[^>]*>(.*?)</span>"))
            {
                if (m.Value == "</ul>") s.Append(open.Pop());
                else if (m.Value.StartsWith("<ul")) { bool shown = m.Groups[1].Success; s.Append(shown ? '(' : '['); open.Push(shown ? ')' : ']'); }
                else s.Append(s.Length == 0 || "([".Contains(s[s.Length - 1]) ? "" : " ").Append(Regex.Replace(m.Groups[3].Value, "<[^>]*>", ""))
                        .Append(m.Groups[2].Value.Contains(" selected") ? "*" : "");
            }
            return s.ToString().Replace(")", ") ").Replace("]", "] ").Replace("  ", " ").Replace(" )", ")").Replace(" ]", "]").Trim();
        }

        string Outline(string id = "Tree1") => Outline(b.Html, id);

        // posts an event as the client does, then checks the page's log and the tree
        void Event(string argument, string log, string outline, string state = null)
        {
            b.Post(Page, "__EVENTTARGET", Tree1, "__EVENTARGUMENT", argument, State, state ?? b.Hidden()[State]);
            Assert.Contains(log, b.Html);
            if (outline != null) Assert.Equal(outline, Outline());
        }

        const string Start = "Fruits(Apple Pear) Links[Examples] On demand On postback Added in code";

        [Fact]
        public void TreeRendersDeclaredAndCodeAddedNodesWithTheirStylesAndItsClientComponent()
        {
            b.Get(Page);
            Assert.Equal(Start, Outline());
            Assert.Contains("<div id=\"ctl00_ContentPlaceHolder1_Tree1\" class=\"default\"><ul class=\"obUl line\"><li class=\"obLi top\"><div class=\"node fst root\"><span class=\"ic exp\"></span><span class=\"textcon\">Fruits</span></div>", b.Html);
            Assert.Contains("<li class=\"obLi bot\"><div class=\"node lst pear\"><span class=\"ic empty\"></span><span class=\"textcon leaf\">Pear</span></div>", b.Html);
            Assert.Contains("<span class=\"textcon leaf\"><a href=\"../Default.aspx\" target=\"_blank\">Examples</a></span>", b.Html);
            Assert.Contains("<div class=\"node lst root\"><span class=\"ic empty\"></span><img src=\"/ASPTreeView/node.gif\" alt=\"\" /><span class=\"textcon leaf\">Added in code</span>", b.Html);
            Assert.Contains("<div id=\"ctl00_ContentPlaceHolder1_FlatTree\" class=\"msdn\"><ul class=\"obUl\">", b.Html); // the msdn theme has no lines
            Assert.Contains("$create(Obout.Ajax.UI.TreeView.Tree, {\"evts\":\"[{}]\",\"props\":\"[{\\\"allowNodeEdit\\\":true,\\\"autoPostBackOnNodeSelect\\\":true,\\\"enableDragAndDrop\\\":true,"
                + "\\\"enableKeyBoardSupport\\\":true,\\\"nodeData\\\":[{\\\"Data\\\":{\\\"value\\\":\\\"fruits\\\"},\\\"Index\\\":\\\"0\\\"}", b.Html);
            Assert.Contains("\\\"nodeDropTargets\\\":[{\\\"clientId\\\":\\\"ctl00_ContentPlaceHolder1_FlatTree\\\",\\\"serverId\\\":\\\"FlatTree\\\",\\\"type\\\":0},"
                + "{\\\"clientId\\\":\\\"ctl00_ContentPlaceHolder1_Bin\\\",\\\"serverId\\\":\\\"Bin\\\",\\\"type\\\":2}]", b.Html);
            Assert.Contains("\"style\":\"[{\\\"leafNodeStyle\\\":{\\\"HoveredNodeCSS\\\":\\\"hover\\\",\\\"SelectedNodeCSS\\\":\\\"\\\",\\\"TextContainerCSS\\\":\\\"leaf\\\"}", b.Html);
            var css = Regex.Matches(b.Html, "<link href=\"(/WebResource.axd[^\"]+)\"").Cast<Match>().Select(m => b.Get(WebUtility.HtmlDecode(m.Groups[1].Value))).ToList();
            Assert.Equal(3, css.Count(c => c.Contains(".obUl.subnode { display: none; }")));
        }

        [Fact]
        public void TreeBindsToATableAndToTheSiteMapRaisingTreeNodeDataBound()
        {
            b.Get(Page);
            Assert.Equal("Europe[France] Asia[Japan]", Outline("FlatTree"));
            Assert.Equal(4, Regex.Matches(b.Html, "title=\"Bound from DataRowView\"").Count);
            // the current page's node is selected and its parents expanded
            Assert.Equal("Examples(Trees(Tree* SiteMap) Images[Captcha SmartImage] Uploads[FileUpload ProgressBar])", Outline("MapTree"));
            Assert.Contains("<span class=\"textcon\" title=\"Bound from SiteMapNode\"><a href=\"/ASPTreeView/Default.aspx\" target=\"\">Tree</a>", b.Html);
        }

        [Fact]
        public void ExpandAndSelectStateAndAddedAndRemovedNodesSurvivePostbacks()
        {
            b.Get(Page);
            b.Post(Page, State, "{\"Expanded\":[{\"Index\":\"0\",\"Value\":false},{\"Index\":\"1\",\"Value\":true}],\"OnDemandState\":null,"
                + "\"Selected\":[{\"Index\":\"0:1\",\"Value\":true}]}", "ctl00$ContentPlaceHolder1$Add", "Add node");
            Assert.Equal("Fruits[Apple Pear*(New node)] Links(Examples) On demand On postback Added in code", Outline());
            b.Post(Page, State, "{\"Expanded\":[],\"Selected\":[{\"Index\":\"0:0\",\"Value\":true}]}", "ctl00$ContentPlaceHolder1$Remove", "Remove selected");
            Assert.Equal("Fruits[Pear(New node)] Links(Examples) On demand On postback Added in code", Outline());
            b.Post(Page);
            Assert.Equal("Fruits[Pear(New node)] Links(Examples) On demand On postback Added in code", Outline());
            Assert.Equal("Europe[France] Asia[Japan]", Outline("FlatTree")); // bound once, kept in view state
        }

        [Fact]
        public void PostbackEventsSelectExpandEditAndDropNodes()
        {
            b.Get(Page);
            Event("{\"type\":5,\"NodeIndex\":\"0:1\"}", "Selected Pear (value pear)", null);
            Event("{\"type\":4,\"NodeIndex\":\"3\"}", "Expanded On postback", null);
            Event("{\"type\":6,\"NodeIndex\":\"0:0\",\"NewText\":\"Quince\"}", "Edited Apple to Quince",
                "Fruits(Quince Pear*) Links[Examples] On demand On postback(On postback 1 On postback 2) Added in code");
            Event("{\"type\":0,\"sourceNodeIndex\":\"0:1\",\"targetNodeIndex\":\"1\"}", "Dropped Pear on Links",
                "Fruits(Quince) Links(Examples Pear*) On demand On postback(On postback 1 On postback 2) Added in code");
            // the text the user types is written as text
            Event("{\"type\":6,\"NodeIndex\":\"0:0\",\"NewText\":\"Tom & Jerry <3\"}", "Edited Quince to Tom & Jerry <3",
                "Fruits(Tom &amp; Jerry &lt;3) Links(Examples Pear*) On demand On postback(On postback 1 On postback 2) Added in code");
        }

        [Fact]
        public void EventArgumentsAreReadByTheirTypeAndNodeIndex()
        {
            b.Get(Page);
            // an edit the page handles (an empty text) keeps the old text; an index of no node raises nothing
            Event("{\"type\":6,\"NodeIndex\":\"0:0\",\"NewText\":\" \"}", "Edited Apple to  <", Start);
            Event("{\"type\":5,\"NodeIndex\":\"0:9\"}", "<span id=\"ctl00_ContentPlaceHolder1_Log\"></span>", Start);
            // a drop moves the nodes selected in the client state, to a node of another tree or ...
            Event("{\"type\":1,\"sourceNodeIndex\":\"0:0\",\"targetNodeIndex\":\"1\",\"targetControlId\":\"FlatTree\"}", "Dropped Apple on Asia",
                "Fruits(Pear) Links[Examples] On demand On postback Added in code", "{\"Selected\":[{\"Index\":\"0:0\",\"Value\":true}]}");
            Assert.Equal("Europe[France] Asia(Japan Apple*)", Outline("FlatTree"));
            // ... hands a drop on another control to the page (which removes the node)
            Event("{\"type\":2,\"sourceNodeIndex\":\"4\",\"targetControlId\":\"Bin\"}", "Dropped Added in code on Bin",
                "Fruits(Pear) Links[Examples] On demand On postback");
        }

        [Fact]
        public void CallbackNodesArePopulatedOnDemandAndKeptByTheClientState()
        {
            b.Get(Page);
            var reply = b.Callback(Page, Tree1, "{\"type\":3,\"NodeIndex\":\"2\",\"IsSelected\":false,\"OnDemandState\":[]}");
            var parts = Regex.Match(reply, "^\\d+\\|[^|]*(\\[.*\\])\\|-1\\|\\|(<li .*</li>)\\|(.+)$");
            Assert.True(parts.Success, reply);
            Assert.Equal("[{\"Data\":{\"expandMode\":2,\"value\":\"cb1\"},\"Index\":\"2:0\"},{\"Data\":{\"expandMode\":2,\"value\":\"cb2\"},\"Index\":\"2:1\"}]", parts.Groups[1].Value);
            Assert.Equal("On demand(On demand 1 On demand 2)", Outline("<div id=\"ctl00_ContentPlaceHolder1_X\"><ul>" + parts.Groups[2].Value + "</ul></div>", "X"));
            // a child of a populated node: the earlier answer's state rebuilds its parent first
            var state = "[{\"Index\":\"2\",\"Value\":\"" + parts.Groups[3].Value + "\"}]";
            b.Get(Page);
            reply = b.Callback(Page, Tree1, "{\"type\":3,\"NodeIndex\":\"2:1\",\"IsSelected\":true,\"OnDemandState\":" + state + "}",
                State, "{\"OnDemandState\":" + state + "}");
            Assert.Contains("|-1||<li class=\"obLi bot\"><div class=\"node lst selected\"><span class=\"ic exp\"></span><span class=\"textcon\">On demand 2</span>", reply);
            // the next postback takes the populated nodes from the client state
            b.Get(Page);
            b.Post(Page, State, "{\"Expanded\":[{\"Index\":\"2\",\"Value\":true}],\"OnDemandState\":" + state + "}");
            Assert.Equal("Fruits(Apple Pear) Links[Examples] On demand(On demand 1 On demand 2) On postback Added in code", Outline());
            b.Post(Page);
            Assert.Equal("Fruits(Apple Pear) Links[Examples] On demand(On demand 1 On demand 2) On postback Added in code", Outline());
        }

        [Fact]
        public void TheFirstCallbackOfAFreshSiteLeavesThePagesOpenBeforeItPostingBack()
        {
            using (var fresh = new SiteFixture(true))
            {
                Browser opened = new Browser(fresh), expanding = new Browser(fresh);
                opened.Get(Page);
                expanding.Get(Page);
                expanding.Callback(Page, Tree1, "{\"type\":3,\"NodeIndex\":\"2\",\"IsSelected\":false,\"OnDemandState\":[]}");
                Assert.DoesNotContain("Unable to validate data", opened.Post(Page, "ctl00$ContentPlaceHolder1$Add", "Add node"));
                Assert.Equal(Start + " New node", Outline(opened.Html, "Tree1"));
            }
        }

        [Fact]
        public void TreeFindsExpandsAndSelectsNodes()
        {
            var tree = new Tree { EnableMultiNodeSelection = true };
            Node a = new Node("A"), b1 = new Node("B"), c = new Node("C"), d = new Node("D");
            tree.Nodes.Add(a);
            tree.Nodes.Add(d);
            a.ChildNodes.Add(b1);
            b1.ChildNodes.Add(c);
            c.Value = "v";
            Assert.Same(c, tree.FindNodeByText("C"));
            Assert.Null(tree.FindNodeByText("c"));
            Assert.Same(c, tree.FindNode(n => n.Value == "v"));
            Assert.Null(tree.Nodes.FindNode(n => n.Text == "B", false));
            Assert.Same(b1, tree.Nodes.FindNode(n => n.Text == "B", true));
            Assert.Throws<ArgumentNullException>(() => tree.FindNode(null));
            tree.ExpandAll();
            Assert.True(a.Expanded && b1.Expanded && c.Expanded && d.Expanded);
            d.Selected = true;
            b1.Selected = true;
            Assert.Equal(new[] { b1, d }, tree.SelectedNodes);
            tree.EnableMultiNodeSelection = false; // keeps the last one selected
            Assert.Equal(new[] { d }, tree.SelectedNodes);
            Assert.Same(d, tree.SelectedNode);
            Assert.False(b1.Selected);
        }

        [Fact]
        public void ChildNodesOfANodeNotYetInATreeCanBeCleared()
        {
            var a = new Node("A");
            a.ChildNodes.Add(new Node("B"));
            a.ChildNodes.Clear();
            Assert.Empty(a.ChildNodes);
        }

        [Fact]
        public void SiteMapLaysOutOneExpandedTreePerTopLevelNodeInTheGivenColumns()
        {
            b.Get("SiteMap/Default.aspx");
            var rows = Regex.Matches(b.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "tree_0", "tree_1" }, Regex.Matches(rows[0], "id=\"ctl00_ContentPlaceHolder1_(tree_\\d)\" class=\"vista\"").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Matches("id=\"ctl00_ContentPlaceHolder1_tree_2\".*</div></td><td></td>\\s*$", rows[1]);
            Assert.Equal("Trees(Tree SiteMap)", Outline(b.Html, "tree_0"));
            Assert.Equal("Uploads(FileUpload ProgressBar)", Outline(b.Html, "tree_2"));
            Assert.Contains("$create(Obout.Ajax.UI.SiteMap.SiteMap, {\"innerTreeIds\":\"ctl00_ContentPlaceHolder1_tree_0;ctl00_ContentPlaceHolder1_tree_1;ctl00_ContentPlaceHolder1_tree_2\"}", b.Html);
            Assert.Contains("$create(Obout.Ajax.UI.SiteMap.SiteMapTree, {\"evts\":\"[{}]\",\"props\":\"[{\\\"images\\\":{\\\"expImg\\\":", b.Html);
        }
    }
}
