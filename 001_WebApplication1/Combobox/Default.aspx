<%@ Page Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Title="ListBox" %>
<%@ Register Assembly="obout_ListBox" Namespace="Obout.ListBox" TagPrefix="obout" %>
<script runat="server">
    int created, bound;

    protected void Page_Init(object sender, EventArgs e)
    {
        Fruit.Items.Add(new Obout.ListBox.ListBoxItem("Date", "d"));
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Colors.DataSource = new[] { new { Name = "Red", Code = "r" }, new { Name = "Green", Code = "g" }, new { Name = "Blue", Code = "b" } };
            Colors.DataBind();
        }
    }

    protected void Changed(object sender, Obout.ListBox.ListBoxItemEventArgs e)
    {
        var lb = (Obout.ListBox.ListBox)sender;
        Result.Text += lb.ID + " changed: " + (lb.SelectionMode == ListSelectionMode.Single ? lb.SelectedIndex.ToString() : lb.SelectedIndexes)
            + " / " + Server.HtmlEncode(lb.SelectedValue) + " / " + Server.HtmlEncode(lb.SelectedText) + ". ";
    }

    protected void Created(object sender, Obout.ListBox.ListBoxItemEventArgs e) { created++; }

    protected void Bound(object sender, Obout.ListBox.ListBoxItemEventArgs e) { bound++; }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        Counts.Text = "Colors: " + created + " items created, " + bound + " bound.";
    }

    protected void LoadingItems(object sender, Obout.ListBox.ListBoxLoadingItemsEventArgs e)
    {
        e.ItemsCount = 25;
        int last = Math.Min(e.ItemsLoadedCount + 10, e.ItemsCount);
        for (int i = e.ItemsLoadedCount; i < last; i++)
            Cities.Items.Add(new Obout.ListBox.ListBoxItem("City " + i, i.ToString()));
        e.ItemsLoadedCount = last;
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>ListBox</h2>
    <p>Single selection, posts back on change (declared items and one added in code):</p>
    <obout:ListBox ID="Fruit" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Changed">
        <HeaderTemplate>Fruit</HeaderTemplate>
        <FooterTemplate><%# Container.ItemsCount %> items</FooterTemplate>
        <Items>
            <obout:ListBoxItem Text="Apple" Value="a" />
            <obout:ListBoxItem Text="Banana" Value="b" />
            <obout:ListBoxItem Text="Cherry" Value="c" />
        </Items>
    </obout:ListBox>
    <asp:UpdatePanel ID="Panel1" runat="server">
        <ContentTemplate>
            <p>Multiple selection, bound to data, in an UpdatePanel:</p>
            <obout:ListBox ID="Colors" runat="server" SelectionMode="Multiple" DataTextField="Name" DataValueField="Code"
                OnSelectedIndexChanged="Changed" OnItemCreated="Created" OnItemDataBound="Bound">
                <ItemTemplate><em><%# Container.Item.Text %></em> (<%# Container.Item.Value %>)</ItemTemplate>
            </obout:ListBox>
            <asp:Button ID="Send" runat="server" Text="Send" />
            <asp:Label ID="Counts" runat="server" EnableViewState="false" />
            <p><asp:Label ID="Result" runat="server" EnableViewState="false" /></p>
        </ContentTemplate>
    </asp:UpdatePanel>
    <p>Items loaded on demand, with a detail list:</p>
    <obout:ListBox ID="Cities" runat="server" EnableLoadOnDemand="true" Height="100px" OnLoadingItems="LoadingItems">
        <HeaderTemplate>Cities</HeaderTemplate>
        <Details>
            <obout:ListBox ID="Streets" runat="server">
                <obout:ListBoxItem Text="Main Street" />
            </obout:ListBox>
        </Details>
    </obout:ListBox>
</asp:Content>
