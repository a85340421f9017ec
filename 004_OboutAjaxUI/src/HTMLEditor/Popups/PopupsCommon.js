// The editor's popups and their buttons. A popup opens beside the element that opens it (attachedToButton)
// or in the middle of the window (or where it was when it closed: the holder's retainPopupPosition), on top
// of the popups open before, moves with its title bar (draggablePopups) and closes by its Close or Cancel
// handler (registeredHandlers: name -> component id; registeredFields: name -> element id); OK calls its _ok.
// It is told what it works on (its context) when it opens. The property dialogs (H.Popups.dialog) say in a
// table which field is which attribute or style of their element.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.Popups';
    if (H.Popups && H.Popups.Popup) return;

    var B = H.define(ns, 'PopupCommonButton', Obout.Ajax.UI.ControlBase, {
        // a click on a popup's button calls its _click
        initialize: function () {
            B.callBaseMethod(this, 'initialize');
            var self = this;
            this.get_element().addEventListener('click', function () { if (self._click) self._click(); });
        }
    }, ['name', 'registeredFields', 'registeredHandlers',
        'attachedToButton', 'autoClose', 'autoDimensions', 'identity', 'insideFormId', 'textSpanID', 'relatedPopupClassName', 'popupIdentity',
        'popupHolderId', 'ownerPopupClientID', 'showDescriptionField', 'textCouple', 'initIndex', 'className', 'useOboutTree', 'relativeUrl',
        'invalidFileExtensionMessage', 'duplicateFileMessage', 'invalidFileNameMessage', 'invalidFileNameChars', 'availableExtensions',
        'httpRoot', 'managedFolders', 'galleryFolders', 'galleryNames', 'uploadErrorMessage', 'emptyNameMessage', 'duplicateNameMessage',
        'emptySrc', 'emptyUrlMessage', 'defaultTarget', 'scaleOnInit', 'useCSS', 'flvPlayerUrl', 'flvUrlParameter', 'flvAdditionalParameters',
        'defaultInnerHtml', 'inputType', 'defaultWidth', 'defaultHeight', 'defaultValue', 'tagName', 'initialInsertRemoveAfter',
        'defaultTable', 'maxsuggestions', 'customDictionaryOnServer', 'autoCloseOnGoodResult', 'showOnResult', 'showCompleteAlert',
        'autoCloseOnComplete', 'addedToCustom', 'spellCheckDone', 'noSuggestions', 'notAllFiles', 'timeOut', 'progressImageSrc',
        'dictionaries_path', 'userfile', 'dictionaries', 'dictionariesLangs']);
    Obout.Ajax.UI.Common.events(B, ['duplicate']);

    // the z-index of the popup opened last; a popup moved by its title bar
    var front = 0, drag = function (e) {
        var title = e.firstElementChild;
        title.style.cursor = 'move';
        title.addEventListener('mousedown', function (ev) {
            var x = ev.clientX - e.offsetLeft, y = ev.clientY - e.offsetTop, move = function (ev) {
                e.style.left = ev.clientX - x + 'px';
                e.style.top = ev.clientY - y + 'px';
            }, up = function () {
                document.removeEventListener('mousemove', move);
                document.removeEventListener('mouseup', up);
            };
            document.addEventListener('mousemove', move);
            document.addEventListener('mouseup', up);
        });
    };
    var P = H.define(ns, 'Popup', B, {
        // opener: the element the popup opens beside; context: what it works on ({panel, range, element} of an
        // edit panel, or {value, done(value)} of another popup's button)
        open: function (opener, context) {
            var self = this, e = this.get_element(), handlers = this._registeredHandlers || {}, holder = this._holder || {};
            this._context = context || {};
            if (!this._bound) {
                this._bound = true;
                Array.forEach(['Close', 'Cancel', 'OK'], function (name) {
                    var handler = handlers[name] && $get(handlers[name]);
                    if (handler) handler.addEventListener('click', function () { if (name == 'OK' && self._ok) self._ok(); else self.close(); });
                });
                if (holder._draggablePopups) drag(e);
            }
            if (!holder._keepPaternity && e.parentNode != document.body) document.body.appendChild(e);
            e.style.display = 'block';
            e.style.zIndex = front = Math.max(front, +e.style.zIndex) + 1;
            if (this._position && holder._retainPopupPosition) {
                e.style.left = this._position[0];
                e.style.top = this._position[1];
            } else if (this._attachedToButton && opener) {
                var r = opener.getBoundingClientRect();
                e.style.left = r.left + 'px';
                e.style.top = r.bottom + 'px';
            } else {
                e.style.left = Math.max(0, (window.innerWidth - e.offsetWidth) / 2) + 'px';
                e.style.top = Math.max(0, (window.innerHeight - e.offsetHeight) / 2) + 'px';
            }
            if (this._holder) this._holder._raise('popupStateChanged', { popup: this, opened: true });
            if (this._load) this._load(this._context);
        },
        close: function () {
            var e = this.get_element();
            this._position = [e.style.left, e.style.top];
            e.style.display = 'none';
            if (this._holder) this._holder._raise('popupStateChanged', { popup: this, opened: false });
        }
    });
    P.prototype._attachedToButton = true;
    var O = H.define(ns, 'OkCancelPopup', P);

    // The buttons of a popup's fields: a toggle shows one of its two texts (textCouple "a/b"); a caller opens its
    // popup with its value and takes and shows the value that popup gives back (a colour; a background {url,
    // repeat, horizontalPosition, verticalPosition, attachment}; a padding {top, right, bottom, left}).
    var BGI = H.define(ns, 'PopupBGIButton', B);
    var T = H.define(ns, 'PopupToggleButton', BGI, {
        initialize: function () {
            T.callBaseMethod(this, 'initialize');
            this._index = this._initIndex;
        },
        _click: function () { this.setIndex(1 - this._index); },
        setIndex: function (i) {
            this._index = i;
            $get(this._textSpanID).innerHTML = this._textCouple.split('/')[i];
        }
    });
    T.prototype._initIndex = 0;
    H.define(ns, 'PopupUnitToggle', T).prototype._textCouple = 'px/%';
    var V = H.define(ns, 'PopupCallerBGI', BGI, {
        _click: function () {
            var self = this, owner = $find(this._ownerPopupClientID), holder = (this._popupHolderId && $find(this._popupHolderId)) || owner && owner._holder;
            if (holder) holder.openPopup(this._relatedPopupClassName, this._popupIdentity, this.get_element(),
                { value: this._value, done: function (v) { self.setValue(v); } });
        },
        setValue: function (v) {
            var t = $get(this._textSpanID);
            if (this._text == null) this._text = t.innerHTML;
            this._value = v;
            if (v && (typeof v == 'string' || v.url)) t.textContent = v.url || v;
            else t.innerHTML = this._text;
            if (this._color) t.parentNode.style.backgroundColor = v || '';
        }
    });
    H.define(ns, 'PopupColorSelector', V).prototype._color = true;
    H.defineAll(ns, V, ['PopupBgImageSelector', 'PopupPaddingSelector', 'BrowseButton']);

    // the colour picker gives the picked colour to its context's done
    H.define(ns, 'ColorPickerPopup', P, {
        _load: function () {
            var self = this, palette = $get(this._registeredFields.ToolkitColorPicker);
            if (this._picker || !palette) return;
            this._picker = palette.parentNode.control;
            this._picker.add_colorPicked(function (sender, args) {
                var done = self._context.done;
                self.close();
                if (done) done(args.color);
            });
        }
    });
    // the cells of the special characters and icons popups call insertCharacter / insertIcon: put at the
    // selection of the edit panel of the popup last opened
    var put = function (make) {
        var popup = H.Popups.putting, c = popup && popup._context;
        if (!c || !c.panel) return;
        H.insert(c.panel, make(H.win(c.panel).document), c.range);
        c.range = H.range(c.panel).cloneRange();
        if (popup._autoClose) popup.close();
    };
    H.define(ns, 'SpecialCharacters', P, { _load: function () { H.Popups.putting = this; } });
    H.define(ns, 'Icons', P, { _load: function () { H.Popups.putting = this; } });
    window.insertCharacter = function (s) {
        var t = document.createElement('textarea');
        t.innerHTML = s;
        put(function (d) { return d.createTextNode(t.value); });
    };
    window.insertIcon = function (src) {
        put(function (d) {
            var e = d.createElement('img');
            e.src = src;
            return e;
        });
    };

    // A property dialog (spec says what it does). Its element is the context's, or the nearest around the
    // context's selection that spec.is accepts; spec.open may give another element to work on. The fields show
    // the element's values as spec.map (or spec.map()) says: field name -> 'attribute' (a checkbox: the
    // attribute is there or not; '=attribute': "true" / "false"), ':style', ':style|px' or ':style|<unit
    // toggle>' (px / %), '*background' or '*padding' (a background or padding button's value); spec.load does
    // the rest. OK checks
    // (spec.check gives a message), writes the fields back (spec.save the rest) and puts a new element
    // (spec.tag, or spec.make) at the selection, around the selected content when spec.wrap (or spec.put does
    // it). A handler named spec's function calls it; one named "<x>Clear" clears button x. Opened by another
    // popup's button (context.done), the dialog shows context.value and gives back its fields' values.
    var sides = ['top', 'right', 'bottom', 'left'], objects = {
        background: function (s, v) {
            if (v === undefined) {
                var url = /url\(["']?(.*?)["']?\)/.exec(s.backgroundImage), p = s.backgroundPosition.split(' ');
                return url ? { url: url[1], repeat: s.backgroundRepeat, horizontalPosition: p[0], verticalPosition: p[1] || '', attachment: s.backgroundAttachment } : '';
            }
            v = v || {};
            s.backgroundImage = v.url ? 'url("' + v.url + '")' : '';
            s.backgroundRepeat = v.url && v.repeat || '';
            s.backgroundPosition = v.url && v.horizontalPosition ? v.horizontalPosition + ' ' + v.verticalPosition : '';
            s.backgroundAttachment = v.url && v.attachment || '';
        },
        padding: function (s, v) {
            var o = {}, any = false;
            Array.forEach(sides, function (side) {
                var p = 'padding' + side.charAt(0).toUpperCase() + side.slice(1);
                if (v === undefined) any = !!(o[side] = s[p].replace(/px$/, '')) || any;
                else s[p] = v && v[side] ? v[side] + (/^[\d.]+$/.test(v[side]) ? 'px' : '') : '';
            });
            return any ? o : '';
        }
    };
    var attr = function (e, a, v) {
        if (v === undefined) return e.getAttribute(a) || '';
        if (v === '' || v === false || v == null) e.removeAttribute(a);
        else e.setAttribute(a, v);
    };
    // a check: the URL is given, or the empty URL (emptySrc) used for it
    H.Popups.needUrl = function (v) { if (!v.url && !this._emptySrc) return this._emptyUrlMessage; };
    // the spec of an embedded plugin's dialog: an embed of type at the selection, or the selection's embed or
    // object of classid (its embed when it holds one), with a URL (or emptySrc)
    H.Popups.plugin = function (classid, type, spec) {
        var save = spec.save;
        spec.tag = 'embed';
        spec.is = function (e) {
            return e.tagName == 'EMBED' ? e.type == type : e.tagName == 'OBJECT' && attr(e, 'classid').toLowerCase() == 'clsid:' + classid;
        };
        spec.open = function (e) { return e && e.tagName == 'OBJECT' && e.querySelector('embed') || e; };
        spec.check = H.Popups.needUrl;
        spec.save = function (e, added, v) {
            e.setAttribute('type', type);
            if (!v.url) e.setAttribute('src', this._emptySrc);
            if (save) save.call(this, e, added, v);
        };
        return spec;
    };
    H.Popups.dialog = function (name, spec, base) {
        return H.define(ns, name, base || O, {
            _spec: spec,
            _load: function (c) {
                var self = this, spec = this._spec, fields = this._fields, n, f, e;
                if (!fields) fields = this._init();
                for (n in fields) this._reset(fields[n]);
                if (c.done) {
                    for (n in c.value || {}) this._set(n, c.value[n]);
                    return;
                }
                e = this._edited = c.element || c.panel && spec.is && H.up(H.node(c.panel, c.range), function (x) { return spec.is.call(self, x); });
                e = this._target = spec.open ? spec.open.call(this, e) : e;
                if (e) this._read(this._map(), e);
                if (fields.scale) {
                    fields.scale.checked = this._scaleOnInit;
                    this._ratio = +fields.width.value / +fields.height.value || e && e.naturalWidth / e.naturalHeight || null;
                }
                if (spec.load) spec.load.call(this, e);
            },
            // the fields and handlers by name; the size fields keep the ratio when scale is checked
            _init: function () {
                var self = this, spec = this._spec, fields = this._fields = {}, n, f;
                for (n in this._registeredFields) fields[n] = $get(this._registeredFields[n]);
                for (n in this._registeredHandlers) if (!/^(OK|Cancel|Close|browse)$/.test(n) && (f = $find(this._registeredHandlers[n]))) {
                    fields[n] = f;
                    if (/Clear$/.test(n)) f._click = (function (x) { return function () { if (fields[x]) fields[x].setValue(''); }; })(n.slice(0, -5));
                    else if (spec[n]) f._click = Function.createDelegate(this, spec[n]);
                }
                if (fields.scale) {
                    var w = fields.width, h = fields.height, keep = function (from, to, r) {
                        from.addEventListener('input', function () { if (fields.scale.checked && self._ratio && +from.value) to.value = Math.round(from.value * r()); });
                    };
                    keep(w, h, function () { return 1 / self._ratio; });
                    keep(h, w, function () { return self._ratio; });
                    fields.url.addEventListener('change', function () {
                        var i = new Image();
                        i.onload = function () {
                            self._ratio = i.width / i.height;
                            if (!w.value) w.value = i.width, h.value = i.height;
                        };
                        i.src = fields.url.value;
                    });
                }
                return fields;
            },
            _map: function () { return typeof this._spec.map == 'function' ? this._spec.map.call(this) : this._spec.map || {}; },
            // a field as the page gave it
            _reset: function (f) {
                if (f.setValue) f.setValue('');
                else if (f.setIndex) f.setIndex(f._initIndex);
                else if (f.type == 'checkbox') f.checked = f.defaultChecked;
                else if (f.options) f.selectedIndex = Math.max(0, [].map.call(f.options, function (o) { return o.defaultSelected; }).indexOf(true));
                else if ('defaultValue' in f) f.value = f.defaultValue;
            },
            _v: function (n) {
                var f = this._fields[n];
                return !f ? '' : f.setValue ? f._value || '' : f.setIndex ? f._index : f.type == 'checkbox' ? f.checked : f.value;
            },
            _set: function (n, v) {
                var f = this._fields[n];
                if (!f || f.tagName == 'DIV') return;
                if (f.setValue) f.setValue(v);
                else if (f.setIndex) f.setIndex(v);
                else if (f.type == 'checkbox') f.checked = !!v;
                else {
                    f.value = v == null ? '' : v;
                    if (f.selectedIndex < 0) f.selectedIndex = 0;
                }
            },
            // the fields of map from element e, and back to it (the fields only accepts)
            _read: function (map, e) {
                for (var n in map) {
                    var m = map[n].split('|'), a = m[0], k = a.charAt(0), f = this._fields[n], v;
                    if (!f) continue;
                    v = k == '*' ? objects[a.slice(1)](e.style) : k == ':' ? e.style[a.slice(1)]
                        : f.type == 'checkbox' ? (k == '=' ? attr(e, a.slice(1)) == 'true' : e.hasAttribute(a)) : attr(e, a.replace('=', ''));
                    if (m[1] && m[1] != 'px') this._set(m[1], /%$/.test(v) ? 1 : 0);
                    if (m[1]) v = v.replace(/^(-?[\d.]+)(px|%)$/, '$1');
                    this._set(n, v);
                }
            },
            _write: function (map, e, only) {
                for (var n in map) {
                    var m = map[n].split('|'), a = m[0], k = a.charAt(0), v = this._v(n);
                    if (!this._fields[n] || only && !only(n)) continue;
                    if (m[1] && /^-?[\d.]+$/.test(v)) v += m[1] != 'px' && this._v(m[1]) ? '%' : 'px';
                    if (k == '*') objects[a.slice(1)](e.style, v);
                    else if (k == ':') e.style[a.slice(1)] = v;
                    else if (k == '=') attr(e, a.slice(1), String(v));
                    else attr(e, a, v === true ? a : v);
                }
                if (!e.getAttribute('style')) e.removeAttribute('style');
            },
            _ok: function () {
                var spec = this._spec, c = this._context, v = {}, e = this._target, n, message, d, added;
                for (n in this._fields) v[n] = this._v(n);
                if (c.done) return this.close(), c.done(v);
                if (spec.check && (message = spec.check.call(this, v))) return alert(message);
                this.close();
                if (!c.panel || !e && !spec.tag && !spec.make) return;
                d = H.win(c.panel).document;
                added = !e;
                e = e || (spec.make ? spec.make.call(this, d) : d.createElement(spec.tag));
                this._write(this._map(), e);
                if (spec.save) spec.save.call(this, e, added, v);
                if (spec.put) spec.put.call(this, e, added);
                else if (added) H.insert(c.panel, e, c.range, spec.wrap);
                if (!added) H.renew(c.panel);
            }
        });
    };

    var C = H.define(ns, 'ContentOnFly', O);
    var G = H.define(ns, 'GalleryManager', H.define(ns, 'BrowserWithPreview', H.define(ns, 'Browser', C)));
    var U = H.define(ns, 'UploadFilePopup', C);
    H.defineAll(ns, O, ['AddFolderPopup', 'DeleteFileConfirm']);
    H.defineAll(ns, G, ['ImageBrowser', 'FlashBrowser', 'MediaBrowser', 'FlashVideoBrowser', 'FileBrowser', 'UrlBrowser']);
    H.defineAll(ns, U, ['UploadImagePopup', 'UploadFlashPopup', 'UploadFlashVideoPopup', 'UploadMediaPopup', 'UploadDocumentPopup']);
    H.defineAll(ns, B, ['PopupBoxButton', 'PopupImageButton', 'PopupCallerImage', 'CloseButton', 'DeleteButton', 'UploadButton', 'RefreshButton',
        'AddFolderButton']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
