// The edit panel: the design iframe (an editable document), the HTML textarea (the posted field) and the
// preview iframe; one shown per mode (0 design, 1 HTML, 2 preview). Before the form is posted, save()
// puts the content into the textarea, encoded. Toolbars attach themselves and show the buttons of the
// active mode. command(name, args) posts back to the HTML panel, which raises the server's Command.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor';
    if (H.EditPanel) return;

    H.define(ns, 'ModePanel', Obout.Ajax.UI.ControlBase);
    H.define(ns, 'DesignPanel', H.ModePanel, {}, ['useVerb', 'onPasteFromMSWord', 'onPastePlainText']);
    H.defineAll(ns, H.ModePanel, ['HtmlPanel', 'PreviewPanel']);

    H.define(ns, 'EditPanel', Obout.Ajax.UI.ControlBase, {
        initialize: function () {
            H.EditPanel.callBaseMethod(this, 'initialize');
            this._toolbars = [];
            this._content = this._htmlPanel.get_element().value;
            var css = '';
            Array.forEach((this._additionalCSS || '').split(';'), function (url) {
                if (url) css += '<link rel="stylesheet" type="text/css" href="' + url + '" />';
            });
            var doc = this._designDocument();
            doc.open();
            doc.write('<html><head>' + css + '</head><body></body></html>');
            doc.close();
            doc.body.contentEditable = 'true';
            doc.body.innerHTML = this._content;
            var activate = Function.createDelegate(this, this._activate);
            doc.addEventListener('mousedown', activate);
            this._htmlPanel.get_element().addEventListener('focus', activate);
            this._show(this._activeMode);
            var self = this, attach = function () {
                Sys.Application.remove_load(attach);
                Array.forEach((self._toolbarIds || '').split(';'), function (id) { if ($find(id)) self._addToolbar($find(id)); });
            };
            Sys.Application.add_load(attach);
        },
        get_toolbars: function () { return this._toolbarIds; },
        set_toolbars: function (ids) { this._toolbarIds = ids; },
        // the toolbars show the buttons of the active mode
        _activate: function () {
            var mode = this._activeMode;
            Array.forEach(this._toolbars, function (toolbar) { toolbar.setMode(mode); });
        },
        _designDocument: function () { return this._designPanel.get_element().contentWindow.document; },
        // the content as the active panel holds it
        get_content: function () {
            if (this._activeMode == 0) this._content = this._designDocument().body.innerHTML;
            if (this._activeMode == 1) this._content = this._htmlPanel.get_element().value;
            return this._content;
        },
        set_content: function (html) {
            this._content = html;
            this._show(this._activeMode);
        },
        get_activeMode: function () { return this._activeMode; },
        set_activeMode: function (mode) {
            if (!this.get_isInitialized()) { this._activeMode = mode; return; }
            this.get_content();
            this._activeMode = mode;
            this._show(mode);
        },
        _show: function (mode) {
            var panels = [this._designPanel, this._htmlPanel, this._previewPanel];
            for (var i = 0; i < 3; i++) panels[i].get_element().style.display = i == mode ? '' : 'none';
            if (mode == 0) this._designDocument().body.innerHTML = this._content;
            if (mode == 1) this._htmlPanel.get_element().value = this._content;
            if (mode == 2) {
                var doc = this._previewPanel.get_element().contentWindow.document;
                doc.open();
                doc.write('<html><head></head><body>' + this._content + '</body></html>');
                doc.close();
            }
            this._activate();
        },
        // a toolbar working on this panel
        _addToolbar: function (toolbar) {
            if (Array.contains(this._toolbars, toolbar)) return;
            this._toolbars.push(toolbar);
            toolbar._editPanel = this;
            if (this._autoFocus) toolbar.setMode(this._activeMode);
        },
        // writes the content into the posted field, encoded, and back when the post has been sent
        save: function () {
            var field = this._htmlPanel.get_element(), html = this.get_content();
            field.value = H.encode(html);
            setTimeout(function () { field.value = html; }, 0);
        },
        command: function (name, args) {
            __doPostBack(this._htmlPanel.get_element().name, Sys.Serialization.JavaScriptSerializer.serialize({ name: name, args: args }));
        }
    }, ['designPanel', 'htmlPanel', 'previewPanel', 'contextMenu', 'autoFocus', 'additionalCSS']);
    H.EditPanel.prototype._activeMode = 0;
    H.EditPanel.prototype._autoFocus = true;
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
