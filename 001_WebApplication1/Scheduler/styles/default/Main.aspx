<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.Main" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Scheduler</title><link rel="stylesheet" href="style.css" /></head>
<body>
<iframe id="header" class="header" frameborder="0" scrolling="no"></iframe>
<iframe id="calendar" class="calendar" frameborder="0" scrolling="no"></iframe>
<iframe id="view" class="view" frameborder="0"></iframe>
<div id="popup" class="popup"><iframe id="form" frameborder="0"></iframe></div>
<%= EmbededScript %>
</body>
</html>
