// The Flash properties dialog: a flash movie (embed) at the selection, or the selection's (an object's embed
// when it holds one); transparency is its wmode.
Obout.Ajax.UI.HTMLEditor.Popups.dialog('FlashProperties', Obout.Ajax.UI.HTMLEditor.Popups.plugin('d27cdb6e-ae6d-11cf-96b8-444553540000',
    'application/x-shockwave-flash', {
        map: {
            url: 'src', width: 'width', height: 'height', alignment: 'align', horizontalspacing: 'hspace', verticalspacing: 'vspace',
            loop: '=loop', play: '=play', allowFullScreen: '=allowfullscreen', quality: 'quality', flashScale: 'scale', backgroundColor: 'bgcolor'
        },
        load: function (e) { this._set('transparency', e && e.getAttribute('wmode') == 'transparent'); },
        save: function (e, added, v) {
            if (v.transparency) e.setAttribute('wmode', 'transparent');
            else e.removeAttribute('wmode');
        }
    })).prototype._scaleOnInit = true;

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
