// Client side of the Tree. The server sends its settings, node data and styles as JSON strings
// (props, evts, style). Expand/collapse, select and edit happen in the page; the client-state field
// <id>_ClientState records {Expanded, Selected, OnDemandState} for the next postback. Server work goes
// by postback (__doPostBack(uniqueId, {type, ...}): 0/1/2 drop, 4 server expand, 5 select, 6 edit)
// or, for ServerSideCallback nodes, by callback ({type: 3, NodeIndex, IsSelected, OnDemandState}),
// whose answer "nodeData|-1||<li>|state" replaces the node. A node is named by its hierarchical
// index "i:j:k". Client event handlers get (tree, {node, index, value, text, ...}); false cancels.
Type.registerNamespace('Obout.Ajax.UI.TreeView');

if (!Obout.Ajax.UI.TreeView.Tree) {
    Obout.Ajax.UI.TreeView.Tree = function (element) {
        Obout.Ajax.UI.TreeView.Tree.initializeBase(this, [element]);
        this._props = this._evts = this._style = null;
    };
    Obout.Ajax.UI.TreeView.Tree.prototype = {
        get_props: function () { return this._props; },
        set_props: function (value) { this._props = value; },
        get_evts: function () { return this._evts; },
        set_evts: function (value) { this._evts = value; },
        get_style: function () { return this._style; },
        set_style: function (value) { this._style = value; },

        initialize: function () {
            Obout.Ajax.UI.TreeView.Tree.callBaseMethod(this, 'initialize');
            var root = this.get_element(), first = function (s) { return s ? JSON.parse(s)[0] : {}; };
            this._p = first(this._props);
            this._e = first(this._evts);
            this._s = first(this._style);
            this._data = {};
            this._addData(this._p.nodeData);
            this._field = $get(root.id + '_ClientState');
            this._state = this._field && this._field.value ? JSON.parse(this._field.value) : {};
            this._root = root.getElementsByTagName('UL')[0];
            $addHandlers(root, { click: this._onClick, dblclick: this._onDblClick, mousedown: this._onMouseDown,
                mouseover: this._onOver, mouseout: this._onOut }, this);
            if (this._p.enableKeyBoardSupport) { root.tabIndex = 0; $addHandlers(root, { keydown: this._onKey }, this); }
        },
        dispose: function () {
            $clearHandlers(this.get_element());
            Obout.Ajax.UI.TreeView.Tree.callBaseMethod(this, 'dispose');
        },

        // the DOM of a node: li > div.node (icon, image, span.textcon) + ul.subnode of the children
        _li: function (el) {
            while (el && el.tagName != 'LI') el = el.parentNode;
            return el && this.get_element().contains(el) ? el : null;
        },
        _node: function (li) { return li.children[0]; },
        _sub: function (li) { var ul = li.lastElementChild; return ul && ul.tagName == 'UL' ? ul : null; },
        _text: function (li) { return this._node(li).querySelector('.textcon'); },
        _index: function (li) {
            var parts = [];
            while (li) {
                for (var i = 0, s = li; (s = s.previousElementSibling); i++);
                parts.unshift(i);
                li = li.parentNode.parentNode.tagName == 'LI' ? li.parentNode.parentNode : null;
            }
            return parts.join(':');
        },
        _nodeData: function (li) { return this._data[this._index(li)] || {}; },
        _addData: function (list) {
            for (var i = 0; list && i < list.length; i++) this._data[list[i].Index] = list[i].Data;
        },
        // the class names a node style gives (root style on the first level, else node style; leaf style on leaves)
        _css: function (li, key) {
            var s = this._s, all = [li.parentNode === this._root ? s.rootNodeStyle : s.nodeStyle, this._sub(li) ? null : s.leafNodeStyle];
            return all.map(function (st) { return st && st[key] || ''; }).join(' ');
        },
        _cls: function (el, names, on) {
            names.split(' ').forEach(function (n) { if (n) el.classList.toggle(n, on); });
        },
        _fire: function (name, li, args) {
            var f = this._e[name];
            if (!f) return;
            if (typeof f == 'string') f = this._e[name] = (0, eval)(f);
            args = args || {};
            if (li) {
                args.node = li;
                args.index = this._index(li);
                args.value = this._nodeData(li).value || '';
                args.text = this._text(li).textContent;
            }
            return f(this, args);
        },

        // client state, posted with the form
        _set: function (name, index, value) {
            var list = (this._state[name] || []).filter(function (p) { return p.Index != index; });
            list.push({ Index: index, Value: value });
            this._state[name] = list;
            if (this._field) this._field.value = JSON.stringify(this._state);
        },
        _postBack: function (args) {
            __doPostBack(this._p.uniqueId, JSON.stringify(args));
        },

        _canSelect: function (li) { return true; },
        _canToggle: function (li) { return true; },
        _onClick: function (e) {
            var t = e.target, li = this._li(t);
            if (!li || this._editing || !this._node(li).contains(t)) return;
            if (this._p.enableKeyBoardSupport) this.get_element().focus({ preventScroll: true });
            if (/(^| )_?ic( |$)/.test(t.className)) return this._toggle(li);
            for (var a = t; a != li; a = a.parentNode) if (a.tagName == 'A') return;
            if (this._nodeData(li).selectMode == 1) this._toggle(li);
            else if (this._canSelect(li)) this._select(li, e.ctrlKey, this._p.allowNodeEdit);
        },

        expanded: function (li) { var ul = this._sub(li); return !!ul && ul.style.display == 'block'; },
        _toggle: function (li) {
            if (!this._canToggle(li)) return;
            var ul = this._sub(li), index = this._index(li), open = !this.expanded(li), mode = this._nodeData(li).expandMode;
            if (this._fire(open ? 'onNodeExpand' : 'onNodeCollapse', li) === false) return;
            if (!ul) {
                if (open && mode == 1) this._postBack({ type: 4, NodeIndex: index });
                if (open && mode == 2) this._populate(li, index);
                return;
            }
            ul.style.display = open ? 'block' : 'none';
            var icon = this._node(li).children[0], images = this._p.images;
            if (icon.tagName == 'IMG') { if (images) icon.src = open ? images.expImg : images.colImg; }
            else icon.className = 'ic ' + (open ? 'exp' : 'col');
            this._set('Expanded', index, open);
            if (open) this._fire('onAfterNodeExpand', li);
        },

        selected: function () {
            return Array.prototype.map.call(this.get_element().querySelectorAll('.node.selected'), function (n) { return n.parentNode; });
        },
        _mark: function (li, on) {
            this._cls(this._node(li), 'selected ' + this._css(li, 'SelectedNodeCSS'), on);
            this._set('Selected', this._index(li), on);
        },
        // selects li (with add and multi-selection: toggles it beside the others); true when selected
        _choose: function (li, add) {
            var multi = add && this._p.enableMultiNodeSelection, on = !(multi && this._node(li).classList.contains('selected'));
            if (!multi) this.selected().forEach(function (n) { if (n != li) this._mark(n, false); }, this);
            this._mark(li, on);
            return on;
        },
        // with wait (a click on a tree whose double click edits), the postback waits out a double click, which edits instead
        _select: function (li, add, wait) {
            if (this._fire('onNodeSelect', li) === false) return;
            var self = this, index = this._index(li);
            clearTimeout(this._posting);
            if (this._choose(li, add) && this._p.autoPostBackOnNodeSelect)
                this._posting = setTimeout(function () { self._postBack({ type: 5, NodeIndex: index }); }, wait ? 500 : 0);
        },

        // keys of the focused tree (enableKeyBoardSupport): up/down move the selection between the visible nodes,
        // right expands or goes to the first child, left collapses or goes to the parent, Enter selects
        _onKey: function (e) {
            var k = e.keyCode, root = this.get_element(), li = this.selected().pop();
            if (e.target != root || e.altKey || e.ctrlKey || [13, 37, 38, 39, 40].indexOf(k) < 0) return;
            e.preventDefault();
            var shown = Array.prototype.filter.call(root.getElementsByTagName('LI'), function (n) { return n.offsetParent; }),
                to = !li ? shown[0] : k == 38 || k == 40 ? shown[shown.indexOf(li) + k - 39]
                    : k == 39 && this.expanded(li) ? this._sub(li).children[0] : k == 37 && !this.expanded(li) ? this._li(li.parentNode) : null;
            if (to) this._choose(to);
            else if (k == 13) this._select(li);
            else if (k == 37 ? this.expanded(li) : k == 39 && (this._sub(li) || this._nodeData(li).expandMode)) this._toggle(li);
        },

        // on-demand children by callback
        _populate: function (li, index) {
            var self = this, wait = document.createElement('span'), node = this._node(li);
            wait.className = 'obLoading';
            wait.innerHTML = this._p.loadingMessage || 'Loading...';
            node.appendChild(wait);
            var f = window.theForm; // the callback posts the form fields as they are now
            if (f && f.WebForm_InitCallback) { f.__theFormPostData = ''; f.__theFormPostCollection = []; f.WebForm_InitCallback(); }
            else if (window.WebForm_InitCallback) { __theFormPostData = ''; __theFormPostCollection = []; WebForm_InitCallback(); }
            var arg = { type: 3, NodeIndex: index, IsSelected: node.classList.contains('selected'), OnDemandState: this._state.OnDemandState || [] };
            WebForm_DoCallback(this._p.uniqueId, JSON.stringify(arg), function (r) { self._populated(li, index, r); },
                null, function (message) { node.removeChild(wait); self._fire('onCallbackError', li, { message: message }); }, true);
        },
        _populated: function (li, index, r) {
            var at = r.indexOf('|-1||'), last = r.lastIndexOf('|'), box = document.createElement('ul');
            if (at > 0) this._addData(JSON.parse(r.substring(0, at)));
            box.innerHTML = r.substring(at + 5, last);
            var item = box.children[0];
            li.parentNode.replaceChild(item, li);
            this._data[index] = this._data[index] || {};
            this._data[index].expandMode = 0;
            if (r.length > last + 1) {
                this._state.OnDemandState = this._state.OnDemandState || [];
                this._state.OnDemandState.push({ Index: index, Value: r.substring(last + 1) });
            }
            this._set('Expanded', index, true);
            this._fire('onAfterNodeExpand', item);
        },

        // editing the text in place; a changed text is posted back
        _onDblClick: function (e) {
            var li = this._li(e.target);
            if (li && this._p.allowNodeEdit && !this._nodeData(li).editDisabled && this._text(li).contains(e.target)) this.edit(li);
        },
        edit: function (li) {
            if (this._fire('onBeforeNodeEdit', li) === false) return;
            clearTimeout(this._posting);
            var self = this, text = this._text(li), old = text.textContent, input = document.createElement('input');
            input.value = old;
            text.style.display = 'none';
            text.parentNode.insertBefore(input, text);
            this._editing = true;
            function end(save) {
                if (!self._editing) return;
                self._editing = false;
                input.parentNode.removeChild(input);
                text.style.display = '';
                if (save && input.value != old && self._fire('onNodeEdit', li, { newText: input.value }) !== false)
                    self._postBack({ type: 6, NodeIndex: self._index(li), NewText: input.value });
            }
            input.onkeydown = function (ev) {
                if (ev.keyCode == 13) { ev.preventDefault(); end(true); }
                if (ev.keyCode == 27) end(false);
            };
            input.onblur = function () { end(true); };
            input.focus();
            input.select();
        },

        // drag and drop: the dragged node is selected; the selected nodes move on the server
        _onMouseDown: function (e) {
            var li = this._li(e.target);
            if (!li || e.button != 0 || this._editing || !this._p.enableDragAndDrop || this._nodeData(li).dragDisabled || !this._text(li).contains(e.target)) return;
            e.preventDefault();
            var self = this, over = null;
            function mark(el) { if (over) over.classList.remove('obDrop'); over = el; if (el) el.classList.add('obDrop'); }
            Obout.Ajax.UI.TreeView.DragDrop.start(e.rawEvent, this._text(li), function () {
                if (self._fire('onNodeDragging', li) === false) return false;
                if (!self._node(li).classList.contains('selected')) self._choose(li, e.ctrlKey);
            }, function (el) {
                var t = self._target(el);
                mark(t && t.el);
                self._fire('onNodeDragStart', li);
            }, function (el) {
                mark(null);
                var t = self._target(el);
                if (!t || self._fire('onNodeDrop', li, { target: t.el, args: t.args }) === false) return;
                t.args.sourceNodeIndex = self._index(li);
                self._postBack(t.args);
            });
        },
        _target: function (el) {
            var li = el && this._li(el);
            if (li && this._node(li).contains(el))
                return this._nodeData(li).dropDisabled || this.selected().some(function (s) { return s.contains(li); }) ? null
                    : { el: this._node(li), args: { type: 0, targetNodeIndex: this._index(li) } };
            var targets = this._p.nodeDropTargets || [];
            for (var i = 0; el && i < targets.length; i++) {
                var d = targets[i], box = $get(d.clientId);
                if (!box || !box.contains(el)) continue;
                if (d.type != 0) return { el: box, args: { type: 2, targetControlId: d.serverId || d.clientId } };
                var tree = $find(d.clientId), o = tree && tree._li(el);
                return o && tree._node(o).contains(el) && !tree._nodeData(o).dropDisabled
                    ? { el: tree._node(o), args: { type: 1, targetNodeIndex: tree._index(o), targetControlId: d.serverId } } : null;
            }
            return null;
        },

        _onOver: function (e) {
            var li = this._li(e.target);
            if (!li || li == this._hover || !this._node(li).contains(e.target)) return;
            this._onOut();
            this._hover = li;
            this._cls(this._node(li), this._css(li, 'HoveredNodeCSS'), true);
            this._fire('onNodeMouseOver', li);
        },
        _onOut: function (e) {
            var li = this._hover;
            if (!li || e && this._node(li).contains(e.rawEvent.relatedTarget)) return;
            this._hover = null;
            this._cls(this._node(li), this._css(li, 'HoveredNodeCSS'), false);
            this._fire('onNodeMouseOut', li);
        }
    };
    Obout.Ajax.UI.TreeView.Tree.registerClass('Obout.Ajax.UI.TreeView.Tree', Obout.Ajax.UI.ControlBase);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
