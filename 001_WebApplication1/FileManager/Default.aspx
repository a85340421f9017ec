<%@ Page Title="FileManager" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.FileManager" TagPrefix="fm" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.HTMLEditor" TagPrefix="ed" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.HTMLEditor.Popups" TagPrefix="pp" %>
<script runat="server">
    protected void File1_PostBack(object sender, EventArgs e)
    {
        Picked.Text = Server.HtmlEncode(File1.FilePicked + " " + File1.FileUrl + " '" + File1.FileTitle + "' " + File1.FileWidth + "x" + File1.FileHeight);
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>FileManager</h2>
    <%-- the gallery's upload popup as a plain form --%>
    <ed:PopupHolder ID="Holder" runat="server">
        <Preload><pp:UploadFilePopup UseOboutFileUpload="false" /></Preload>
    </ed:PopupHolder>
    <fm:FileManager ID="File1" runat="server" PopupHolderID="Holder" AutoPostBack="true" OnPostBack="File1_PostBack" />
    <input type="button" value="Pick a file" onclick="$find('<%= File1.ClientID %>').open()" />
    <p>Picked: <asp:Label ID="Picked" runat="server" EnableViewState="false" /></p>
</asp:Content>
