<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="WebApplication1._Default" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Examples</title>
</head>
<body>
    <form id="form1" runat="server">
    <h1>Examples</h1>
    <ul>
        <li><a href="WebForm1.aspx">WebForm1</a></li>
        <li><a href="FileUploadProgress/Default.aspx">FileUploadProgress</a></li>
    </ul>
    </form>
</body>
</html>
