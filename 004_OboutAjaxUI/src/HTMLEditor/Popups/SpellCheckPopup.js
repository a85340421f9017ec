// The spell-check popup. Opened by an editor's button, it posts the text of the editor's content (HTML-encoded,
// field "text") with its dictionary settings to its form action on the page (__OAT_POPUPHOLDER_FORMACTION=<type>);
// the answer sets SpellCheckResult = {words: {word: [suggestions]}, missing: [dictionary files]}. It then stops at
// each misspelled word in the content's text: ignore, ignore all, change, change all, add to the user dictionary
// (the server's file when customDictionaryOnServer, else the cookie SpellCheckerCustom) and undo; OK puts the
// changed content into the editor.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, P = H.Popups;
    if (P.SpellCheckPopup) return;
    var words = /\p{L}+(?:['\u2019]\p{L}+)*/gu;

    var S = H.define('Obout.Ajax.UI.HTMLEditor.Popups', 'SpellCheckPopup', P.OkCancelPopup, {
        open: function (opener, context) {
            var self = this, c = opener && opener.id && $find(opener.id), h = this._registeredHandlers;
            this._panel = c && c._editPanel ? c._editPanel() : this._panel;
            if (!this._bound) {
                Array.forEach(['ignore', 'ignore_all', 'change', 'change_all', 'add_to_dictionary', 'undo'], function (name) {
                    if (h[name]) $get(h[name]).addEventListener('click', function () { self['_' + name](); });
                });
                this._field('select').addEventListener('change', function () { self._field('replace').value = this.value; });
            }
            P.Popup.prototype.open.call(this, opener, context);
            if (this._panel) this._check();
        },
        _field: function (name) { return $get(this._registeredFields[name]); },
        _post: function (fields, done) {
            var x = new XMLHttpRequest(), self = this, body = [];
            fields.dictionaries_path = this._dictionaries_path;
            fields.userfile = this._userfile;
            for (var n in fields) body.push(n + '=' + encodeURIComponent(fields[n]));
            x.open('POST', location.pathname + '?__OAT_POPUPHOLDER_CLIENTID=' + encodeURIComponent(this._holder.get_id()) +
                '&__OAT_POPUPHOLDER_FORMACTION=' + encodeURIComponent(this._className), true);
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.timeout = 120000;
            x.onload = function () { done(x.responseText); };
            x.ontimeout = x.onerror = function () { alert(self._timeOut); };
            x.send(body.join('&'));
        },
        _check: function () {
            var self = this, working = this._field('working');
            this._doc = document.createElement('div');
            this._doc.innerHTML = this._panel.get_content();
            working.innerHTML = '<img alt="" src="' + this._progressImageSrc + '" />';
            working.style.display = '';
            this._field('select').style.display = 'none';
            this._post({ dictionaries: this._dictionaries, diclangs: this._dictionariesLangs, maxsugg: this._maxsuggestions,
                customonserver: !!this._customDictionaryOnServer, text: H.encode(this._doc.textContent) }, function (answer) {
                var m = /var SpellCheckResult = (.*);<\/script>/.exec(answer), result = m ? JSON.parse(m[1]) : { words: {}, missing: [] };
                working.style.display = 'none';
                self._field('select').style.display = '';
                if (result.missing.length) alert(self._notAllFiles);
                self._words = result.words;
                self._ignored = {};
                self._undos = [];
                self._at = { node: 0, offset: 0 };
                if (self._autoCloseOnGoodResult && !Object.keys(result.words).length) return self.close();
                self._next();
            });
        },
        _texts: function () {
            var list = [], walker = document.createTreeWalker(this._doc, NodeFilter.SHOW_TEXT);
            while (walker.nextNode()) list.push(walker.currentNode);
            return list;
        },
        // stops at the next misspelled word from the current place, or ends the check
        _next: function () {
            var texts = this._texts();
            for (var i = this._at.node; i < texts.length; i++) {
                var m;
                words.lastIndex = i == this._at.node ? this._at.offset : 0;
                while ((m = words.exec(texts[i].nodeValue))) {
                    if (!this._words[m[0]] || this._ignored[m[0]]) continue;
                    this._at = { node: i, offset: m.index };
                    this._word = m[0];
                    return this._show(this._words[m[0]]);
                }
            }
            this._word = null;
            this._field('not_found').value = this._field('replace').value = '';
            if (this._showCompleteAlert) alert(this._spellCheckDone);
            if (this._autoCloseOnComplete) this._ok();
        },
        _show: function (suggestions) {
            var select = this._field('select');
            this._field('not_found').value = this._word;
            this._field('replace').value = suggestions[0] || this._word;
            this._field('language').innerHTML = this._dictionariesLangs;
            select.options.length = 0;
            Array.forEach(suggestions.length ? suggestions : [this._noSuggestions], function (s) { select.options.add(new Option(s, suggestions.length ? s : '')); });
        },
        // replaces the word in text node i (at offset, or everywhere when offset is null), keeping what undo restores
        _replace: function (texts, i, offset, by, undo) {
            var node = texts[i], old = node.nodeValue, word = this._word;
            node.nodeValue = offset != null ? old.substr(0, offset) + by + old.substr(offset + word.length)
                : old.replace(words, function (w) { return w == word ? by : w; });
            if (node.nodeValue != old) undo.push({ node: node, value: old });
        },
        _skip: function () {
            if (!this._word) return;
            this._at.offset += this._word.length;
            this._next();
        },
        _ignore: function () { this._skip(); },
        _ignore_all: function () {
            if (!this._word) return;
            this._ignored[this._word] = true;
            this._next();
        },
        _change: function () {
            if (!this._word) return;
            var undo = [], by = this._field('replace').value;
            this._replace(this._texts(), this._at.node, this._at.offset, by, undo);
            this._undos.push({ nodes: undo, at: { node: this._at.node, offset: this._at.offset } });
            this._at.offset += by.length;
            this._next();
        },
        _change_all: function () {
            if (!this._word) return;
            var undo = [], by = this._field('replace').value, texts = this._texts();
            for (var i = 0; i < texts.length; i++) this._replace(texts, i, null, by, undo);
            this._undos.push({ nodes: undo, at: { node: this._at.node, offset: this._at.offset } });
            this._ignored[this._word] = true;
            this._next();
        },
        _add_to_dictionary: function () {
            var word = this._word, self = this;
            if (!word) return;
            if (this._customDictionaryOnServer) this._post({ addword: word, addedmessage: this._addedToCustom }, function (answer) { alert(answer); });
            else {
                var cookie = /(?:^|;\s*)SpellCheckerCustom=([^;]*)/.exec(document.cookie);
                document.cookie = 'SpellCheckerCustom=' + (cookie ? cookie[1] + ' ' : '') + encodeURIComponent(word) + ';path=/;max-age=31536000';
                alert(this._addedToCustom.replace('{0}', word));
            }
            this._ignore_all();
        },
        _undo: function () {
            var last = this._undos.pop();
            if (!last) return;
            Array.forEach(last.nodes, function (u) { u.node.nodeValue = u.value; });
            this._at = last.at;
            this._ignored = {};
            this._next();
        },
        _ok: function () {
            if (this._doc && this._panel) this._panel.set_content(this._doc.innerHTML);
            this.close();
        }
    });
    S.prototype._maxsuggestions = 25;
    S.prototype._showCompleteAlert = true;
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
