using System.Runtime.CompilerServices;
using System.Web.UI;

[assembly: WebResource("DrameTec.FileUpload.Resources.Style.css", "text/css")]
[assembly: WebResource("DrameTec.FileUpload.Resources.obfus.ClientSide.js", "text/javascript")]
[assembly: WebResource("DrameTec.FileUpload.Resources.progress.gif", "image/gif")]
[assembly: InternalsVisibleTo("Tests")]
