// The Anchor properties dialog: a named anchor (a with name, no href) around the selection, or the selection's;
// its name must be given and be the only one of the document.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor;
    H.Popups.dialog('AnchorProperties', {
        tag: 'a', wrap: true,
        is: function (e) { return e.tagName == 'A' && e.hasAttribute('name') && !e.hasAttribute('href'); },
        map: { anchorName: 'name' },
        check: function (v) {
            var self = this;
            if (!v.anchorName) return this._emptyNameMessage;
            if ([].some.call(H.win(this._context.panel).document.getElementsByName(v.anchorName), function (e) { return e != self._target; }))
                return this._duplicateNameMessage;
        }
    });
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
