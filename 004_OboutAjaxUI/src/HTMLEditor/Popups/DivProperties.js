// Client type of the Div properties dialog (what it does with its fields is not written yet).
Obout.Ajax.UI.HTMLEditor.defineAll('Obout.Ajax.UI.HTMLEditor.Popups', Obout.Ajax.UI.HTMLEditor.Popups.OkCancelPopup, ['DivProperties']);

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
