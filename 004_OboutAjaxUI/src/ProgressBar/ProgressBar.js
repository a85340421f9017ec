// Client side of the ProgressBar: shows value of maxValue through the format, where a lone d is the
// percentage, c the value and m the maximum (default "d% (c/m)"), over a bar filled to d%.
Type.registerNamespace('Obout.Ajax.UI');

if (!Obout.Ajax.UI.ProgressBar) {
    Obout.Ajax.UI.ProgressBar = function (element) {
        Obout.Ajax.UI.ProgressBar.initializeBase(this, [element]);
        this._format = 'd% (c/m)';
        this._maxValue = 100;
        this._value = 0;
    };
    Obout.Ajax.UI.ProgressBar.prototype = {
        initialize: function () {
            Obout.Ajax.UI.ProgressBar.callBaseMethod(this, 'initialize');
            this._show();
        },
        get_maxValue: function () { return this._maxValue; },
        set_maxValue: function (value) { this._maxValue = value; this._show(); },
        get_value: function () { return this._value; },
        set_value: function (value) { this._value = value; this._show(); },
        _show: function () {
            var m = this._maxValue, c = this._value, d = m > 0 ? Math.round(100 * c / m) : 0, e = this.get_element();
            if (!e) return;
            e.textContent = this._format.replace(/\b[dcm]\b/g, function (p) { return { d: d, c: c, m: m }[p]; });
            e.style.background = 'linear-gradient(to right, #9c9 ' + d + '%, transparent ' + d + '%)';
        }
    };
    Obout.Ajax.UI.ProgressBar.registerClass('Obout.Ajax.UI.ProgressBar', Obout.Ajax.UI.ControlBase);
    Obout.Ajax.UI.Common.properties(Obout.Ajax.UI.ProgressBar, ['format']);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
