// The Form properties dialog: a form around the selection (holding defaultInnerHtml when nothing is selected),
// or the selection's form.
Obout.Ajax.UI.HTMLEditor.Popups.dialog('FormProperties', {
    tag: 'form', wrap: true,
    is: function (e) { return e.tagName == 'FORM'; },
    map: { width: ':width|widthUnitToggle', height: ':height|heightUnitToggle', ID: 'id', name: 'name', action: 'action', method: 'method' },
    save: function (e, added) { if (added && this._context.range.collapsed) e.innerHTML = this._defaultInnerHtml; }
}).prototype._defaultInnerHtml = 'Form';

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
