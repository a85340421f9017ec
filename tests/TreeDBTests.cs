using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Obout.Tree_DB;
using Xunit;
using F = Obout.Tree_DB.TreeDB.StandardFields;
using E = Obout.Tree_DB.TreeDB.EventTypes;

namespace Tests
{
    /// <summary>Part 002: TreeDB's jobs on a temporary SQLite file made from the site's App_Data/TreeDB.sql, through the
    /// stand-in provider TreeDBProvider (tests/App.config).</summary>
    public class TreeDBTests : IDisposable
    {
        readonly string file = Path.GetTempFileName();
        string Connection => "Data Source=" + file;

        public TreeDBTests()
        {
            Sql(File.ReadAllText(Path.Combine(SiteFixture.Repo, "001_WebApplication1/App_Data/TreeDB.sql")));
        }

        public void Dispose() { File.Delete(file); }

        // runs SQL through the provider; the first column of a query's rows
        string Sql(string sql, string id = null)
        {
            var factory = DbProviderFactories.GetFactory("TreeDBProvider");
            using (var c = factory.CreateConnection())
            {
                c.ConnectionString = Connection;
                c.Open();
                var cmd = factory.CreateCommand();
                cmd.Connection = c;
                cmd.CommandText = sql;
                if (id != null)
                {
                    var p = cmd.CreateParameter();
                    p.ParameterName = "@id";
                    p.Value = id;
                    cmd.Parameters.Add(p);
                }
                var rows = new List<string>();
                using (var r = cmd.ExecuteReader())
                    while (r.Read()) rows.Add(r[0].ToString());
                return string.Join(", ", rows);
            }
        }

        // the rows as "id<parent level@position", in id order
        string Rows() => Sql("SELECT NodeID || '<' || IFNULL(ParentID, '') || ' ' || NodeLevel || '@' || NodePosition FROM tree ORDER BY NodeID");

        TreeDB Db(bool keepPosition = true)
        {
            var db = new TreeDB("TreeDBProvider", Connection) { KeepNodePosition = keepPosition };
            db.Fields[F.NodePosition].SetProperties("NodePosition", "numeric");
            return db;
        }

        string Run(E type, string id, string parent = "", string text = "", TreeDB db = null)
        {
            db = db ?? Db();
            db.Fields[F.ID].Value = id;
            db.Fields[F.ParentID].Value = parent;
            db.Fields[F.HTMLValue].Value = text;
            return db.ExecuteEvent(type);
        }

        // root > a > b > c, root > d
        void Tree()
        {
            Run(E.Add, "a", "root_");
            Run(E.Add, "b", "a");
            Run(E.Add, "c", "b");
            Run(E.Add, "d", "root_");
        }

        [Fact]
        public void AddTakesLevelAndPositionFromTheParent()
        {
            Tree();
            Assert.Equal("1", Run(E.Add, "e", "root_", "E"));
            Assert.Equal("a<root 1@0, b<a 2@0, c<b 3@0, d<root 1@1, e<root 1@2, root< 0@0", Rows());
            Assert.Equal("E", Sql("SELECT NodeHTML FROM tree WHERE NodeID = @id", "e"));
        }

        [Fact]
        public void EditStoresTheNewText()
        {
            Tree();
            var db = Db();
            db.Fields[F.HTMLValue].SetProperties("NodeHTML", "unicode"); // N'...' literals
            Assert.Equal("1", Run(E.Edit, "b", text: "L'été", db: db));
            Assert.Equal("L'été", Sql("SELECT NodeHTML FROM tree WHERE NodeID = @id", "b"));
        }

        [Fact]
        public void RemoveDeletesTheNodeWithAllItsDescendantsAndClosesTheGap()
        {
            Tree();
            Run(E.Add, "e", "root_");
            Assert.Equal("1", Run(E.Remove, "a"));
            Assert.Equal("d<root 1@0, e<root 1@1, root< 0@0", Rows());
        }

        [Fact]
        public void UpdateLevelMovesTheNodeLastUnderItsNewParentAndItsSubtreeFollows()
        {
            Tree();
            Assert.Equal("1", Run(E.UpdateLevel, "b", "root_"));
            Assert.Equal("a<root 1@0, b<root 1@2, c<b 2@0, d<root 1@1, root< 0@0", Rows());
            Assert.Equal("1", Run(E.UpdateLevel, "a", "c"));
            Assert.Equal("a<c 3@0, b<root 1@1, c<b 2@0, d<root 1@0, root< 0@0", Rows());
        }

