using System.Web.UI;

[assembly: WebResource("DrameTec.SlideMenu.script.SlideMenu.js", "text/javascript")]
[assembly: WebResource("DrameTec.SlideMenu.styles.basic.style.css", "text/css")]
