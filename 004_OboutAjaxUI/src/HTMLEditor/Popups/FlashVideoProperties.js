// The Flash video properties dialog: a flash player (flvPlayerUrl) playing the URL, given in its flashvars as
// flvUrlParameter=URL followed by flvAdditionalParameters, whose play and repeat values are videoPlay and
// videoLoop; the rest as the Flash dialog.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, F = H.Popups.FlashProperties, flash = F.prototype._spec, map = {}, n;
    for (n in flash.map) if (n != 'url') map[n] = flash.map[n];
    H.Popups.dialog('FlashVideoProperties', {
        tag: 'embed', open: flash.open, map: map, check: flash.check,
        is: function (e) { return flash.is(e) && (e.getAttribute('flashvars') || '').indexOf(this._flvUrlParameter + '=') == 0; },
        load: function (e) {
            var vars = e && e.getAttribute('flashvars') || '';
            flash.load.call(this, e);
            this._set('url', e ? decodeURIComponent(vars.slice(this._flvUrlParameter.length + 1).split('&')[0]) : '');
            this._set('videoPlay', /play=1/.test(vars));
            this._set('videoLoop', /repeat=1/.test(vars));
        },
        save: function (e, added, v) {
            flash.save.call(this, e, added, v);
            e.setAttribute('src', this._flvPlayerUrl);
            e.setAttribute('flashvars', this._flvUrlParameter + '=' + encodeURIComponent(v.url || this._emptySrc) + (this._flvAdditionalParameters || '')
                .replace(/(play=)\d/, '$1' + (v.videoPlay ? 1 : 0)).replace(/(repeat=)\d/, '$1' + (v.videoLoop ? 1 : 0)));
        }
    }, F).prototype._scaleOnInit = true;
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
