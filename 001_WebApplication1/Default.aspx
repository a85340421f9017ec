<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="WebApplication1._Default" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>Examples</title>
</head>
<body>
    <form id="form1" runat="server">
    <h1>Examples</h1>
    <ul>
        <li><a href="WebForm1.aspx">WebForm1</a></li>
        <li><a href="AJAXPage/Default.aspx">AJAXPage</a></li>
        <li><a href="EasyMenu/Default.aspx">EasyMenu</a></li>
        <li><a href="Scheduler/Default.aspx">Scheduler</a></li>
        <li><a href="SlideMenu/Default.aspx">SlideMenu</a></li>
        <li><a href="Combobox/Default.aspx">ListBox</a></li>
        <li><a href="Captcha/Default.aspx">Captcha</a></li>
        <li><a href="SmartImage/Default.aspx">SmartImage</a></li>
        <li><a href="FileUpload/Default.aspx">FileUpload</a></li>
        <li><a href="ProgressBar/Default.aspx">ProgressBar</a></li>
        <li><a href="FileUploadProgress/Default.aspx">FileUploadProgress</a></li>
        <li><a href="ColorPicker/Default.aspx">ColorPicker</a></li>
        <li><a href="Poll/Default.aspx">Poll</a></li>
        <li><a href="ImageZoom/Default.aspx">ImageZoom</a></li>
        <li><a href="ASPTreeView/Default.aspx">Tree</a></li>
        <li><a href="SiteMap/Default.aspx">SiteMap</a></li>
        <li><a href="TreeDB/Default.aspx">TreeDB</a></li>
        <li><a href="Editor/Default.aspx">Editor</a></li>
        <li><a href="FileManager/Default.aspx">FileManager</a></li>
    </ul>
    </form>
</body>
</html>
