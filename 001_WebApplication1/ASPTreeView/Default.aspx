<%@ Page Title="Tree" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.TreeView" TagPrefix="obout" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="Obout.Ajax.UI.TreeView" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        Tree1.Nodes.Add(new Node("Added in code", "~/ASPTreeView/node.gif"));
        DataTable table = new DataTable();
        table.Columns.Add("id", typeof(int));
        table.Columns.Add("parentId", typeof(int));
        table.Columns.Add("text");
        table.Rows.Add(1, null, "Europe");
        table.Rows.Add(2, 1, "France");
        table.Rows.Add(3, null, "Asia");
        table.Rows.Add(4, 3, "Japan");
        FlatTree.DataSource = table;
        FlatTree.DataBind();
    }

    void Bound(object sender, NodeEventArgs e) { e.Node.Tooltip = "Bound from " + e.Node.DataItem.GetType().Name; }

    void Selected(object sender, NodeEventArgs e) { Log.Text = "Selected " + e.Node.Text + " (value " + Tree1.SelectedValue + ")"; }

    void Expanded(object sender, NodeEventArgs e)
    {
        if (e.Node.ChildNodes.Count == 0)
            for (int i = 1; i <= 2; i++)
            {
                Node child = new Node(e.Node.Text + " " + i);
                child.Value = e.Node.Value + i;
                child.ExpandMode = e.Node.ExpandMode;
                e.Node.ChildNodes.Add(child);
            }
        Log.Text = "Expanded " + e.Node.Text;
    }

    // an empty text is refused
    void Edited(object sender, NodeEditingEventArgs e)
    {
        e.Handled = e.NewValue.Trim().Length == 0;
        Log.Text = "Edited " + e.Node.Text + " to " + e.NewValue;
    }

    // dropped on the bin: removed
    void Dropped(object sender, NodeDropEventArgs e)
    {
        if (e.TargetControl == Bin)
            e.SourceNode.Parent.ChildNodes.Remove(e.SourceNode);
        Log.Text = "Dropped " + e.SourceNode.Text + " on " + (e.TargetNode != null ? e.TargetNode.Text : e.TargetControl.ID);
    }

    void Add_Click(object sender, EventArgs e)
    {
        Node parent = Tree1.SelectedNode;
        (parent == null ? Tree1.Nodes : parent.ChildNodes).Add(new Node("New node"));
        if (parent != null) parent.Expanded = true;
    }

    void Remove_Click(object sender, EventArgs e)
    {
        Node node = Tree1.SelectedNode;
        if (node != null) node.Parent.ChildNodes.Remove(node);
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>Tree</h2>
    <p>Click to select, double-click to edit, drag to move (onto a node, the table tree or the bin); in the focused tree,
        the arrow keys move and expand, Enter selects.</p>
    <obout:Tree ID="Tree1" runat="server" AllowNodeEdit="true" EnableDragAndDrop="true" EnableKeyBoardSupport="true" NodeDropTargets="FlatTree;Bin"
        OnSelectedTreeNodeChanged="Selected" OnTreeNodeExpanded="Expanded" OnTreeNodeEdited="Edited" OnTreeNodeDrop="Dropped">
        <RootNodeStyle NodeCSS="root" />
        <LeafNodeStyle TextContainerCSS="leaf" HoveredNodeCSS="hover" />
        <Nodes>
            <obout:Node Text="Fruits" Value="fruits" Expanded="true">
                <obout:Node Text="Apple" Value="apple" />
                <obout:Node Text="Pear" Value="pear" CssClass="pear" />
            </obout:Node>
            <obout:Node Text="Links" Value="links">
                <obout:Node Text="Examples" NavigateUrl="~/Default.aspx" Target="_blank" />
            </obout:Node>
            <obout:Node Text="On demand" Value="cb" ExpandMode="ServerSideCallback" />
            <obout:Node Text="On postback" Value="pb" ExpandMode="ServerSide" />
        </Nodes>
    </obout:Tree>
    <asp:Button ID="Add" runat="server" Text="Add node" OnClick="Add_Click" />
    <asp:Button ID="Remove" runat="server" Text="Remove selected" OnClick="Remove_Click" />
    <asp:Panel ID="Bin" runat="server" BorderStyle="Dashed" BorderWidth="1" Width="120">Bin</asp:Panel>
    <p><asp:Label ID="Log" runat="server" EnableViewState="false" /></p>
    <h3>Bound to a table (id / parentId)</h3>
    <obout:Tree ID="FlatTree" runat="server" CssClass="msdn" OnTreeNodeDataBound="Bound">
        <DataBindings>
            <obout:NodeBinding DataSourceColumnID="id" DataSourceColumnParentID="parentId" TextField="text" ValueField="id" />
        </DataBindings>
    </obout:Tree>
    <h3>Bound to the site map</h3>
    <asp:SiteMapDataSource ID="Map" runat="server" SiteMapProvider="Examples" />
    <obout:Tree ID="MapTree" runat="server" DataSourceID="Map" CssClass="vista" OnTreeNodeDataBound="Bound" />
</asp:Content>
