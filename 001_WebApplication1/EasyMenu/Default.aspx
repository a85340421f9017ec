<%@ Page Language="C#" MasterPageFile="~/Site1.Master" Title="EasyMenu" %>
<%@ Register TagPrefix="em" Namespace="DrameTec.EasyMenu_Pro" Assembly="DrameTec.EasyMenu_Pro" %>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            DrameTec.EasyMenu_Pro.MenuItem added = new DrameTec.EasyMenu_Pro.MenuItem("added", "Added in code (disabled)", "icon.gif", "", "", "alert('never')");
            added.Disabled = true;
            menu2.Components.Add(added);
        }
    }

    void post_Click(object sender, EventArgs e)
    {
        off.Disabled = false;
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>EasyMenu</h2>
    <em:EasyMenu ID="menu1" runat="server" UseIcons="true" Width="450px">
        <Components>
            <em:MenuItem ID="home" InnerHtml="Examples" Icon="icon.gif" Url="~/Default.aspx" />
            <em:MenuSeparator ID="sep1" InnerHtml="|" />
            <em:MenuItem ID="hello" InnerHtml="Say hello" Icon="icon.gif" OnClientClick="alert('Hello')" AutoHideMenu="false" />
            <em:MenuItem ID="off" InnerHtml="Disabled" OnClientClick="alert('never')" Disabled="true" />
        </Components>
    </em:EasyMenu>
    <br />
    <em:EasyMenu ID="menu2" runat="server" Position="Vertical" UseIcons="true" IconsPosition="Right" StyleFolder="styles" CSSMenu="menu" Width="220px">
        <CSSClassesCollection>
            <em:CSSClasses ObjectType="DrameTec.EasyMenu_Pro.MenuItem" Component="item" ComponentOver="itemOver" ComponentContentCell="cell" ComponentContentCellOver="cellOver" />
        </CSSClassesCollection>
        <Components>
            <em:MenuItem ID="window" InnerHtml="Examples in a new window" Icon="icon.gif" Url="~/Default.aspx" UrlTarget="_blank" />
            <em:MenuSeparator ID="sep2" />
        </Components>
    </em:EasyMenu>
    <asp:Button ID="post" runat="server" Text="Post back, enabling &quot;Disabled&quot;" OnClick="post_Click" />
</asp:Content>
