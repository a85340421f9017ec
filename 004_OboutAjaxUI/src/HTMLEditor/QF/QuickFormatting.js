// The quick-formatting panel (a toolbar creating its style items) and its style item type. Applying a style
// to the content is not written yet.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.QF';
    if (H.QF && H.QF.QuickFormatting) return;

    H.define(ns, 'QuickFormatting', H.Toolbar, {}, ['showDisabledStyles', 'container', 'header']);
    H.define(ns, 'StyleItem', H.ToolbarButton.CommonButton);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
