<%@ Page Title="SiteMap" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.SiteMap" TagPrefix="obout" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>SiteMap</h2>
    <asp:SiteMapDataSource ID="Map" runat="server" SiteMapProvider="Examples" ShowStartingNode="false" />
    <obout:SiteMap ID="SiteMap1" runat="server" DataSourceID="Map" Columns="2">
        <TreePrototype CssClass="vista" />
    </obout:SiteMap>
</asp:Content>
