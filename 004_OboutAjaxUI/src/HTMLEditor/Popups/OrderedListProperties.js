// The list dialog (ordered and bulleted: tagName): the list style and start of the selection's list.
Obout.Ajax.UI.HTMLEditor.Popups.dialog('OrderedListProperties', {
    is: function (e) { return e.tagName == this._tagName; },
    map: { listType: ':listStyleType', start: 'start' }
});

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
