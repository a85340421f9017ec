// The editor: its edit panel, toolbars, quick-formatting panel and popup holder; its content is the edit
// panel's. The editor's own edit panel and toolbars are the general ones.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor';
    if (H.Editor) return;

    H.define(ns, 'Editor', Obout.Ajax.UI.ControlBase, {
        get_content: function () { return this._editPanel.get_content(); },
        set_content: function (html) { this._editPanel.set_content(html); }
    }, ['editPanel', 'topToolbar', 'bottomToolbar', 'quickFormatting', 'popupHolderID', 'fullScreenZIndex']);
    H.define(ns, 'EditorEditPanel', H.EditPanel);
    H.defineAll(ns, H.Toolbar, ['EditorTopToolbar', 'EditorBottomToolbar']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
