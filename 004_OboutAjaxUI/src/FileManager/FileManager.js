// The file manager: a hidden field with the picked file's URL (and fields with its title, width, height and
// info) and a gallery popup of its popup holder to pick the file in. open() opens the gallery (beforeOpened);
// the gallery hands the file picked to browsed(), which fills the fields, marks the file picked and raises
// filePicked, then with autoPostBack posts back (the server raises PostBack); afterClosed when the gallery closes.
Type.registerNamespace('Obout.Ajax.UI.FileManager');

if (!Obout.Ajax.UI.FileManager.FileManager) (function () {
    var T = Obout.Ajax.UI.FileManager.FileManager = function (element) {
        T.initializeBase(this, [element]);
    };
    T.prototype = {
        open: function () {
            var holder = $find(this._popupHolderID), name = this._relatedPopupClassName.split(',')[0], self = this, type = null;
            if (!holder) return;
            Array.forEach(holder._list, function (e) { if (e.className.split(',')[0] == name) type = e.className; });
            if (!this._watching) {
                this._watching = true;
                holder.add_popupStateChanged(function (sender, args) {
                    if (!args.opened && args.popup._className == type) self._raise('afterClosed');
                });
            }
            this._raise('beforeOpened');
            holder.openPopup(type, this._popupIdentity || '', this.get_element());
        },
        browsed: function (file) {
            this.get_element().value = file.url;
            this._fieldTooltip.value = file.tooltip || '';
            this._fieldWidth.value = file.width || '';
            this._fieldHeight.value = file.height || '';
            this._fieldInfo.value = file.info || '';
            this._fieldPicked.value = '1';
            this._raise('filePicked', file);
            if (this._autoPostBack) {
                this._fieldAutoPosted.value = '1';
                __doPostBack(this._uniqueID, '');
            }
        }
    };
    T.registerClass('Obout.Ajax.UI.FileManager.FileManager', Obout.Ajax.UI.ControlBase);
    Obout.Ajax.UI.Common.properties(T, ['fieldTooltip', 'fieldWidth', 'fieldHeight', 'fieldInfo', 'fieldPicked', 'fieldAutoPosted',
        'popupHolderID', 'relatedPopupClassName', 'popupIdentity', 'retainPopupPosition', 'autoPostBack', 'uniqueID']);
    Obout.Ajax.UI.Common.events(T, ['filePicked', 'beforeOpened', 'afterClosed']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
