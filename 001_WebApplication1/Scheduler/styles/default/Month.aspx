<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.Month" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Month</title><link rel="stylesheet" href="style.css" /></head>
<body>
<div id="grid"></div>
<%= EmbededScript %>
</body>
</html>
