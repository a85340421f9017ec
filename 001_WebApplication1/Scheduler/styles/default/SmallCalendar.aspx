<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.SmallCalendar" %>
<!DOCTYPE html>
<html>
<head><title>Calendar</title><link rel="stylesheet" href="style.css" /></head>
<body>
<div id="grid"></div>
<%= EmbededScript %>
</body>
</html>
