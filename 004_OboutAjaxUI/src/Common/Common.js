// Helpers shared by the control scripts: property and event accessors, and the file transfer
// of the upload controls (FileUpload, FileUploader).
Type.registerNamespace('Obout.Ajax.UI.Common');

if (!Obout.Ajax.UI.Common.properties) {
    // get_x / set_x over this._x for each name
    Obout.Ajax.UI.Common.properties = function (type, names) {
        Array.forEach(names, function (n) {
            type.prototype['get_' + n] = function () { return this['_' + n]; };
            type.prototype['set_' + n] = function (value) { this['_' + n] = value; };
        });
    };

    // add_x / remove_x for each client event name, and _raise(name, args)
    Obout.Ajax.UI.Common.events = function (type, names) {
        Array.forEach(names, function (n) {
            type.prototype['add_' + n] = function (handler) { this.get_events().addHandler(n, handler); };
            type.prototype['remove_' + n] = function (handler) { this.get_events().removeHandler(n, handler); };
        });
        type.prototype._raise = function (name, args) {
            var handler = this.get_events().getHandler(name);
            if (handler) handler(this, args || Sys.EventArgs.Empty);
        };
    };

    // An upload control: shows what the file input holds, and when the form is submitted sends each
    // file (multipart, field X-File-Guid = "index$guid") to the transfer URL, then submits again.
    // Subclasses set _names: the client names of the picked / before / response / finished events.
    Obout.Ajax.UI.Common.Upload = function (element) {
        Obout.Ajax.UI.Common.Upload.initializeBase(this, [element]);
        this._sent = false;
    };
    Obout.Ajax.UI.Common.Upload.prototype = {
        initialize: function () {
            Obout.Ajax.UI.Common.Upload.callBaseMethod(this, 'initialize');
            this._inputFile.multiple = !!this._isMultiple;
            this._form = this._inputFile.form;
            this._onPicked = Function.createDelegate(this, this._picked);
            this._onSubmit = Function.createDelegate(this, this._submit);
            this._inputFile.addEventListener('change', this._onPicked);
            this._form.addEventListener('submit', this._onSubmit);
            this._textbox.value = this._emptyText;
        },
        dispose: function () {
            if (this._form) {
                this._inputFile.removeEventListener('change', this._onPicked);
                this._form.removeEventListener('submit', this._onSubmit);
            }
            Obout.Ajax.UI.Common.Upload.callBaseMethod(this, 'dispose');
        },
        _files: function () { return Array.prototype.slice.call(this._inputFile.files || []); },
        _picked: function () {
            var files = this._files(), total = 0, ext = (this._extensions() || '').toLowerCase().replace(/\./g, '').split(';');
            for (var i = 0; i < files.length; i++) {
                var f = files[i], e = f.name.substring(f.name.lastIndexOf('.') + 1).toLowerCase();
                total += f.size;
                var message = ext[0] && Array.indexOf(ext, e) < 0 ? this._invalidFileExtensionMessage.replace('%e', e)
                    : this._maximumFileSize > 0 && f.size > this._maxBytes(this._maximumFileSize) ? this._invalidFileSizeMessage
                    : this._maximumTotalFileSize > 0 && total > this._maximumTotalFileSize * 1024 ? this._invalidTotalSizeMessage : null;
                if (message) {
                    alert(message.replace('%n', f.name).replace('%c', f.size).replace('%m', this._maximumFileSize || this._maximumTotalFileSize));
                    this._inputFile.value = '';
                    files = [];
                    break;
                }
            }
            this._textbox.value = !files.length ? this._emptyText : files.length == 1 ? (this._oneFileSelected || files[0].name)
                : this._listTextFormate.replace('%d', files.length);
            this._raise(this._names[0], files.length ? { files: files } : null);
        },
        _submit: function (e) {
            var files = this._files();
            if (this._sent || !files.length || e.defaultPrevented) return;
            e.preventDefault();
            this._raise(this._names[1]);
            var self = this, bar = this._progressbar, guid = this._guid.value, submitter = e.submitter, i = 0;
            var url = this._transferUrl.indexOf('?') < 0 ? window.location.pathname + (window.location.search ? window.location.search + '&' : '?') + this._transferUrl : this._transferUrl;
            bar.set_maxValue(files.length);
            bar.set_value(0);
            function next() {
                if (i == files.length) {
                    self._sent = true;
                    self._inputFile.value = '';
                    self._textbox.value = self._serverFinishedMessage;
                    self._raise(self._names[3]);
                    if (submitter) submitter.click(); else self._form.submit();
                    return;
                }
                var data = new FormData(), x = new XMLHttpRequest();
                data.append('X-File-Guid', i + '$' + guid);
                data.append('file', files[i]);
                x.open('POST', url, true);
                x.onloadend = function () {
                    self._raise(self._names[2], { file: files[i - 1], response: x.responseText });
                    bar.set_value(i);
                    var ok = x.responseText == guid;
                    if (!ok) self._textbox.value = self._serverErrorMessage;
                    setTimeout(next, ok ? 0 : (self._delayOnError || 0) * 1000);
                };
                self._textbox.value = self._serverProcessingMessage;
                i++;
                x.send(data);
            }
            next();
        }
    };
    Obout.Ajax.UI.Common.Upload.registerClass('Obout.Ajax.UI.Common.Upload', Obout.Ajax.UI.ControlBase);
    Obout.Ajax.UI.Common.properties(Obout.Ajax.UI.Common.Upload, ['progressbar', 'textbox', 'wrapper', 'inputFile', 'guid',
        'serverProcessingMessage', 'serverFinishedMessage', 'serverErrorMessage', 'listTextFormate', 'emptyText',
        'inProgressImage', 'stopUploadImage', 'uploadFinishedImage', 'emptyImage', 'swf', 'isUpdatePanel', 'transferUrl',
        'maximumFileSize', 'invalidFileSizeMessage', 'invalidFileExtensionMessage']);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
