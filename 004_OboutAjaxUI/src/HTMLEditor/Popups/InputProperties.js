// The dialogs of the form fields: an input of the dialog's inputType at the selection, or the selection's
// input of that type; a new one starts with defaultValue, defaultWidth and defaultHeight (-1: none).
(function () {
    var spec = {
        make: function (d) {
            var e = d.createElement('input');
            e.type = this._inputType;
            return e;
        },
        is: function (e) { return e.tagName == 'INPUT' && e.type == this._inputType; },
        map: { ID: 'id', CSS: 'class', tooltip: 'title', width: ':width|px', height: ':height|px', name: 'name', value: 'value', checkbox: 'checked' },
        load: function (e) {
            if (e) return;
            this._set('value', this._defaultValue);
            if (this._defaultWidth >= 0) this._set('width', this._defaultWidth);
            if (this._defaultHeight >= 0) this._set('height', this._defaultHeight);
        }
    };
    Array.forEach(['InputProperties', 'ButtonProperties', 'CheckBoxProperties', 'HiddenProperties', 'PasswordProperties', 'ResetProperties',
        'SubmitProperties', 'TextBoxProperties'], function (name) { Obout.Ajax.UI.HTMLEditor.Popups.dialog(name, spec); });
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
