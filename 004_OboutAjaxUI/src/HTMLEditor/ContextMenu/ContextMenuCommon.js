// The context menu of design mode (a toolbar creating its items) and its item types. Opening the menu and
// what the items do are not written yet.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.ContextMenu';
    if (H.ContextMenu && H.ContextMenu.ContextMenu) return;

    H.define(ns, 'ContextMenu', H.Toolbar, {}, ['keepPaternity', 'showDisabledItems']);
    var item = H.define(ns, 'DesignModeItem', H.ToolbarButton.CommonButton);
    H.defineAll(ns, item, ['CopyItem', 'CutItem', 'EditAnchorItem', 'EditFlashItem', 'EditFlashVideoItem', 'EditInputItem', 'EditLinkItem',
        'InsertColumnAfterItem', 'InsertRowBelowItem', 'MakeEditable', 'MakeEditableSeparatorItem', 'PasteItem', 'PasteTextItem',
        'PasteWordItem', 'RemoveAnchorItem', 'RemoveColumnItem', 'RemoveDivItem', 'RemoveDivWithoutContentItem', 'RemoveFlashItem',
        'RemoveFormItem', 'RemoveFormWithoutContentItem', 'RemoveImageItem', 'RemoveInputItem', 'RemoveLinkItem', 'RemoveMediaItem',
        'RemoveRowItem', 'RemoveTableItem', 'SelectAllItem', 'SeparatorItem']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
