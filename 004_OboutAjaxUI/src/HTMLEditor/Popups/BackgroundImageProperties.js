// The background image dialog, opened by a background button of another dialog: it shows the button's
// background and gives back {url, repeat, horizontalPosition, verticalPosition, attachment}.
Obout.Ajax.UI.HTMLEditor.Popups.dialog('BgImageProperties', {}, Obout.Ajax.UI.HTMLEditor.Popups.ImageProperties);

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
