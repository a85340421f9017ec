// Client type of the Padding details dialog (what it does with its fields is not written yet).
Obout.Ajax.UI.HTMLEditor.defineAll('Obout.Ajax.UI.HTMLEditor.Popups', Obout.Ajax.UI.HTMLEditor.Popups.OkCancelPopup, ['PaddingDetails']);

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
