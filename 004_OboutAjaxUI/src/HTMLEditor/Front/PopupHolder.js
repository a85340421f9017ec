// The popup holder: opens its popups. A preloaded popup is in the page; a popup on demand is fetched first:
// the holder posts the fields the server's holder reads (__OAT_POPUPHOLDER_CLIENTID, _LPCL type, _LPDD
// identity, _SMID script manager, _UPID the placeholder's id, _LPID the popup's id, _UICulture, _PARAMS),
// the server answers with a page holding the popup inside an element with the placeholder's id; the holder
// puts the popup in its placeholder, loads the scripts the page names that are not loaded yet, then runs
// the page's component creation (its progress image in the middle of the window meanwhile). An opened popup
// is told its context (what it works on).
(function () {
    var H = Obout.Ajax.UI.HTMLEditor;
    if (H.PopupHolder) return;

    var T = H.define('Obout.Ajax.UI.HTMLEditor', 'PopupHolder', Obout.Ajax.UI.ControlBase, {
        initialize: function () {
            T.callBaseMethod(this, 'initialize');
            this._list = eval(this._popups || '[]');
            if (this._lateBindControlIDs) {
                var self = this, bind = function () {
                    Sys.Application.remove_load(bind);
                    Array.forEach(self._lateBindControlIDs.split(';'), function (id) {
                        var c = $find(id);
                        if (c && c.set_popupHolderId) c.set_popupHolderId(self.get_id());
                    });
                };
                Sys.Application.add_load(bind);
            }
        },
        _entry: function (className, identity) {
            for (var i = 0; i < this._list.length; i++) {
                var p = this._list[i];
                if (p.className == className && p.identity == (identity || '')) return p;
            }
            return null;
        },
        // calls done(popup), fetching the popup first when it is on demand (done(null) when the holder has none)
        getPopup: function (className, identity, done) {
            var entry = this._entry(className, identity);
            if (!entry) return done(null);
            var id = entry.clientID || entry.ownerClientID + '_popup', popup = $find(id);
            if (popup) return done(popup);
            var self = this, x = new XMLHttpRequest(), wait = $get(this._progressImageID), fields = {
                __OAT_POPUPHOLDER_CLIENTID: this.get_id(), __OAT_POPUPHOLDER_LPCL: className, __OAT_POPUPHOLDER_LPDD: entry.identity,
                __OAT_POPUPHOLDER_SMID: this._scriptManagerId, __OAT_POPUPHOLDER_UPID: entry.ownerClientID, __OAT_POPUPHOLDER_LPID: id,
                __OAT_POPUPHOLDER_UICulture: this._UICulture, __OAT_POPUPHOLDER_PARAMS: ''
            }, body = [];
            for (var name in fields) body.push(name + '=' + encodeURIComponent(fields[name] || ''));
            x.open('POST', window.location.href, true);
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.onload = function () {
                if (wait) wait.style.top = '-900px';
                self._loaded(x.responseText, entry.ownerClientID, function () { done($find(id)); });
            };
            if (wait) wait.style.cssText += ';position:fixed;left:50%;top:50%;z-index:' + (this._popupsZIndex + 1);
            x.send(body.join('&'));
        },
        _loaded: function (html, placeholderId, done) {
            var page = document.createElement('div'), loaded = {}, scripts = [];
            page.innerHTML = html;
            var panel = page.querySelector('[id="' + placeholderId + '"]');
            $get(placeholderId).innerHTML = panel ? panel.innerHTML : '';
            var i, all = document.getElementsByTagName('script'), found = page.getElementsByTagName('script');
            for (i = 0; i < all.length; i++) loaded[all[i].getAttribute('src')] = true;
            for (i = 0; i < found.length; i++) scripts.push(found[i]);
            (function next() {
                var s = scripts.shift();
                if (!s) return done();
                var src = s.getAttribute('src');
                if (!src) {
                    if (s.text.indexOf('$create(') >= 0) eval(s.text);
                    return next();
                }
                if (loaded[src]) return next();
                var e = document.createElement('script');
                e.src = src;
                e.onload = e.onerror = next;
                document.getElementsByTagName('head')[0].appendChild(e);
            })();
        },
        // context: what the popup works on (see Popup.open)
        openPopup: function (className, identity, opener, context) {
            var self = this;
            this.getPopup(className, identity, function (popup) {
                if (!popup) return;
                popup._holder = self;
                popup.get_element().style.zIndex = self._popupsZIndex;
                popup.open(opener, context);
            });
        }
    }, ['popupsZIndex', 'keepPaternity', 'changingOnLoad', 'retainPopupPosition', 'draggablePopups', 'popups', 'scriptManagerId',
        'UICulture', 'progressImageID', 'lateBindControlIDs']);
    T.prototype._popupsZIndex = 10000;
    T.prototype._retainPopupPosition = T.prototype._draggablePopups = true;
    Obout.Ajax.UI.Common.events(T, ['popupStateChanged']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
