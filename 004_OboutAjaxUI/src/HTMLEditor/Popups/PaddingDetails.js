// The padding dialog, opened by a padding button of another dialog: it shows the button's padding and gives
// back {top, right, bottom, left}.
Obout.Ajax.UI.HTMLEditor.Popups.dialog('PaddingDetails', {});

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
