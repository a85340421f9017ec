<%@ Page Language="C#" MasterPageFile="~/Site1.Master" Inherits="DrameTec.alriLia" Title="SlideMenu" %>
<%@ Register TagPrefix="sm" Namespace="DrameTec.SlideMenu" Assembly="DrameTec.SlideMenu" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec" Assembly="DrameTec" %>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            menuCode.AddParent("cp1", "Added in code");
            menuCode.AddChild("cc1", "First child");
            menuCode.AddChild("cc2", "Second child");
        }
    }

    void Child_Click(object sender, EventArgs e)
    {
        clicked.Text = "Clicked " + ((Control)sender).ID + ", selected " + menuMarkup.SelectedId;
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="sm1" runat="server" />
    <h2>From markup, in an UpdatePanel</h2>
    <asp:UpdatePanel ID="up1" runat="server"><ContentTemplate>
        <sm:SlideMenu ID="menuMarkup" runat="server">
            <MenuItems>
                <sm:Parent ID="mp1" InnerHtml="Fruit" />
                <sm:Child ID="mc1" InnerHtml="Apple" OnClick="Child_Click" />
                <sm:Child ID="mc2" InnerHtml="Pear" OnClick="Child_Click" />
                <sm:Parent ID="mp2" InnerHtml="Links" />
                <sm:Child ID="mc3" InnerHtml="Examples" Url="../Default.aspx" />
            </MenuItems>
        </sm:SlideMenu>
        <asp:Button ID="refresh" runat="server" Text="Partial update" />
        <asp:Label ID="clicked" runat="server" />
    </ContentTemplate></asp:UpdatePanel>
    <h2>From code</h2>
    <sm:SlideMenu ID="menuCode" runat="server" />
    <h2>From an XML file, in a CallbackPanel</h2>
    <dt:CallbackPanel ID="cbp1" runat="server"><Content>
        <sm:SlideMenu ID="menuXml" runat="server" XmlPath="menu.xml" />
    </Content></dt:CallbackPanel>
    <input type="button" value="Update the panel" onclick="ob_post.post(null, 'UpdateAllPanels')" />
</asp:Content>