        [Fact]
        public void MoveNodeSwapsTheNodeWithTheGivenSiblingWhenPositionsAreKept()
        {
            Tree();
            Assert.Equal("1", Run(E.MoveNode, "a", "d", db: Db(false)));
            Assert.Equal("a<root 1@0, b<a 2@0, c<b 3@0, d<root 1@1, root< 0@0", Rows());
            Assert.Equal("1", Run(E.MoveNode, "a", "d"));
            Assert.Equal("a<root 1@1, b<a 2@0, c<b 3@0, d<root 1@0, root< 0@0", Rows());
        }

        [Fact]
        public void TestConnectionNamesWhatIsWrong()
        {
            Assert.Equal("Connection is OK.", Db().TestConnection());
            var db = Db();
            db.ConnectionString = "Data Source=" + file + ".missing/t.db";
            Assert.StartsWith("Incorrect connection string.\n", db.TestConnection());
            db = Db();
            db.TableName = "trees";
            Assert.Equal("Wrong table name in the \"TableName\" method. <br />", db.TestConnection());
            db = Db();
            db.Fields[F.Level].SetProperties("NodeLevel", "numeric");
            Assert.Equal("Wrong field type in the \"FieldName_LevelIndex\" method. <br />", db.TestConnection());
            db = Db();
            db.Fields[F.Expanded].SetProperties("Open", "text");
            Assert.Equal("Wrong field name in the \"FieldName_Expanded\" method. <br />", db.TestConnection());
        }
    }

    /// <summary>Part 002's example page (TreeDB/): a Tree whose changes TreeDB stores, shown again on a new request.</summary>
    [Collection("site")]
    public class TreeDBPageTests
    {
        const string Page = "TreeDB/Default.aspx", P = "ctl00$ContentPlaceHolder1$", State = "ctl00_ContentPlaceHolder1_Tree1_ClientState";
        readonly Browser b;
        public TreeDBPageTests(SiteFixture site) { b = new Browser(site); }

        // each node's text with its index ("i:j:k"), as the page's tree shows them
        Dictionary<string, string> Nodes()
        {
            int start = b.Html.IndexOf("id=\"ctl00_ContentPlaceHolder1_Tree1\"");
            var nodes = new Dictionary<string, string>();
            var path = new List<int>();
            foreach (Match m in Regex.Matches(b.Html.Substring(start, b.Html.IndexOf(P + "NewText", start) - start), "<ul[^>]*>|</ul>|<span class=\"textcon[^\"]*\">(.*?)</span>"))
                if (m.Value.StartsWith("<ul")) path.Add(-1);
                else if (m.Value == "</ul>") path.RemoveAt(path.Count - 1);
                else { path[path.Count - 1]++; nodes[m.Groups[1].Value] = string.Join(":", path); }
            return nodes;
        }

        string Selected(params string[] indexes) => "{\"Selected\":[" + string.Join(",", indexes) + "]}";
        string Select(string text, bool on = true) => "{\"Index\":\"" + Nodes()[text] + "\",\"Value\":" + (on ? "true" : "false") + "}";

        [Fact]
        public void PageStoresAddedEditedMovedAndRemovedNodes()
        {
            string x = "x" + Guid.NewGuid().ToString("N"), y = "y" + x, z = "z" + x;
            b.Get(Page);
            b.Post(Page, P + "NewText", x, P + "Add", "Add"); // at the top: nothing selected
            b.Post(Page, P + "NewText", z, P + "Add", "Add");
            b.Post(Page, State, Selected(Select(x)), P + "NewText", y, P + "Add", "Add");
            b.Post(Page, "__EVENTTARGET", P + "Tree1", "__EVENTARGUMENT", "{\"type\":6,\"NodeIndex\":\"" + Nodes()[y] + "\",\"NewText\":\"" + y + "!\"}");
            b.Post(Page, State, Selected(Select(x, false), Select(z)),
                "__EVENTTARGET", P + "Tree1", "__EVENTARGUMENT", "{\"type\":0,\"sourceNodeIndex\":\"" + Nodes()[z] + "\",\"targetNodeIndex\":\"" + Nodes()[y + "!"] + "\"}");
            b.Get(Page);
            var stored = Nodes();
            Assert.DoesNotContain(y, stored.Keys);
            Assert.Equal(stored[x] + ":0", stored[y + "!"]);
            Assert.Equal(stored[x] + ":0:0", stored[z]);
            b.Post(Page, State, Selected(Select(x)), P + "Remove", "Remove selected");
            b.Get(Page);
            Assert.Contains("class=\"obUl line\"", b.Html);
            Assert.DoesNotContain(x, b.Html);
        }
    }

    /// <summary>Under Mono, a test that starts System.Web's configuration first makes it read every section of this
    /// domain, without App.config: the provider table is read before any test runs.</summary>
    static class ProviderTable
    {
        [ModuleInitializer]
        internal static void Read() => DbProviderFactories.GetFactoryClasses();
    }
}

namespace System.Runtime.CompilerServices
{
    sealed class ModuleInitializerAttribute : Attribute { }
}
