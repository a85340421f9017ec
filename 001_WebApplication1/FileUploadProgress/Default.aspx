<%@ Page Language="C#" MasterPageFile="~/Site1.Master" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.FileUpload" Assembly="DrameTec.FileUpload" %>
<script runat="server">
    protected void Upload_Click(object sender, EventArgs e)
    {
        Result.Text = File1.HasFile ? Server.HtmlEncode(File1.FileName) + ": " + File1.PostedFile.ContentLength + " bytes" : "no file";
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:FileUpload ID="File1" runat="server" />
    <asp:Button ID="Upload" runat="server" Text="Upload" OnClick="Upload_Click" />
    <asp:Label ID="Result" runat="server" />
    <dt:FileUploadProgress ID="Progress1" runat="server" ShowUploadedFiles="true" />
</asp:Content>
