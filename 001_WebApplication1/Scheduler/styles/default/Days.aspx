<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.Days" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Days</title><link rel="stylesheet" href="style.css" /></head>
<body>
<div id="grid"></div>
<%= EmbededScript %>
</body>
</html>
