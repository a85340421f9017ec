<%@ Page Title="Captcha" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.Captcha" TagPrefix="obout" %>
<script runat="server">
    protected void Check_Click(object sender, EventArgs e)
    {
        Result.Text = Page.IsValid ? "Correct." : "";
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>Captcha</h2>
    <script type="text/javascript">
        function captchaChanged() { document.getElementById('<%= Answer.ClientID %>').value = ''; }
    </script>
    <obout:CaptchaImage ID="Captcha1" runat="server" AudioEnabled="true" AudioLinkID="Listen" OnClientImageChanged="captchaChanged" />
    <div>
        <a id="Listen" runat="server">Listen</a> |
        <a href="#" onclick="$find('<%= Captcha1.ClientID %>').refresh(); return false;">New image</a>
    </div>
    <asp:TextBox ID="Answer" runat="server" />
    <obout:CaptchaValidator ID="Validator1" runat="server" ControlToValidate="Answer" CaptchaImageID="Captcha1" EnableClientScript="false" Text="Wrong code." />
    <asp:Button ID="Check" runat="server" Text="Check" OnClick="Check_Click" />
    <asp:Label ID="Result" runat="server" />
</asp:Content>
