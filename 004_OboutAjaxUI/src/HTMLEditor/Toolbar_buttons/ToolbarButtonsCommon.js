// The toolbar buttons, created by their toolbar, and the editing helpers they share with the context menu,
// the quick-formatting panel and the popups (all working on the design document of an edit panel). A button
// is shown in the modes of activeModesIds; a status button shows whether its format is on at the selection;
// a mode button switches its edit panel's mode, a command button posts its command back, a popup button
// opens its popup through the popup holder, telling it the panel and the selection. Buttons that differ only
// by the command they run are one table (commands); the others say what they do in actions.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.ToolbarButton';
    if (H.ToolbarButton && H.ToolbarButton.CommonButton) return;

    H.win = function (panel) { return panel._designPanel.get_element().contentWindow; };
    // the selection's range (set to range when given; a caret at the end of the content when there is none)
    H.range = function (panel, range) {
        var d = H.win(panel).document, s = d.getSelection();
        if (range) s.removeAllRanges(), s.addRange(range);
        if (!s.rangeCount) {
            var r = d.createRange();
            r.selectNodeContents(d.body);
            r.collapse(false);
            s.addRange(r);
        }
        return s.getRangeAt(0);
    };
    // the element the selection is in, or the one element it holds
    H.node = function (panel, range) {
        var r = range || H.range(panel), n = r.startContainer;
        if (n.nodeType == 1 && r.endContainer == n && r.endOffset == r.startOffset + 1) n = n.childNodes[r.startOffset];
        return n.nodeType == 1 ? n : n.parentNode;
    };
    // the nearest of node and its ancestors below the body that test accepts
    H.up = function (node, test) {
        for (; node && node.tagName && !/^(BODY|HTML)$/.test(node.tagName); node = node.parentNode) if (test(node)) return node;
        return null;
    };
    H.tag = function (name) { return function (e) { return e.tagName.toLowerCase() == name.toLowerCase(); }; };
    H.exec = function (panel, command, arg, css) {
        var w = H.win(panel), d = w.document;
        w.focus();
        H.range(panel);
        d.execCommand('styleWithCSS', false, !!css);
        var done = d.execCommand(command, false, arg);
        H.update(panel);
        return done;
    };
    // puts node in place of the selection (range when given), or around the selected content when wrap; a block
    // splits the paragraph it is put in
    H.insert = function (panel, node, range, wrap) {
        var w = H.win(panel), r = H.range(panel, range), p, tail;
        w.focus();
        if (node.nodeType == 3) return w.document.execCommand('insertText', false, node.data), H.update(panel);
        if (wrap && !r.collapsed) node.appendChild(r.extractContents());
        else r.deleteContents();
        p = /^(DIV|FORM|TABLE|HR|[OU]L|P|H\d|PRE)$/.test(node.tagName) && H.up(H.node(panel, r), function (e) { return /^(P|H\d|PRE|ADDRESS)$/.test(e.tagName); });
        if (p) {
            r.setEndAfter(p);
            tail = r.extractContents().firstChild;
            p.parentNode.insertBefore(node, p.nextSibling);
            node.parentNode.insertBefore(tail, node.nextSibling);
            Array.forEach([p, tail], function (e) { if (e && !/\S/.test(e.textContent) && !e.querySelector('img,input,embed,object')) H.remove(e); });
        } else r.insertNode(node);
        r.setStartAfter(node);
        r.collapse(true);
        H.range(panel, r);
        H.renew(panel);
    };
    H.unwrap = function (e) {
        while (e.firstChild) e.parentNode.insertBefore(e.firstChild, e);
        e.parentNode.removeChild(e);
    };
    H.remove = function (e) { e.parentNode.removeChild(e); };
    // the elements of the design document matching selector that the selection touches
    H.touched = function (panel, selector) {
        var r = H.range(panel);
        return [].filter.call(H.win(panel).document.body.querySelectorAll(selector), function (e) { return r.intersectsNode(e); });
    };
    // the innermost blocks the selection touches (the selection made a paragraph when it is in none)
    H.blocks = function (panel) {
        var css = 'p,div,h1,h2,h3,h4,h5,h6,li,td,th,pre,blockquote,address', list = H.touched(panel, css);
        if (!list.length) H.exec(panel, 'formatBlock', 'p'), list = H.touched(panel, css);
        return list.filter(function (e) { return !list.some(function (o) { return o != e && e.contains(o); }); });
    };
    // removes a style (and the font colour) from the elements the selection touches
    H.clear = function (panel, style) {
        Array.forEach(H.touched(panel, '[style],font'), function (e) {
            e.style[style] = '';
            if (style == 'color') e.removeAttribute('color');
            if (!e.getAttribute('style')) e.removeAttribute('style');
        });
    };
    // the selected text in upper or lower case
    H.textCase = function (panel, upper) {
        var r = H.range(panel), a = [r.startContainer, r.startOffset, r.endContainer, r.endOffset],
            w = r.commonAncestorContainer.ownerDocument.createTreeWalker(r.commonAncestorContainer, 4), n = w.currentNode;
        for (; n; n = w.nextNode()) if (n.nodeType == 3 && r.intersectsNode(n)) {
            var s = n == a[0] ? a[1] : 0, e = n == a[2] ? a[3] : n.data.length, t = n.data.substring(s, e);
            n.replaceData(s, e - s, upper ? t.toUpperCase() : t.toLowerCase());
        }
        r.setStart(a[0], a[1]);
        r.setEnd(a[2], a[3]);
        H.range(panel, r);
    };
    // table cells, rows and columns
    H.rows = function (cell) { return H.up(cell, H.tag('table')).rows; };
    // a new cell (like model, when given) in row tr before the cell before (or last)
    H.newCell = function (tr, before, model) {
        var c = model ? model.cloneNode(false) : tr.ownerDocument.createElement('td');
        Array.forEach(['id', 'colspan', 'rowspan'], function (name) { c.removeAttribute(name); });
        c.innerHTML = '&nbsp;';
        return tr.insertBefore(c, before || null);
    };
    H.addColumn = function (cell, after) {
        var i = cell.cellIndex;
        [].forEach.call(H.rows(cell), function (tr) {
            var c = tr.cells[i];
            H.newCell(tr, c ? (after ? c.nextSibling : c) : null, c);
        });
    };
    H.removeColumn = function (cell) {
        var i = cell.cellIndex;
        [].forEach.call(H.rows(cell), function (tr) { if (tr.cells[i]) tr.deleteCell(i); });
    };
    H.addRow = function (tr, below) {
        var n = tr.ownerDocument.createElement('tr');
        for (var i = 0; i < tr.cells.length; i++) H.newCell(n, null, tr.cells[i]);
        return tr.parentNode.insertBefore(n, below ? tr.nextSibling : tr);
    };
    // the toolbars of the panel show the state at the selection
    H.update = function (panel) {
        Array.forEach(panel._toolbars || [], function (toolbar) {
            Array.forEach(toolbar._buttons, function (button) { if (button._update) button._update(panel); });
        });
    };
    // content changed by script: the browser's undo would replay its earlier editing against it and mix old and new
    // content, so the body is made anew (a copy, with the selection), which leaves the browser nothing to undo
    H.renew = function (panel) {
        var d = H.win(panel).document, b = d.body, c = b.cloneNode(true), r = H.range(panel), o = [r.startOffset, r.endOffset],
            at = function (n) {
                for (var path = []; n != b; n = n.parentNode) path.unshift([].indexOf.call(n.parentNode.childNodes, n));
                return path.reduce(function (n, i) { return n.childNodes[i]; }, c);
            }, start = at(r.startContainer), end = at(r.endContainer);
        d.documentElement.replaceChild(c, b);
        r = d.createRange();
        r.setStart(start, o[0]);
        r.setEnd(end, o[1]);
        H.range(panel, r);
        H.update(panel);
    };
    // act (on panel p, and an element or value e) changes the content by script: the body is made anew after it
    H.changed = function (act) { return function (p, e) { act.call(this, p, e); H.renew(p); }; };
    // the panel's design document tells its toolbars when the selection changes, selects an image, Flash or media
    // element clicked (the browser selects none), and pastes as PasteText / PasteWord asked
    H.watch = function (panel) {
        if (panel._watched) return;
        panel._watched = true;
        var d = H.win(panel).document, update = function () { H.update(panel); };
        Array.forEach(['selectionchange', 'keyup', 'mouseup'], function (name) { d.addEventListener(name, update); });
        d.addEventListener('mouseup', function (ev) {
            if (!/^(IMG|EMBED|OBJECT)$/.test(ev.target.tagName)) return;
            var r = d.createRange();
            r.selectNode(ev.target);
            H.range(panel, r);
        });
        d.addEventListener('paste', function (ev) {
            var as = panel._pasteAs, data = ev.clipboardData, html;
            if (!as) return;
            panel._pasteAs = null;
            ev.preventDefault();
            html = as == 'word' && data.getData('text/html');
            html = html ? html.replace(/<!--[\s\S]*?-->|<(style|xml|head)[^>]*>[\s\S]*?<\/\1>|<\/?(o:|meta|link|html|body)[^>]*>/gi, '')
                .replace(/\s(class|lang)=("[^"]*"|\S+)/gi, '').replace(/\sstyle="[^"]*mso-[^"]*"/gi, '')
                : H.encode(data.getData('text/plain')).replace(/\r?\n/g, '<br />');
            d.execCommand('insertHTML', false, html);
        });
    };
    // localized texts of the design panel ("Use {0}", ...)
    H.say = function (panel, name, text, key) {
        return (panel._designPanel['_' + name] || text).replace('{0}', (panel._designPanel._useVerb || 'Use {0}').replace('{0}', key));
    };

    var commands = {
        Bold: 'bold', Italic: 'italic', Underline: 'underline', StrikeThrough: 'strikeThrough', SubScript: 'subscript',
        SuperScript: 'superscript', JustifyLeft: 'justifyLeft', JustifyCenter: 'justifyCenter', JustifyRight: 'justifyRight',
        JustifyFull: 'justifyFull', Undo: 'undo', Redo: 'redo', IncreaseIndent: 'indent', DecreaseIndent: 'outdent',
        OrderedList: 'insertOrderedList', BulletedList: 'insertUnorderedList', RemoveLink: 'unlink', InsertHR: 'insertHorizontalRule',
        RemoveStyles: 'removeFormat', SelectAll: 'selectAll'
    };
    var dir = function (value) {
        return H.changed(function (p) { Array.forEach(H.blocks(p), function (e) { if (value) e.dir = value; else e.removeAttribute('dir'); }); });
    };
    var clip = function (command, key) { return function (p) { if (!H.exec(p, command)) alert(H.say(p, '', '{0}', key)); }; };
    var pasteAs = function (as, name, text) { return function (p) { p._pasteAs = as; alert(H.say(p, name, text, 'Ctrl+V')); }; };
    var format = ['fontFamily', 'fontSize', 'fontWeight', 'fontStyle', 'textDecoration', 'color', 'backgroundColor'];
    // what a button (or the context-menu item mirroring it) does to the content of panel p
    H.actions = {
        Cut: clip('cut', 'Ctrl+X'), Copy: clip('copy', 'Ctrl+C'), Paste: clip('paste', 'Ctrl+V'),
        PasteText: pasteAs('text', 'onPastePlainText', 'Plain text pasting is switched on. Just now: {0}'),
        PasteWord: pasteAs('word', 'onPasteFromMSWord', 'Pasting from MS Word is switched on. Just now: {0}'),
        Paragraph: function (p) { H.exec(p, 'formatBlock', 'p'); },
        ToLowerCase: H.changed(function (p) { H.textCase(p, false); }),
        ToUpperCase: H.changed(function (p) { H.textCase(p, true); }),
        SelectNone: function (p) { H.range(p).collapse(true); },
        Print: function (p) { H.win(p).print(); },
        ForeColorClear: H.changed(function (p) { H.clear(p, 'color'); }),
        BackColorClear: H.changed(function (p) { H.clear(p, 'backgroundColor'); }),
        RemoveAlignment: H.changed(function (p) { Array.forEach(H.blocks(p), function (e) { e.removeAttribute('align'); e.style.textAlign = ''; }); }),
        Ltr: dir('ltr'), Rtl: dir('rtl'), RemoveDirection: dir(''),
        MakeNotEditable: function (p) {
            var e = H.win(p).document.createElement('span');
            e.contentEditable = 'false';
            H.insert(p, e, null, true);
        },
        // the format at the selection, and the format taken by GetFormat put around the selection
        GetFormat: function (p) {
            var c = H.win(p).getComputedStyle(H.node(p));
            p._format = {};
            Array.forEach(format, function (name) { p._format[name] = c[name]; });
        },
        ApplyFormat: function (p) {
            if (!p._format) return;
            var e = H.win(p).document.createElement('span');
            for (var name in p._format) e.style[name] = p._format[name];
            H.insert(p, e, null, true);
        },
        // named anchors outlined in the design document (a style sheet of its head, not part of the content)
        AnchorsToggle: function (p) {
            var d = H.win(p).document, s = d.getElementById('oae_anchors');
            if (s) H.remove(s);
            else {
                s = d.createElement('style');
                s.id = 'oae_anchors';
                s.textContent = 'a[name]{border:1px dashed #00f;padding-left:8px}';
                d.getElementsByTagName('head')[0].appendChild(s);
            }
            H.update(p);
        },
        ContextMenuButton: function (p) {
            var m = p._contextMenu, r = H.range(p).getBoundingClientRect(), f = p._designPanel.get_element().getBoundingClientRect();
            if (m) m.open(p, H.node(p), f.left + r.left, f.top + r.bottom);
        }
    };
    for (var name in commands) H.actions[name] = (function (c) { return function (p) { H.exec(p, c); }; })(commands[name]);
    var on = function (p, test) { return !!H.up(H.node(p), test); }, states = {
        Paragraph: function (p) { return H.win(p).document.queryCommandValue('formatBlock') == 'p'; },
        RemoveAlignment: function (p) { return !on(p, function (e) { return e.align || e.style.textAlign; }); },
        Ltr: function (p) { return on(p, function (e) { return e.dir == 'ltr'; }); },
        Rtl: function (p) { return on(p, function (e) { return e.dir == 'rtl'; }); },
        RemoveDirection: function (p) { return !on(p, function (e) { return e.dir; }); },
        AnchorsToggle: function (p) { return !!H.win(p).document.getElementById('oae_anchors'); }
    };

    var B = H.define(ns, 'CommonButton', Obout.Ajax.UI.ControlBase, {
        initialize: function () {
            B.callBaseMethod(this, 'initialize');
            var e = this.get_element();
            if (this._numberInGlobal >= 0 && e.src) H.images[this._numberInGlobal] = e.src;
            this._onclick = Function.createDelegate(this, this._click);
            e.addEventListener('click', this._onclick);
            // the design document keeps the focus and the selection
            if (!this._select) e.addEventListener('mousedown', function (ev) { ev.preventDefault(); });
        },
        dispose: function () {
            if (this._onclick) this.get_element().removeEventListener('click', this._onclick);
            B.callBaseMethod(this, 'dispose');
        },
        _editPanel: function () { return this._toolbar && this._toolbar._editPanel; },
        _click: function () {
            var p = this._editPanel(), act = H.actions[this._kind];
            if (p && act) act.call(this, p);
        },
        _update: function (p) {
            var test = states[this._kind], c = commands[this._kind];
            if (this._isStatus && (test || c)) this._press(test ? test(p) : H.win(p).document.queryCommandState(c));
        },
        _press: function (on) { this.get_element().style.backgroundColor = on ? '#bcd' : ''; },
        // shown when the mode is one of the button's modes
        setMode: function (mode) {
            var active = Array.contains(('' + this._activeModesIds).split(';'), '' + mode), style = this.get_element().style;
            if (this._preservePlace) style.visibility = active ? '' : 'hidden';
            else style.display = active ? '' : 'none';
            if (this._editPanel() && mode == 0) H.watch(this._editPanel());
        }
    }, ['activeModesIds', 'isStatus', 'preservePlace', 'ignoreTab', 'numberInGlobal', 'activeMode', 'commandName', 'commandArgument',
        'relatedPopupClassName', 'popupIdentity', 'popupHolderId', 'inputType', 'input', 'innerCell', 'select', 'fixedColorButtonID',
        'defaultColor', 'methodButtonID', 'colorDivID', 'tagName', 'className', 'attributeName', 'attributeValue', 'imageSrc',
        'isRightToLeft', 'after', 'below', 'flvPlayerUrl', 'flvUrlParameter', 'flvAdditionalParameters']);
    B.prototype._activeModesIds = '0';
    B.prototype._numberInGlobal = -1;

    var M = H.define(ns, 'ModeButton', B, {
        _click: function () { if (this._editPanel()) this._editPanel().set_activeMode(this._activeMode); },
        setMode: function (mode) {
            B.prototype.setMode.call(this, mode);
            this._press(mode == this._activeMode);
        }
    });
    var C = H.define(ns, 'CommandButton', B, {
        _click: function () { if (this._editPanel()) this._editPanel().command(this._commandName, this._commandArgument); }
    });
    // opens the popup for the panel and its selection: context {panel, range}
    var P = H.define(ns, 'OpenPopupButton', B, {
        _open: function (context) {
            var holder = (this._popupHolderId && $find(this._popupHolderId)), p = this._editPanel();
            context = context || {};
            if (p) context.panel = p, context.range = H.range(p).cloneRange();
            if (holder) holder.openPopup(this._relatedPopupClassName, this._popupIdentity, this.get_element(), context);
            return context;
        },
        _click: function () { this._open(); }
    });
    M.prototype._activeModesIds = '0;1;2';
    C.prototype._activeModesIds = '0;1;2';
    H.defineAll(ns, M, ['DesignMode', 'HtmlMode', 'PreviewMode']);
    H.define(ns, 'CancelButton', C);
    // Submit has the page's validators (where it has some) check the content first (in the HTML field, which they read),
    // as a submit button does: the form's submit handler then stops the post when one fails
    H.define(ns, 'SubmitButton', C, {
        _click: function () {
            var p = this._editPanel();
            if (p && typeof Page_ClientValidate == 'function') p._htmlPanel.get_element().value = p.get_content(), Page_ClientValidate();
            C.prototype._click.call(this);
        }
    });
    H.defineAll(ns, P, ['ImportDocument', 'InsertAnchor', 'InsertInput', 'InsertLink', 'SpellCheck']);

    // colours: a colour button opens the colour picker; the picked colour is applied (as command), or given to
    // the fixed-colour button beside the selector, which shows it and applies it when clicked
    var K = H.define(ns, 'ColorButton', P, {
        _click: function () {
            var self = this, context = this._open({
                done: function (color) {
                    var fixed = $find(self._fixedColorButtonID);
                    H.range(context.panel, context.range);
                    if (fixed) fixed.setColor(color), fixed._click();
                    else if (self._command) H.exec(self._editPanel(), self._command, color, true);
                }
            });
        }
    });
    H.define(ns, 'ForeColor', K).prototype._command = 'foreColor';
    H.defineAll(ns, H.define(ns, 'ColorSelector', K), ['BackColorSelector', 'ForeColorSelector']);
    var F = H.define(ns, 'FixedColorButton', B, {
        _click: function () {
            if (this._editPanel()) H.exec(this._editPanel(), this._command, this._color || this._defaultColor, true);
        },
        setColor: function (color) {
            this._color = color;
            $get(this._colorDivID).style.backgroundColor = color;
        }
    });
    H.define(ns, 'FixedForeColor', F).prototype._command = 'foreColor';
    H.define(ns, 'FixedBackColor', F).prototype._command = 'hiliteColor';

    // font name, size and header lists
    var S = H.define(ns, 'SelectButton', B, {
        initialize: function () {
            S.callBaseMethod(this, 'initialize');
            var self = this;
            this._select.addEventListener('change', function () { if (self._editPanel() && self._select.value) self._apply(self._editPanel(), self._select.value); });
        },
        _apply: function () { }
    });
    var DS = H.define(ns, 'DesignModeSelectButton', S);
    H.define(ns, 'FontName', DS, { _apply: function (p, v) { H.exec(p, 'fontName', v, true); } });
    H.define(ns, 'Header', DS, { _apply: function (p, v) { H.exec(p, 'formatBlock', v); } });
    H.define(ns, 'FontSize', DS, {
        // the browser's largest size marks the selection, then gets the chosen size
        _apply: H.changed(function (p, v) {
            H.exec(p, 'fontSize', 7);
            [].forEach.call(H.win(p).document.querySelectorAll('font[size="7"]'), function (f) {
                var s = f.ownerDocument.createElement('span');
                s.style.fontSize = v;
                f.parentNode.insertBefore(s, f);
                s.appendChild(f);
                H.unwrap(f);
            });
        })
    });

    // what the selection looks like, and the length of the content as HTML and as text
    H.define(ns, 'TextIndicator', B, {
        _update: function (p) {
            var c = H.win(p).getComputedStyle(H.node(p)), s = this._innerCell.style;
            Array.forEach(format, function (name) { s[name] = c[name]; });
        }
    });
    H.define(ns, 'HtmlTextCounter', B, { _update: function (p) { this._input.value = p.get_content().length; } });
    H.define(ns, 'PlainTextCounter', B, { _update: function (p) { this._input.value = H.win(p).document.body.textContent.length; } });

    // the editor (and its table) over the whole window (z-index: the editor's fullScreenZIndex), and back
    H.define(ns, 'FullScreen', B, {
        _click: function () {
            var e = this.get_element(), t;
            for (; e && !(e.control && H.Editor.isInstanceOfType(e.control)); e = e.parentNode);
            if (!e) return;
            t = e.firstElementChild;
            if (this._saved) e.style.cssText = this._saved[0], t.style.cssText = this._saved[1], this._saved = null;
            else {
                this._saved = [e.style.cssText, t.style.cssText];
                e.style.cssText += ';position:fixed;left:0;top:0;width:100%;height:100%;background:#fff;z-index:' + (e.control._fullScreenZIndex || 1000);
                t.style.height = '100%';
            }
            this._press(!!this._saved);
        }
    }).prototype._activeModesIds = '0;1;2';

    // the buttons the tables above describe, and the plain ones
    var names = [];
    for (name in H.actions) names.push(name);
    Array.forEach(names, function (name) { H.define(ns, name, B).prototype._kind = name; });
    H.defineAll(ns, B, ['ImageButton', 'MethodButton', 'ToggleButton', 'ButtonsGroup', 'BoxButton', 'ColorDiv', 'VerticalSeparator',
        'HorizontalSeparator']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
