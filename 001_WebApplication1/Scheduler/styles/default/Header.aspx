<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.Header" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Header</title><link rel="stylesheet" href="style.css" /></head>
<body class="bar">
<button onclick="parent.M.setDate(new Date())">Today</button>
<button onclick="parent.M.go(-1)">&lt;</button>
<button onclick="parent.M.go(1)">&gt;</button>
<b id="title"></b>
<span class="views">
<button id="Day" onclick="parent.M.show('Day')">Day</button>
<button id="Week" onclick="parent.M.show('Week')">Week</button>
<button id="CustomView" onclick="parent.M.show('CustomView')">Days</button>
<button id="Month" onclick="parent.M.show('Month')">Month</button>
<button id="Agenda" onclick="parent.M.show('Agenda')">Agenda</button>
<button id="Settings" onclick="parent.M.show('Settings')">Settings</button>
</span>
<%= EmbededScript %>
</body>
</html>
