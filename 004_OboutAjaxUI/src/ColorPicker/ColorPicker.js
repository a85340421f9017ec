// Client side of the ColorPickerExtender: fills the palette (the element's first child) with the
// web-safe colours, opens it as a popup beside the popup button (isPopup), writes the picked colour
// into the target input, raises colorPicked ({color}), closes (autoClose) and posts the colour back
// (autoPostBack).
Type.registerNamespace('Obout.Ajax.UI.ColorPicker');

if (!Obout.Ajax.UI.ColorPicker.ColorPickerExtender) {
    Obout.Ajax.UI.ColorPicker.ColorPickerExtender = function (element) {
        Obout.Ajax.UI.ColorPicker.ColorPickerExtender.initializeBase(this, [element]);
        this._targetControlID = '';
        this._popupButtonID = '';
        this._isPopup = true;
        this._autoClose = true;
        this._showTop = true;
        this._horizontalPosition = 0;
        this._verticalPosition = 2;
        this._autoPostBack = false;
        this._uniqueID = null;
        this._caption = '';
    };
    Obout.Ajax.UI.ColorPicker.ColorPickerExtender.prototype = {
        initialize: function () {
            Obout.Ajax.UI.ColorPicker.ColorPickerExtender.callBaseMethod(this, 'initialize');
            var self = this, e = this.get_element(), palette = e.firstElementChild, v = ['00', '33', '66', '99', 'CC', 'FF'];
            for (var r = 0; r < 6; r++) for (var g = 0; g < 6; g++) for (var b = 0; b < 6; b++) {
                var cell = document.createElement('span');
                cell.className = 'ob_cpC';
                cell.title = cell.style.backgroundColor = '#' + v[r] + v[g] + v[b];
                palette.appendChild(cell);
            }
            palette.onclick = function (ev) { if (ev.target.className == 'ob_cpC') self.pick(ev.target.title); };
            if (this._showTop) {
                var top = document.createElement('div');
                top.className = 'ob_cpT';
                top.innerHTML = '<span class="ob_cpS"></span><span></span>';
                top.lastChild.textContent = this._caption;
                e.insertBefore(top, palette);
                palette.onmouseover = function (ev) {
                    if (ev.target.className != 'ob_cpC') return;
                    top.firstChild.style.backgroundColor = top.lastChild.textContent = ev.target.title;
                };
            }
            var button = this._isPopup && $get(this._popupButtonID);
            if (button) {
                button.onclick = function () { if (e.style.display == 'block') self.hide(); else self.show(); return false; };
                this._button = button;
            }
        },
        dispose: function () {
            if (this._button) this._button.onclick = null;
            Obout.Ajax.UI.ColorPicker.ColorPickerExtender.callBaseMethod(this, 'dispose');
        },
        // opens the popup beside the popup button, as horizontalPosition / verticalPosition say
        show: function () {
            var e = this.get_element(), b = this._button.getBoundingClientRect();
            e.style.display = 'block';
            var w = e.offsetWidth, h = e.offsetHeight;
            e.style.left = [b.left, b.left + (b.width - w) / 2, b.right - w][this._horizontalPosition] + 'px';
            e.style.top = [b.top - h, b.top + (b.height - h) / 2, b.bottom][this._verticalPosition] + 'px';
        },
        hide: function () { if (this._isPopup) this.get_element().style.display = 'none'; },
        // the colour as "#RRGGBB"
        pick: function (color) {
            var target = $get(this._targetControlID);
            if (target) target.value = color;
            this._raise('colorPicked', { color: color });
            if (this._autoClose) this.hide();
            if (this._autoPostBack) __doPostBack(this._uniqueID, color);
        }
    };
    Obout.Ajax.UI.ColorPicker.ColorPickerExtender.registerClass('Obout.Ajax.UI.ColorPicker.ColorPickerExtender', Obout.Ajax.UI.ControlBase);
    Obout.Ajax.UI.Common.properties(Obout.Ajax.UI.ColorPicker.ColorPickerExtender, ['targetControlID', 'popupButtonID', 'isPopup',
        'autoClose', 'showTop', 'horizontalPosition', 'verticalPosition', 'autoPostBack', 'uniqueID', 'caption']);
    Obout.Ajax.UI.Common.events(Obout.Ajax.UI.ColorPicker.ColorPickerExtender, ['colorPicked']);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
