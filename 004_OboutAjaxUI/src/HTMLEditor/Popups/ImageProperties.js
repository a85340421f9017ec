// The Image properties dialog: an image at the selection, or the selection's image. Its size, border and
// spacing are attributes, or styles when useCSS (the alignment then a float or a vertical alignment).
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, common = { ID: 'id', CSS: 'class', url: 'src', tooltip: 'alt', borderColor: ':borderColor' },
        plain = { width: 'width', height: 'height', alignment: 'align', borderwidth: 'border', horizontalspacing: 'hspace', verticalspacing: 'vspace' },
        css = { width: ':width|px', height: ':height|px', borderwidth: ':borderWidth|px', horizontalspacing: ':marginLeft|px', verticalspacing: ':marginTop|px' };
    H.Popups.dialog('ImageProperties', {
        tag: 'img',
        is: function (e) { return e.tagName == 'IMG'; },
        map: function () {
            var map = {}, n, extra = this._useCSS ? css : plain;
            for (n in common) map[n] = common[n];
            for (n in extra) map[n] = extra[n];
            return map;
        },
        load: function (e) {
            if (e && this._useCSS) this._set('alignment', e.style.cssFloat || e.style.verticalAlign);
        },
        check: H.Popups.needUrl,
        save: function (e, added, v) {
            var s = e.style;
            if (!v.url) e.src = this._emptySrc;
            if (!this._useCSS) return;
            s.cssFloat = /^(left|right)$/.test(v.alignment) ? v.alignment : '';
            s.verticalAlign = s.cssFloat ? '' : v.alignment;
            s.marginRight = s.marginLeft;
            s.marginBottom = s.marginTop;
            s.borderStyle = s.borderWidth ? 'solid' : '';
            if (!e.getAttribute('style')) e.removeAttribute('style');
        }
    }).prototype._scaleOnInit = true;
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
