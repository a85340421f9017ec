using System.Web.UI;

[assembly: WebResource("DrameTec.EasyMenu_Pro.EasyMenu.js", "text/javascript")]
[assembly: WebResource("DrameTec.EasyMenu_Pro.style.css", "text/css")]
