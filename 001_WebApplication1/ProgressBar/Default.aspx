<%@ Page Title="ProgressBar" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.ProgressBar" TagPrefix="obout" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>ProgressBar</h2>
    <obout:ProgressBar ID="Default" runat="server" Width="300px" />
    <obout:ProgressBar ID="Steps" runat="server" Width="300px" MaxValue="8" StringFormat="step c of m (d%)" />
    <input type="button" value="Next step" onclick="var p = $find('<%= Steps.ClientID %>'); p.set_value(p.get_value() % 8 + 1);" />
</asp:Content>
