// Client type of the Input properties dialog (what it does with its fields is not written yet).
Obout.Ajax.UI.HTMLEditor.defineAll('Obout.Ajax.UI.HTMLEditor.Popups', Obout.Ajax.UI.HTMLEditor.Popups.OkCancelPopup, ['InputProperties', 'ButtonProperties', 'CheckBoxProperties', 'HiddenProperties', 'PasswordProperties', 'ResetProperties', 'SubmitProperties', 'TextBoxProperties']);

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
