using System.Web.UI;

[assembly: WebResource("Obout.ListBox.resources.scripts.ListBox.min.js", "text/javascript")]
[assembly: WebResource("Obout.ListBox.resources.scripts.JSON.min.js", "text/javascript")]
[assembly: WebResource("Obout.ListBox.resources.styles.black_glass.style.css", "text/css")]
