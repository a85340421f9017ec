// A toolbar: creates its buttons from bbb, the server's list of their descriptors
// ([["namespace"], ["Type", {properties}, {events}, {references}, "id after the toolbar's id_"], ...]),
// attaches itself to its edit panel (activeEditPanelId) and shows the buttons of the panel's mode.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor;
    if (H.Toolbar) return;

    H.define('Obout.Ajax.UI.HTMLEditor', 'Toolbar', Obout.Ajax.UI.ControlBase, {
        initialize: function () {
            H.Toolbar.callBaseMethod(this, 'initialize');
            this._buttons = [];
            var list = eval(this._bbb || '[]'), space = '';
            for (var i = 0; i < list.length; i++) {
                var item = list[i];
                if (item.length == 1) {
                    space = item[0];
                    continue;
                }
                var button = $create(Type.parse(space + '.' + item[0]), item[1], item[2], item[3], $get(this.get_id() + '_' + item[4]));
                button._toolbar = this;
                this._buttons.push(button);
            }
            if (this._activeEditPanelId) {
                var self = this, attach = function () {
                    Sys.Application.remove_load(attach);
                    var panel = $find(self._activeEditPanelId);
                    if (panel) panel._addToolbar(self);
                };
                Sys.Application.add_load(attach);
            }
        },
        get_buttons: function () { return this._buttons; },
        setMode: function (mode) {
            Array.forEach(this._buttons, function (button) { button.setMode(mode); });
        }
    }, ['activeEditPanelId', 'bbb', 'insideEditorControl']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
