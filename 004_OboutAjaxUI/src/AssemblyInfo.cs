// The embedded scripts, styles and images of part 004, served through WebResource.axd / ScriptResource.axd.
using System.Web.UI;

// the script-control base and the common helpers
[assembly: WebResource("Obout.Ajax.UI.ExtenderBase.BaseScripts.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.Common.Common.js", "text/javascript")]

// ProgressBar
[assembly: WebResource("Obout.Ajax.UI.ProgressBar.ProgressBar.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.ProgressBar.ProgressBar.css", "text/css")]

// SmartImage
[assembly: WebResource("Obout.Ajax.UI.SmartImage.SmartImage.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.SmartImage.SmartImage.css", "text/css")]
[assembly: WebResource("Obout.Ajax.UI.SmartImage.SmartImageInDesign.gif", "image/gif")]

// ColorPicker
[assembly: WebResource("Obout.Ajax.UI.ColorPicker.ColorPicker.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.ColorPicker.ColorPicker.css", "text/css")]

// Poll
[assembly: WebResource("Obout.Ajax.UI.Poll.Poll.css", "text/css")]

// Captcha (its progress image is the HTML editor's wait image)
[assembly: WebResource("Obout.Ajax.UI.Captcha.Captcha.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.Captcha.Captcha.css", "text/css")]
[assembly: WebResource("Obout.Ajax.UI.Captcha.CaptchaInDesign.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.HTMLEditor.Images.ed_wait.gif", "image/gif")]

// FileUpload
[assembly: WebResource("Obout.Ajax.UI.FileUpload.FileUpload.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.FileUpload.css", "text/css")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.ButtonLeft.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.ButtonCenter.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.ButtonRight.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.DefaultButton.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.InProgress.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.Empty.png", "image/png")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.Finished.png", "image/png")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.Info.png", "image/png")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Images.StopIt.png", "image/png")]
[assembly: WebResource("Obout.Ajax.UI.FileUpload.Scripts.Uploader.swf", "application/x-shockwave-flash")]

// FileUploader
[assembly: WebResource("Obout.Ajax.UI.FileUploader.FileUploader.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.FileUploader.css", "text/css")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.ButtonLeft.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.ButtonCenter.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.ButtonRight.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.DefaultButton.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.InProgress.gif", "image/gif")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.Empty.png", "image/png")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.Finished.png", "image/png")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Images.StopIt.png", "image/png")]
[assembly: WebResource("Obout.Ajax.UI.FileUploader.Scripts.Uploader.swf", "application/x-shockwave-flash")]

// TreeView (one style sheet serves the three themes) and SiteMap (its blank icons are the HTML editor's 1x1 image)
[assembly: WebResource("Obout.Ajax.UI.TreeView.Script.OboutTree.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.TreeView.Script.DragDrop.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.TreeView.Style.Default.default.css", "text/css")]
[assembly: WebResource("Obout.Ajax.UI.TreeView.Style.MSDN.msdn.css", "text/css")]
[assembly: WebResource("Obout.Ajax.UI.TreeView.Style.Vista.vista.css", "text/css")]
[assembly: WebResource("Obout.Ajax.UI.SiteMap.SiteMap.js", "text/javascript")]
[assembly: WebResource("Obout.Ajax.UI.HTMLEditor.Images.ed_1x1.gif", "image/gif")]
