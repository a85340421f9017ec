<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" CodeBehind="WebForm1.aspx.cs" Inherits="WebApplication1.WebForm1" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>WebForm1</title>
    <script type="text/javascript">
        function validateFloatKeyPress(el, evt) {
            var c = evt.which || evt.keyCode;
            if (c < 32) return true;
            if (c == 46) return el.value.indexOf('.') == -1;
            return c >= 48 && c <= 57;
        }
        // the row boxes' own onkeypress comes second after Mono's TextBox handler, and browsers keep the first
        document.addEventListener('keypress', function (evt) {
            if (evt.target.type == 'text' && !validateFloatKeyPress(evt.target, evt)) evt.preventDefault();
        }, true);
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:UpdatePanel ID="upnl" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Panel ID="pnl" runat="server"></asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
    </form>
</body>
</html>
