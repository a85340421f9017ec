<%@ Page Title="FileUpload" Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.FileUpload" TagPrefix="obout" %>
<script runat="server">
    // saved files get a prefix; .exe files are not saved
    protected void Upload_BeforeFileSave(object sender, BeforeFileSaveEventArgs e)
    {
        if (e.FileName.EndsWith(".exe"))
            e.Cancel = true;
        else
            e.FileName = "saved_" + e.FileName;
    }

    protected void Send_Click(object sender, EventArgs e)
    {
        foreach (PostedFileInfo file in Upload.PostedFiles)
            Result.Text += Server.HtmlEncode(file.FileName) + " (" + file.ContentLength + " bytes) ";
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>FileUpload</h2>
    <p>Files go to ~/FileUpload/Uploads with the prefix "saved_"; .exe files are not kept.</p>
    <obout:FileUpload ID="Upload" runat="server" UploadFolder="~/FileUpload/Uploads" OnBeforeFileSave="Upload_BeforeFileSave" />
    <asp:Button ID="Send" runat="server" Text="Send" OnClick="Send_Click" />
    <div>Received: <asp:Label ID="Result" runat="server" EnableViewState="false" /></div>
</asp:Content>
