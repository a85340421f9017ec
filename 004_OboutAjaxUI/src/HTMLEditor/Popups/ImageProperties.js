// Client type of the Image properties dialog (what it does with its fields is not written yet).
Obout.Ajax.UI.HTMLEditor.defineAll('Obout.Ajax.UI.HTMLEditor.Popups', Obout.Ajax.UI.HTMLEditor.Popups.OkCancelPopup, ['ImageProperties']);

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
