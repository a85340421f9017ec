<%@ Page Language="C#" AutoEventWireup="true" Inherits="DrameTec.Scheduler.Templates.Settings" %>
<!DOCTYPE html>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Settings</title><link rel="stylesheet" href="style.css" /></head>
<body>
<table class="form">
<tr><th>Language</th><td><input id="Language" /></td></tr>
<tr><th>Time zone (hours)</th><td><input id="Timezone" size="5" /></td></tr>
<tr><th>Date format</th><td><input id="DateFormat" /> yyyy, MM, M, dd, d</td></tr>
<tr><th>Time format</th><td><select id="TimeFormat"><option value="TwentyFourHours">24 hours</option><option value="TwelveHours">12 hours</option></select></td></tr>
<tr><th>Show weekend</th><td><input type="checkbox" id="ShowWeekend" /></td></tr>
<tr><th>Week starts on</th><td><select id="WeekStart"><option value="0">Sunday</option><option value="1">Monday</option><option value="2">Tuesday</option><option value="3">Wednesday</option><option value="4">Thursday</option><option value="5">Friday</option><option value="6">Saturday</option></select></td></tr>
<tr><th>Default view</th><td><select id="DefaultView"><option value="0">Day</option><option value="1">Week</option><option value="2">Month</option><option value="3">Days</option><option value="4">Agenda</option><option value="5">Settings</option></select></td></tr>
<tr><th>Days in the Days view</th><td><input id="CustomViewDayNumber" size="3" /></td></tr>
<tr><th>Show every user's events</th><td><input type="checkbox" id="ShowAllEvents" /></td></tr>
</table>
<button onclick="save()">Save settings</button>
<h4>Categories</h4>
<div id="categories"></div>
<button onclick="saveCategories()">Save categories</button>
<p>New category <input id="newName" /> theme <input id="newTheme" size="8" /> <button onclick="addCategory()">Add</button></p>
<%= EmbededScript %>
</body>
</html>
