using System.Web.UI;

[assembly: WebResource("DrameTec.ImageZoom.Resources.javascript.imagezoom.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.ImageZoom.Resources.javascript.IzCallBack.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.ImageZoom.Resources.style.simple.min.css", "text/css")]
[assembly: WebResource("DrameTec.ImageZoom.Resources.style.first.png", "image/png")]
[assembly: WebResource("DrameTec.ImageZoom.Resources.style.prev.png", "image/png")]
[assembly: WebResource("DrameTec.ImageZoom.Resources.style.next.png", "image/png")]
[assembly: WebResource("DrameTec.ImageZoom.Resources.style.last.png", "image/png")]
