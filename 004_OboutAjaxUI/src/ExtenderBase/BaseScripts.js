// Client base of the script controls: the client-state hidden field, and calls of the server
// control's [ExtenderControlMethod] methods by callback ({name, args} in, the JSON result out).
Type.registerNamespace('Obout.Ajax.UI');

if (!Obout.Ajax.UI.ControlBase) {
    Obout.Ajax.UI.ControlBase = function (element) {
        Obout.Ajax.UI.ControlBase.initializeBase(this, [element]);
        this._clientStateField = null;
        this._callbackID = null;
    };
    Obout.Ajax.UI.ControlBase.prototype = {
        get_clientStateField: function () { return this._clientStateField; },
        set_clientStateField: function (value) { this._clientStateField = value; },
        get_callbackID: function () { return this._callbackID; },
        set_callbackID: function (value) { this._callbackID = value; },

        // calls the server method; onSuccess(result), onError(message)
        _invoke: function (name, args, onSuccess, onError) {
            var json = Sys.Serialization.JavaScriptSerializer;
            WebForm_DoCallback(this._callbackID, json.serialize({ name: name, args: args }),
                function (result) { if (onSuccess) onSuccess(json.deserialize(result)); },
                null, function (message) { if (onError) onError(message); }, true);
        }
    };
    Obout.Ajax.UI.ControlBase.registerClass('Obout.Ajax.UI.ControlBase', Sys.UI.Control);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
