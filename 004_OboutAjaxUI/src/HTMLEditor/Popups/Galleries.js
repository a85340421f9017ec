// The galleries' popups. A browser (ContentOnFly) shows in its iframe the page the popup holder makes on the
// fly (GET <page>?__OAT_POPUPHOLDER_CLIENTID=<holder>&__OAT_POPUPHOLDER_ONFLY=<type>: a tree of the gallery
// folders and the array BrowseInformation of {url, tooltip, width, height, info, isFolder}); a click on a tree
// node picks its entry and shows the file's preview (&PREVIEW=<url>) in the preview iframe. Its buttons refresh,
// add a folder (&cmd=addfolder&url=), delete (&cmd=del&url=) and upload (the upload popup posts the file, a
// description and the folder to the gallery's form action, __OAT_POPUPHOLDER_FORMACTION=<gallery type>, in a
// hidden iframe; the answer calls __stopIt__). OK hands the picked file to the popup's owner (the popup whose
// button opened it, or the component of the element it was opened from): owner.browsed(file) when it has that,
// else into the owner's fields url, tooltip, width, height. The import popup puts the file's content, as the
// holder answers it (&url=<file>), into the editor of the button that opened it.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, P = H.Popups;
    if (P.ContentOnFly.prototype._page) return;
    var uploading = null;

    // the holder's endpoint on this page with the given query fields
    function url(holder, fields) {
        var s = location.pathname + '?__OAT_POPUPHOLDER_CLIENTID=' + encodeURIComponent(holder.get_id());
        for (var n in fields) if (fields[n] != null) s += '&' + n + '=' + encodeURIComponent(fields[n]);
        return s;
    }
    function field(popup, name) {
        var f = popup._registeredFields || {};
        return f[name] ? $get(f[name]) : null;
    }
    function extend(a, b) {
        for (var n in b) a[n] = b[n];
        return a;
    }
    // wraps open: takes the owner from the opener and binds the handlers (name -> method) once (the base binds OK
    // to _ok and calls _load on each open)
    function opens(type, handlers) {
        type.prototype.open = function (opener, context) {
            var c = opener && opener.id && $find(opener.id), self = this;
            if (c) this._owner = c._ownerPopupClientID ? $find(c._ownerPopupClientID) : c;
            if (!this._bound) {
                var h = this._registeredHandlers || {};
                for (var name in handlers) (function (method) {
                    if (h[name] && $get(h[name])) $get(h[name]).addEventListener('click', function () { self[method](); });
                })(handlers[name]);
            }
            P.Popup.prototype.open.call(this, opener, context);
        };
    }

    window.iframeLoaded = function (w) {
        var popup = w.frameElement && w.frameElement._popup;
        if (popup && popup._loaded) popup._loaded(w);
    };
    window.previewIframeLoaded = function () { };
    window.__stopIt__ = function (names) {
        var popup = uploading;
        uploading = null;
        if (!popup) return;
        popup.close();
        if (popup._owner && popup._owner._load) popup._owner._load();
    };

    extend(P.ContentOnFly.prototype, {
        _fields: function (more) {
            return extend({ __OAT_POPUPHOLDER_ONFLY: this._className, __OAT_POPUPHOLDER_LPDD: this._identity || '' }, more);
        },
        // loads the popup's page from the holder into its iframe
        _page: function (more) {
            var frame = field(this, 'iframe');
            frame._popup = this;
            frame.src = url(this._holder, this._fields(more));
        }
    });

    extend(P.Browser.prototype, {
        _fields: function (more) {
            return P.ContentOnFly.prototype._fields.call(this, extend({ mgf: this._managedFolders, ggf: this._galleryFolders, gns: this._galleryNames }, more));
        },
        _load: function () { this._page(); },
        // the tree's page has loaded: a click on a node picks its entry
        _loaded: function (w) {
            var self = this, info = w.BrowseInformation || [], index = {}, next = 0, post = w.__doPostBack;
            this._info = info;
            this._pick(null);
            // the tree's nodes in order: a folder node's value is in its expand link, a file's is the next number
            Array.prototype.forEach.call(w.document.querySelectorAll('a[id^="TreeView_"][id$="_txt"]'), function (a) {
                var path = a.id.slice(9, -4), toggle = w.document.querySelector('a[href*="(\'TreeView\',\'' + path + '\',"]');
                var value = toggle ? /'node\{(\d+)\}'/.exec(toggle.getAttribute('href')) : null;
                if (value) next = (index[path] = +value[1]) + 1;
                else if (!toggle) index[path] = next++;
            });
            w.__doPostBack = function (target, arg) {
                var m = /^sel\|(.*)$/.exec(arg || '');
                if (!m) return post(target, arg);
                if (self._node) self._node.style.background = '';
                self._node = w.document.getElementById('TreeView_' + m[1] + '_txt');
                if (self._node) self._node.style.background = '#ccf';
                self._pick(info[index[m[1]]]);
            };
            w.OboutTree_SelectNode_Inner = function (tree, args) {
                var m = /node\{(\d+)\}/.exec(args.value || '');
                self._pick(m ? info[+m[1]] : null);
            };
        },
        _pick: function (item) {
            this._selected = item;
            var names = ['url', 'tooltip', 'width', 'height', 'info'];
            for (var i = 0; i < names.length; i++) if (field(this, names[i])) field(this, names[i]).value = item ? item[names[i]] || '' : '';
            var preview = field(this, 'iframepreview');
            if (preview) preview.src = item && !item.isFolder ? url(this._holder, this._fields({ PREVIEW: item.url })) : 'about:blank';
        },
        // the folder picked (or the picked file's), else the first managed one
        _folder: function () {
            var item = this._selected;
            if (item) return item.isFolder ? item.url : item.url.replace(/[^\/]*$/, '');
            for (var i = 0; i < (this._info || []).length; i++) if (this._info[i].isFolder) return this._info[i].url;
            return null;
        },
        _command: function (cmd, target, virtualPath) {
            this._page({ cmd: cmd, url: target, vpth: virtualPath });
        },
        // opens the popup of one of the gallery's buttons (addfolder, delete, upload)
        _call: function (name) {
            var button = $find(this._registeredHandlers[name]);
            this._holder.openPopup(button._relatedPopupClassName, button._popupIdentity, button.get_element());
        },
        _addFolder: function () { if (this._folder()) this._call('addfolder'); },
        _delete: function () { if (this._selected && this._selected.url) this._call('delete'); },
        _upload: function () { if (this._folder()) this._call('upload'); },
        _ok: function () {
            var item = this._selected, owner = this._owner;
            if (!item || item.isFolder || !item.url) return;
            this.close();
            if (/\.ImportDocumentPopup,/.test(this._className)) return this._import(item.url);
            var file = { url: this._relativeUrl === false ? this._httpRoot + item.url : item.url, tooltip: item.tooltip, width: item.width, height: item.height, info: item.info };
            if (!owner) return;
            if (owner.browsed) return owner.browsed(file);
            for (var name in file) {
                var e = field(owner, name);
                if (e) {
                    e.value = file[name] || '';
                    e.dispatchEvent(new Event('change'));
                }
            }
        },
        // the holder answers the file's content in div#ImportDocumentPopupAnswer (and a message to alert)
        _import: function (file) {
            var x = new XMLHttpRequest(), owner = this._owner;
            x.open('GET', url(this._holder, { __OAT_POPUPHOLDER_FORMACTION: this._className, url: file }), true);
            x.onload = function () {
                var page = document.createElement('div'), alerted = /alert\("((?:[^"\\]|\\.)*)"\)/.exec(x.responseText);
                page.innerHTML = x.responseText.replace(/<script[\s\S]*?<\/script>/gi, '');
                var answer = page.querySelector('#ImportDocumentPopupAnswer'), panel = owner && owner._editPanel && owner._editPanel();
                if (alerted) alert(JSON.parse('"' + alerted[1] + '"'));
                if (!answer || !answer.innerHTML || !panel) return;
                if (panel.get_activeMode() == 0) {
                    panel._designDocument().body.focus();
                    panel._designDocument().execCommand('insertHTML', false, answer.innerHTML);
                } else panel.set_content(panel.get_content() + answer.innerHTML);
            };
            x.send();
        }
    });
    opens(P.Browser, { refresh: '_load', addfolder: '_addFolder', 'delete': '_delete', upload: '_upload' });
    P.Browser.prototype._relativeUrl = true;

    opens(P.AddFolderPopup, {});
    P.AddFolderPopup.prototype._load = function () { field(this, 'name').value = ''; };
    P.AddFolderPopup.prototype._ok = function () {
        var name = field(this, 'name').value.replace(/^\s+|\s+$/g, ''), owner = this._owner;
        if (!name) return alert(this._emptyNameMessage);
        for (var i = 0; i < name.length; i++) if ((owner._invalidFileNameChars || '').indexOf(name.charAt(i)) >= 0) return alert(owner._invalidFileNameMessage);
        this.close();
        owner._command('addfolder', owner._folder() + name);
    };

    opens(P.DeleteFileConfirm, {});
    P.DeleteFileConfirm.prototype._ok = function () {
        var item = this._owner._selected;
        this.close();
        this._owner._command('del', item.url, item.virtualpath);
    };

    // an upload popup: a plain form (fields location, description, folder) posted into its answer iframe,
    // or the FileUpload control in its iframe, whose form gets the folder (in the page's URL) and description
    opens(P.UploadFilePopup, {});
    extend(P.UploadFilePopup.prototype, {
        _load: function () {
            var folder = this._owner._folder(), description = field(this, 'description');
            if (description) description.value = '';
            if (field(this, 'folder')) field(this, 'folder').value = folder;
            if (field(this, 'iframe')) this._page({ __OAT_POPUPHOLDER_OUTERPOPUP: this._owner._className, __OAT_POPUPHOLDER_OUTERPOPUPIDENTITY: this._owner._identity || '', folder: folder });
        },
        _loaded: function (w) { this._window = w; },
        _ok: function () {
            var location = field(this, 'location'), description = field(this, 'description');
            uploading = this;
            if (!location) {
                var form = this._window.document.forms[0], input = this._window.document.createElement('input');
                input.type = 'hidden';
                input.name = 'description';
                input.value = description ? description.value : '';
                form.appendChild(input);
                // the page on the fly reads nothing posted; the hosting page would read its view state as its own
                if (form.__VIEWSTATE) form.__VIEWSTATE.parentNode.removeChild(form.__VIEWSTATE);
                // a full post, as a click in the form would have the page's request manager take it
                var manager = this._window.Sys.WebForms.PageRequestManager.getInstance();
                manager._postBackSettings = manager._createPostBackSettings(false, null, null);
                return form.requestSubmit();
            }
            if (!location.value) return;
            field(this, 'filesarray').value = location.value.replace(/^.*[\\\/]/, '');
            var table = $get(this._insideFormId), place = table.parentNode, after = table.nextSibling, form = document.createElement('form');
            form.method = 'post';
            form.enctype = 'multipart/form-data';
            form.target = field(this, 'answerIframe').name;
            form.action = url(this._holder, { __OAT_POPUPHOLDER_FORMACTION: this._owner._className });
            document.body.appendChild(form);
            form.appendChild(table);
            form.submit();
            place.insertBefore(table, after);
            document.body.removeChild(form);
            location.value = '';
        }
    });
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
