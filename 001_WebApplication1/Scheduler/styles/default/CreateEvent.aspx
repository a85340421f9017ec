<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.CreateEvent" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Event</title><link rel="stylesheet" href="style.css" /></head>
<body>
<table class="form">
<tr><th>Subject</th><td><input id="Subject" size="40" /></td></tr>
<tr><th>Start</th><td><input type="datetime-local" id="StartTime" /></td></tr>
<tr><th>End</th><td><input type="datetime-local" id="EndTime" /></td></tr>
<tr><th>Place</th><td><input id="Place" size="40" /></td></tr>
<tr><th>Description</th><td><textarea id="Description" rows="3" cols="40"></textarea></td></tr>
<tr><th>Category</th><td><select id="CategoryID"></select></td></tr>
</table>
<button id="save" onclick="save()">Save</button>
<button id="delete" onclick="remove()">Delete</button>
<button onclick="parent.M.close()">Cancel</button>
<%= EmbededScript %>
</body>
</html>
