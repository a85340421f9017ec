// The context menu of design mode (a toolbar creating its items) and its item types. A right click in the
// design document of the edit panel whose contextMenu it is opens the menu at the pointer, showing the items
// whose element (tagName, "a,b" with attributeName / attributeValue lists in the same order; "body", "*", and
// "#contenteditable#" for a not editable element) is the element under the pointer or one of its ancestors;
// an item it cannot use now is shown disabled (showDisabledItems) or not at all. An item acts on its element
// as its button does, or opens its popup for it.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.ContextMenu';
    if (H.ContextMenu && H.ContextMenu.ContextMenu) return;

    var M = H.define(ns, 'ContextMenu', H.Toolbar, {
        initialize: function () {
            M.callBaseMethod(this, 'initialize');
            var self = this, hide = function (ev) { if (!self.get_element().contains(ev.target)) self.hide(); }, attach = function () {
                Sys.Application.remove_load(attach);
                Array.forEach(Sys.Application.getComponents(), function (panel) {
                    if (!H.EditPanel.isInstanceOfType(panel) || panel._contextMenu !== self) return;
                    var d = panel._designDocument();
                    H.watch(panel);
                    d.addEventListener('mousedown', hide);
                    d.addEventListener('contextmenu', function (ev) {
                        var f = panel._designPanel.get_element().getBoundingClientRect();
                        ev.preventDefault();
                        self.open(panel, ev.target, f.left + ev.clientX, f.top + ev.clientY);
                    });
                });
            };
            Sys.Application.add_load(attach);
            document.addEventListener('mousedown', hide);
        },
        open: function (panel, target, x, y) {
            var e = this.get_element(), self = this, shown = null;
            this._editPanel = panel;
            if (!this._keepPaternity && e.parentNode != document.body) document.body.appendChild(e);
            Array.forEach(this._buttons, function (item) {
                var el = item.get_element(), on = item._target = item._match(target), ok = on && item._usable(panel);
                if (!el.firstChild || el.firstChild.nodeType != 1) {
                    var n = /^\[(\d+)\]$/.exec(item._imageSrc || ''), src = n ? H.images[n[1]] : item._imageSrc;
                    el.innerHTML = item._separator ? '<hr />' : src ? '<img alt="" />' : '<span></span>';
                    if (src) el.firstChild.src = src;
                    if (!item._separator) el.appendChild(document.createTextNode(el.title));
                    if (item._isRightToLeft) el.dir = 'rtl';
                }
                if (item._separator) on = on && shown && !shown._separator;
                else if (!ok && !self._showDisabledItems) on = false;
                el.style.display = on ? '' : 'none';
                el.style.opacity = ok || item._separator ? '' : '.4';
                item._enabled = ok;
                if (on) shown = item;
            });
            if (shown && shown._separator) shown.get_element().style.display = 'none';
            e.style.position = 'fixed';
            e.style.left = x + 'px';
            e.style.top = y + 'px';
            e.style.zIndex = 9999;
        },
        hide: function () { this.get_element().style.top = '-2000px'; }
    }, ['keepPaternity', 'showDisabledItems']);
    M.prototype._showDisabledItems = true;

    var I = H.define(ns, 'DesignModeItem', H.ToolbarButton.CommonButton, {
        // the element the item is for: target or its nearest ancestor the item's filters accept
        _match: function (target) {
            var tags = (this._tagName || '').toLowerCase().split(','), names = (this._attributeName || '').split(','),
                values = (this._attributeValue || '').toLowerCase().split(','), self = this;
            if (tags[0] == '*') return target;
            if (tags[0] == 'body') return target.ownerDocument.body;
            return H.up(target, function (e) {
                var i = tags.indexOf(e.tagName.toLowerCase());
                if (tags[0] == '#contenteditable#') return e.getAttribute('contenteditable') == 'false';
                return i >= 0 && (!names[i] || (e.getAttribute(names[i]) || '').toLowerCase() == values[i])
                    && (!self._inputType || e.type == self._inputType) && (!self._test || self._test(e));
            });
        },
        _usable: function () { return true; },
        _click: function () {
            var menu = this._toolbar, p = menu._editPanel;
            menu.hide();
            if (this._enabled) this._act(p, this._target);
        },
        // an item with a popup opens it for its element: context {panel, element, range}
        _act: function (p, e) {
            var holder = (this._popupHolderId && $find(this._popupHolderId));
            if (holder && this._relatedPopupClassName)
                holder.openPopup(this._relatedPopupClassName, this._popupIdentity, this.get_element(), { panel: p, element: e, range: H.range(p).cloneRange() });
        },
        setMode: function () { }
    });
    var item = function (name, act, members) {
        members = members || {};
        if (act) members._act = act;
        return H.define(ns, name, I, members);
    };
    var button = function (name) { return function (p) { H.actions[name](p); }; }, unwrap = H.changed(function (p, e) { H.unwrap(e); });
    var selected = function (p) { return !H.range(p).collapsed; };
    var anchor = function (e) { return e.hasAttribute('name') && !e.hasAttribute('href'); }, link = function (e) { return e.hasAttribute('href'); };
    item('CopyItem', button('Copy'), { _usable: selected });
    item('CutItem', button('Cut'), { _usable: selected });
    item('PasteItem', button('Paste'));
    item('PasteTextItem', button('PasteText'));
    item('PasteWordItem', button('PasteWord'));
    item('SelectAllItem', button('SelectAll'));
    item('MakeEditable', H.changed(function (p, e) { e.removeAttribute('contenteditable'); }));
    item('EditAnchorItem', null, { _test: anchor });
    item('EditLinkItem', null, { _test: link });
    item('RemoveAnchorItem', unwrap, { _test: anchor });
    item('RemoveLinkItem', unwrap, { _test: link });
    item('RemoveDivWithoutContentItem', unwrap);
    item('RemoveFormWithoutContentItem', unwrap);
    Array.forEach(['RemoveDivItem', 'RemoveFlashItem', 'RemoveFormItem', 'RemoveImageItem', 'RemoveInputItem', 'RemoveMediaItem',
        'RemoveRowItem', 'RemoveTableItem'], function (name) { item(name, H.changed(function (p, e) { H.remove(e); })); });
    item('RemoveColumnItem', H.changed(function (p, e) { H.removeColumn(e); }));
    item('InsertColumnAfterItem', H.changed(function (p, e) { H.addColumn(e, this._after); }));
    item('InsertRowBelowItem', H.changed(function (p, e) { H.addRow(e, this._below); }));
    H.defineAll(ns, I, ['EditFlashItem', 'EditFlashVideoItem', 'EditInputItem']);
    item('SeparatorItem', null, { _separator: true });
    item('MakeEditableSeparatorItem', null, { _separator: true });
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
