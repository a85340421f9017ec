// The quick-formatting panel (a toolbar creating its style items) and its style item type. A style item gives
// its class (none: the "None" item) to its tag at the selection: a block tag becomes the selection's block,
// an inline tag is put around the selection ("None" takes the one around it away), any other tag is the
// nearest one around the selection; without such a tag the item is disabled (shown so when
// showDisabledStyles).
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.QF';
    if (H.QF && H.QF.QuickFormatting) return;

    var Q = H.define(ns, 'QuickFormatting', H.Toolbar, {}, ['showDisabledStyles', 'container', 'header']);
    Q.prototype._showDisabledStyles = true;
    var block = /^(p|div|h[1-6]|pre|address|blockquote)$/i, inline = /^(span|font|b|i|u|s|em|strong|small|big|code|sub|sup)$/i;
    H.define(ns, 'StyleItem', H.ToolbarButton.CommonButton, {
        _around: function (p) { return H.up(H.node(p), H.tag(this._tagName)); },
        _click: function () {
            var p = this._editPanel(), tag = this._tagName, e;
            if (!p) return;
            if (block.test(tag)) H.exec(p, 'formatBlock', tag);
            else if (inline.test(tag) && this._className) return (e = H.win(p).document.createElement(tag)).className = this._className, H.insert(p, e, null, true);
            else if (inline.test(tag)) return (e = this._around(p)) && (H.unwrap(e), H.renew(p));
            e = this._around(p);
            if (e && this._className) e.className = this._className;
            else if (e) e.removeAttribute('class');
            if (e) H.renew(p);
        },
        _update: function (p) {
            var on = block.test(this._tagName) || inline.test(this._tagName) || !!this._around(p), s = this.get_element().style;
            s.opacity = on ? '' : '.4';
            s.display = on || this._toolbar._showDisabledStyles ? '' : 'none';
        }
    });
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
