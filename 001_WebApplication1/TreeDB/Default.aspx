<%@ Page Title="TreeDB" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.TreeView" TagPrefix="obout" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="System.Configuration" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.Data.Common" %>
<%@ Import Namespace="Obout.Ajax.UI.TreeView" %>
<%@ Import Namespace="Obout.Tree_DB" %>
<script runat="server">
    // The tree is kept in the table "tree" of App_Data/TreeDB.db (web.config: connection string TreeDB, provider
    // TreeDBProvider), made from App_Data/TreeDB.sql when missing. The table's root row stands for the tree's hidden
    // root: the rows below it are shown, and TreeDB takes "root_" as its id. Each change is stored by TreeDB.
    static readonly ConnectionStringSettings Db = ConfigurationManager.ConnectionStrings["TreeDB"];

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        DbProviderFactory factory = DbProviderFactories.GetFactory(Db.ProviderName);
        bool made = File.Exists(Server.MapPath("~/App_Data/TreeDB.db"));
        using (DbConnection c = factory.CreateConnection())
        {
            c.ConnectionString = Db.ConnectionString;
            c.Open();
            DbCommand cmd = factory.CreateCommand();
            cmd.Connection = c;
            if (!made)
            {
                cmd.CommandText = File.ReadAllText(Server.MapPath("~/App_Data/TreeDB.sql"));
                cmd.ExecuteNonQuery();
            }
            cmd.CommandText = "SELECT NodeID, NULLIF(ParentID, (SELECT NodeID FROM tree WHERE ParentID IS NULL)) AS ParentID, NodeHTML"
                + " FROM tree WHERE ParentID IS NOT NULL ORDER BY NodePosition";
            DataTable table = new DataTable();
            foreach (string column in new string[] { "NodeID", "ParentID", "NodeHTML" }) table.Columns.Add(column);
            table.Load(cmd.ExecuteReader());
            Tree1.DataSource = table;
            Tree1.DataBind();
        }
    }

    // one TreeDB call; nodes keep their places among their siblings (NodePosition)
    static void Save(TreeDB.EventTypes type, string id, string parentId, string text)
    {
        TreeDB db = new TreeDB(Db.ProviderName, Db.ConnectionString);
        db.KeepNodePosition = true;
        db.Fields[TreeDB.StandardFields.NodePosition].SetProperties("NodePosition", "numeric");
        db.Fields[TreeDB.StandardFields.ID].Value = id;
        db.Fields[TreeDB.StandardFields.ParentID].Value = parentId;
        db.Fields[TreeDB.StandardFields.HTMLValue].Value = text;
        db.ExecuteEvent(type);
    }

    void Edited(object sender, NodeEditingEventArgs e) { Save(TreeDB.EventTypes.Edit, e.Node.Value, "", e.NewValue); }

    void Dropped(object sender, NodeDropEventArgs e) { Save(TreeDB.EventTypes.UpdateLevel, e.SourceNode.Value, e.TargetNode.Value, ""); }

    void Add_Click(object sender, EventArgs e)
    {
        Node parent = Tree1.SelectedNode, node = new Node(NewText.Text);
        node.Value = Guid.NewGuid().ToString("N");
        Save(TreeDB.EventTypes.Add, node.Value, parent == null ? "root_" : parent.Value, node.Text);
        (parent == null ? Tree1.Nodes : parent.ChildNodes).Add(node);
        if (parent != null) parent.Expanded = true;
    }

    void Remove_Click(object sender, EventArgs e)
    {
        Node node = Tree1.SelectedNode;
        if (node == null) return;
        Save(TreeDB.EventTypes.Remove, node.Value, "", "");
        node.Parent.ChildNodes.Remove(node);
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>TreeDB</h2>
    <p>The tree is stored in a table: double-click a node to edit it, drag it onto another node to move it, or add a node
        under the selected one (at the top when none is selected) and remove the selected node. Reload the page to see the stored tree.</p>
    <obout:Tree ID="Tree1" runat="server" AllowNodeEdit="true" EnableDragAndDrop="true" OnTreeNodeEdited="Edited" OnTreeNodeDrop="Dropped">
        <DataBindings>
            <obout:NodeBinding DataSourceColumnID="NodeID" DataSourceColumnParentID="ParentID" TextField="NodeHTML" ValueField="NodeID" Expanded="true" />
        </DataBindings>
    </obout:Tree>
    <asp:TextBox ID="NewText" runat="server" Text="New node" />
    <asp:Button ID="Add" runat="server" Text="Add" OnClick="Add_Click" />
    <asp:Button ID="Remove" runat="server" Text="Remove selected" OnClick="Remove_Click" />
</asp:Content>
