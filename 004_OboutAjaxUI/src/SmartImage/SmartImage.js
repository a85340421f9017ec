// Client side of the SmartImage: the server gives the image its URL and size, the client type only has to exist.
Type.registerNamespace('Obout.Ajax.UI.SmartImage');

if (!Obout.Ajax.UI.SmartImage.SmartImage) {
    Obout.Ajax.UI.SmartImage.SmartImage = function (element) {
        Obout.Ajax.UI.SmartImage.SmartImage.initializeBase(this, [element]);
    };
    Obout.Ajax.UI.SmartImage.SmartImage.registerClass('Obout.Ajax.UI.SmartImage.SmartImage', Obout.Ajax.UI.ControlBase);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
