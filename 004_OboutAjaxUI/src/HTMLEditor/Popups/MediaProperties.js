// The Media properties dialog: a media player (embed) at the selection, or the selection's (an object's embed
// when it holds one).
Obout.Ajax.UI.HTMLEditor.Popups.dialog('MediaProperties', Obout.Ajax.UI.HTMLEditor.Popups.plugin('22d6f312-b0f6-11d0-94ab-0080c74c7e95',
    'application/x-mplayer2', {
        map: {
            url: 'src', width: 'width', height: 'height', alignment: 'align', autostart: '=autostart', showControls: '=showcontrols',
            showTracker: '=showtracker', showStatusbar: '=showstatusbar'
        }
    })).prototype._scaleOnInit = true;

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
