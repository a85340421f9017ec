<%@ Page Title="ColorPicker" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.ColorPicker" TagPrefix="obout" %>
<script runat="server">
    protected void Picker_ColorPostBack(object sender, ColorPostBackEventArgs e)
    {
        Posted.Text = Server.HtmlEncode(e.Color);
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>ColorPicker</h2>
    <p>A popup that posts the colour back:
        <asp:TextBox ID="Color" runat="server" /> <input type="button" id="Open" value="Pick" /></p>
    <obout:ColorPickerExtender ID="Picker" runat="server" TargetControlID="Color" PopupButtonID="Open"
        AutoPostBack="true" OnColorPostBack="Picker_ColorPostBack" />
    <div>Posted back: <asp:Label ID="Posted" runat="server" /></div>
    <p>In place: <asp:TextBox ID="Inline" runat="server" /></p>
    <obout:ColorPickerExtender ID="InlinePicker" runat="server" TargetControlID="Inline" IsPopup="false" Curving="false" />
</asp:Content>
