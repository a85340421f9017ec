<%@ Page Title="SmartImage" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.SmartImage" TagPrefix="obout" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        FromBytes.BinaryValue = System.IO.File.ReadAllBytes(MapPath("sample.png"));
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>SmartImage</h2>
    <p>From bytes, filled to 60 x 60:</p>
    <obout:SmartImage ID="FromBytes" runat="server" Width="60" Height="60" OptimizeMode="Fill" ToolTip="from bytes" />
    <p>From a URL, fitted into 50 x 50 (served by the handler):</p>
    <obout:SmartImage ID="FromUrl" runat="server" ImageUrl="~/SmartImage/sample.png" Width="50" Height="50" OptimizeMode="Fit" GetImageMode="HttpHandler" ToolTip="from a URL" />
</asp:Content>
