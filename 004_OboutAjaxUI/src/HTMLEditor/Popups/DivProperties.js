// The Div properties dialog: a div around the selection, or the selection's div; its fields are styles.
Obout.Ajax.UI.HTMLEditor.Popups.dialog('DivProperties', {
    tag: 'div', wrap: true,
    is: function (e) { return e.tagName == 'DIV'; },
    map: {
        ID: 'id', CSS: 'class', width: ':width|widthUnitToggle', height: ':height|heightUnitToggle', borderWidth: ':borderWidth|px',
        borderColor: ':borderColor', borderStyle: ':borderStyle', bgColor: ':backgroundColor', bgImage: '*background', overflow: ':overflow',
        padding: ':padding', margin: ':margin'
    },
    save: function (e, added) { if (added && this._context.range.collapsed) e.innerHTML = '&nbsp;'; }
});

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
