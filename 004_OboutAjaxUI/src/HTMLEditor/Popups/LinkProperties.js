// The Link properties dialog: a link (a with href) around the selection, or the selection's link; its address
// is the protocol and the URL (a URL with its own scheme, or starting with "/", "." or "#", or an address
// without a known protocol left as it was, is taken as is).
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, targets = ['_blank', '_self', '_parent', '_top'];
    H.Popups.dialog('LinkProperties', {
        tag: 'a', wrap: true,
        is: function (e) { return e.tagName == 'A' && e.hasAttribute('href'); },
        map: { ID: 'id', CSS: 'class', tooltip: 'title' },
        load: function (e) {
            var f = this._fields, href = e ? e.getAttribute('href') : '', o = f.protocol.options, i;
            for (i = o.length - 1; i > 0 && href.indexOf(o[i].value) != 0; i--);
            this._raw = href.indexOf(o[i].value) == 0 ? null : href;
            if (!this._raw) f.protocol.selectedIndex = i, href = href.slice(o[i].value.length);
            f.url.value = href;
            f.target.value = e ? e.getAttribute('target') || '_self' : targets[this._defaultTarget];
        },
        check: H.Popups.needUrl,
        save: function (e, added, v) {
            var url = v.url || this._emptySrc;
            e.setAttribute('href', url == this._raw || /^([a-z]+:|[\/.#])/i.test(url) ? url : v.protocol + url);
            if (v.target == '_self') e.removeAttribute('target');
            else e.setAttribute('target', v.target);
            if (added && !this._context.range.toString()) e.textContent = url;
        }
    }).prototype._defaultTarget = 1;
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
