// Client side of the FileUpload: the upload control of Common.js with this control's events and
// settings (sizes in kB). Obout.Ajax.UI.FileUpload also carries the statics its startup scripts call.
Type.registerNamespace('Obout.Ajax.UI.FileUpload');

if (!Obout.Ajax.UI.FileUpload.FileUpload) (function () {
    // called before and after the components are created: nothing to do there
    Obout.Ajax.UI.FileUpload.OnInit = function () { };
    Obout.Ajax.UI.FileUpload.OnLoad = function () { };

    var type = Obout.Ajax.UI.FileUpload.FileUpload = function (element) {
        type.initializeBase(this, [element]);
        this._delayOnError = 5;
        this._maximumFileSize = 0;
        this._maximumTotalFileSize = 0;
    };
    type.prototype = {
        _names: ['filesPicked', 'beforeUpload', 'afterServerResponse', 'transferFinished'],
        _extensions: function () { return this._validFileExtensions; },
        _maxBytes: function (kB) { return kB * 1024; }
    };
    type.registerClass('Obout.Ajax.UI.FileUpload.FileUpload', Obout.Ajax.UI.Common.Upload);
    Obout.Ajax.UI.Common.properties(type, ['oneFileSelected', 'speedFormat', 'timeFormat', 'timeElapsed', 'timeEstimated', 'speed',
        'clearFilesList', 'infoImage', 'isMultiple', 'qfv', 'qfv1', 'delayOnError', 'browseFieldDescription', 'validFileExtensions',
        'maximumTotalFileSize', 'invalidTotalSizeMessage']);
    Obout.Ajax.UI.Common.events(type, ['filesPicked', 'beforeUpload', 'afterServerResponse', 'transferFinished',
        'filesCleared', 'filesListExpanded', 'filesListCollapsed', 'filesListUpdated']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
