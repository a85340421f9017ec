<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.Month" %>
<!DOCTYPE html>
<html>
<head><title>Month</title><link rel="stylesheet" href="style.css" /></head>
<body>
<div id="grid"></div>
<%= EmbededScript %>
</body>
</html>
