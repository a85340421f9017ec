// Client side of the FileUploader (the older FileUpload): the upload control of Common.js with this
// control's events and settings (maximumFileSize in bytes, as the server sends it).
Type.registerNamespace('Obout.Ajax.UI.FileUploader');

if (!Obout.Ajax.UI.FileUploader.FileUploader) (function () {
    var type = Obout.Ajax.UI.FileUploader.FileUploader = function (element) {
        type.initializeBase(this, [element]);
        this._maximumFileSize = 0;
    };
    type.prototype = {
        _names: ['filePicked', 'beforeStarted', 'serverResponsed', 'transferFinished'],
        _extensions: function () { return this._availableExtensions; },
        _maxBytes: function (bytes) { return bytes; }
    };
    type.registerClass('Obout.Ajax.UI.FileUploader.FileUploader', Obout.Ajax.UI.Common.Upload);
    Obout.Ajax.UI.Common.properties(type, ['browseDescription', 'availableExtensions']);
    Obout.Ajax.UI.Common.events(type, type.prototype._names);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
