<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.Agenda" %>
<!DOCTYPE html>
<html>
<head><title>Agenda</title><link rel="stylesheet" href="style.css" /></head>
<body>
<div id="grid"></div>
<%= EmbededScript %>
</body>
</html>
