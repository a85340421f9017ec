// The editor's popups and their buttons. A popup opens beside the element that opens it (attachedToButton)
// or in the middle of the window, and closes by its Close or Cancel handler (registeredHandlers: name ->
// component id; registeredFields: name -> element id). What each dialog does with its fields is not
// written yet.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.Popups';
    if (H.Popups && H.Popups.Popup) return;

    var B = H.define(ns, 'PopupCommonButton', Obout.Ajax.UI.ControlBase, {}, ['name', 'registeredFields', 'registeredHandlers',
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

    var P = H.define(ns, 'Popup', B, {
        // opener: the element the popup opens beside
        open: function (opener) {
            var self = this, e = this.get_element(), handlers = this._registeredHandlers || {};
            if (!this._bound) {
                this._bound = true;
                Array.forEach(['Close', 'Cancel'], function (name) {
                    var handler = handlers[name] && $get(handlers[name]);
                    if (handler) handler.addEventListener('click', function () { self.close(); });
                });
            }
            e.style.display = 'block';
            if (this._attachedToButton && opener) {
                var r = opener.getBoundingClientRect();
                e.style.left = r.left + 'px';
                e.style.top = r.bottom + 'px';
            } else {
                e.style.left = Math.max(0, (window.innerWidth - e.offsetWidth) / 2) + 'px';
                e.style.top = Math.max(0, (window.innerHeight - e.offsetHeight) / 2) + 'px';
            }
            if (this._holder) this._holder._raise('popupStateChanged', { popup: this, opened: true });
        },
        close: function () {
            this.get_element().style.display = 'none';
            if (this._holder) this._holder._raise('popupStateChanged', { popup: this, opened: false });
        }
    });
    P.prototype._attachedToButton = true;
    var O = H.define(ns, 'OkCancelPopup', P);
    var C = H.define(ns, 'ContentOnFly', O);
    var G = H.define(ns, 'GalleryManager', H.define(ns, 'BrowserWithPreview', H.define(ns, 'Browser', C)));
    var U = H.define(ns, 'UploadFilePopup', C);
    H.defineAll(ns, P, ['ColorPickerPopup', 'SpecialCharacters', 'Icons']);
    H.defineAll(ns, O, ['AddFolderPopup', 'DeleteFileConfirm']);
    H.defineAll(ns, G, ['ImageBrowser', 'FlashBrowser', 'MediaBrowser', 'FlashVideoBrowser', 'FileBrowser', 'UrlBrowser']);
    H.defineAll(ns, U, ['UploadImagePopup', 'UploadFlashPopup', 'UploadFlashVideoPopup', 'UploadMediaPopup', 'UploadDocumentPopup']);
    H.defineAll(ns, B, ['PopupBoxButton', 'PopupBGIButton', 'PopupCallerBGI', 'PopupToggleButton', 'PopupUnitToggle', 'PopupColorSelector',
        'PopupBgImageSelector', 'PopupPaddingSelector', 'BrowseButton', 'PopupImageButton', 'PopupCallerImage', 'CloseButton', 'DeleteButton',
        'UploadButton', 'RefreshButton', 'AddFolderButton']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
