// Helpers shared by the HTML editor's client types: defining a family of types, and the encoding of the
// posted content (HTML-escaped, so that request validation lets it through; the server decodes it).
Type.registerNamespace('Obout.Ajax.UI.HTMLEditor');

if (!Obout.Ajax.UI.HTMLEditor.define) {
    // Defines ns.name (unless defined) as a subclass of base, with the members given and get_/set_
    // accessors for each property name; returns the type.
    Obout.Ajax.UI.HTMLEditor.define = function (ns, name, base, members, props) {
        Type.registerNamespace(ns);
        var space = window;
        Array.forEach(ns.split('.'), function (part) { space = space[part]; });
        if (space[name]) return space[name];
        var type = space[name] = function (element) {
            type.initializeBase(this, [element]);
        };
        type.prototype = members || {};
        type.registerClass(ns + '.' + name, base);
        if (props) Obout.Ajax.UI.Common.properties(type, props);
        return type;
    };

    // Defines each name in names as a plain subclass of base.
    Obout.Ajax.UI.HTMLEditor.defineAll = function (ns, base, names) {
        Array.forEach(names, function (name) { Obout.Ajax.UI.HTMLEditor.define(ns, name, base); });
    };

    Obout.Ajax.UI.HTMLEditor.encode = function (html) {
        return html.replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;');
    };

    // the editor's images by their global number (context-menu items name them "[N]")
    Obout.Ajax.UI.HTMLEditor.images = {};
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
