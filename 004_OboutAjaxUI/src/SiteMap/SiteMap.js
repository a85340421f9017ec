// Client side of the SiteMap: the layout keeps the ids of its inner trees (innerTreeIds "id;id").
// Its inner trees are Trees whose selection (enableNodeSelection, enableLeavesOnly) and
// expand/collapse (expandCollapseEnabled) are off unless the server turns them on.
Type.registerNamespace('Obout.Ajax.UI.SiteMap');

if (!Obout.Ajax.UI.SiteMap.SiteMap) {
    Obout.Ajax.UI.SiteMap.SiteMap = function (element) {
        Obout.Ajax.UI.SiteMap.SiteMap.initializeBase(this, [element]);
    };
    Obout.Ajax.UI.SiteMap.SiteMap.registerClass('Obout.Ajax.UI.SiteMap.SiteMap', Obout.Ajax.UI.ControlBase);
    Obout.Ajax.UI.Common.properties(Obout.Ajax.UI.SiteMap.SiteMap, ['innerTreeIds']);

    Obout.Ajax.UI.SiteMap.SiteMapTree = function (element) {
        Obout.Ajax.UI.SiteMap.SiteMapTree.initializeBase(this, [element]);
        this._enableNodeSelection = this._enableLeavesOnly = this._expandCollapseEnabled = false;
    };
    Obout.Ajax.UI.SiteMap.SiteMapTree.prototype = {
        _canSelect: function (li) { return this._enableNodeSelection && !(this._enableLeavesOnly && this._sub(li)); },
        _canToggle: function (li) { return this._expandCollapseEnabled; }
    };
    Obout.Ajax.UI.SiteMap.SiteMapTree.registerClass('Obout.Ajax.UI.SiteMap.SiteMapTree', Obout.Ajax.UI.TreeView.Tree);
    Obout.Ajax.UI.Common.properties(Obout.Ajax.UI.SiteMap.SiteMapTree, ['enableNodeSelection', 'enableLeavesOnly', 'expandCollapseEnabled']);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
