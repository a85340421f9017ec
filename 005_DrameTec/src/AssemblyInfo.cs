using System.Web.UI;

[assembly: WebResource("DrameTec.Script.js", "text/javascript")]
