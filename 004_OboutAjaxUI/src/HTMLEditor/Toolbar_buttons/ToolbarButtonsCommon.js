// The toolbar buttons, created by their toolbar. A button is shown in the modes of activeModesIds; a mode
// button switches its edit panel's mode, a command button posts its command back, a popup button opens
// its popup through the popup holder. What each editing button does to the content is not written yet.
(function () {
    var H = Obout.Ajax.UI.HTMLEditor, ns = 'Obout.Ajax.UI.HTMLEditor.ToolbarButton';
    if (H.ToolbarButton && H.ToolbarButton.CommonButton) return;

    var B = H.define(ns, 'CommonButton', Obout.Ajax.UI.ControlBase, {
        initialize: function () {
            B.callBaseMethod(this, 'initialize');
            if (this._numberInGlobal >= 0 && this.get_element().src) H.images[this._numberInGlobal] = this.get_element().src;
            this._onclick = Function.createDelegate(this, this._click);
            this.get_element().addEventListener('click', this._onclick);
        },
        dispose: function () {
            if (this._onclick) this.get_element().removeEventListener('click', this._onclick);
            B.callBaseMethod(this, 'dispose');
        },
        _editPanel: function () { return this._toolbar && this._toolbar._editPanel; },
        _click: function () { },
        // shown when the mode is one of the button's modes
        setMode: function (mode) {
            var active = Array.contains(('' + this._activeModesIds).split(';'), '' + mode), style = this.get_element().style;
            if (this._preservePlace) style.visibility = active ? '' : 'hidden';
            else style.display = active ? '' : 'none';
        }
    }, ['activeModesIds', 'isStatus', 'preservePlace', 'ignoreTab', 'numberInGlobal', 'activeMode', 'commandName', 'commandArgument',
        'relatedPopupClassName', 'popupIdentity', 'popupHolderId', 'inputType', 'input', 'innerCell', 'select', 'fixedColorButtonID',
        'defaultColor', 'methodButtonID', 'colorDivID', 'tagName', 'className', 'attributeName', 'attributeValue', 'imageSrc',
        'isRightToLeft', 'after', 'below', 'flvPlayerUrl', 'flvUrlParameter', 'flvAdditionalParameters']);
    B.prototype._activeModesIds = '0';
    B.prototype._numberInGlobal = -1;

    var M = H.define(ns, 'ModeButton', B, {
        _click: function () { if (this._editPanel()) this._editPanel().set_activeMode(this._activeMode); }
    });
    var C = H.define(ns, 'CommandButton', B, {
        _click: function () { if (this._editPanel()) this._editPanel().command(this._commandName, this._commandArgument); }
    });
    var P = H.define(ns, 'OpenPopupButton', B, {
        _click: function () {
            var holder = $find(this._popupHolderId);
            if (holder) holder.openPopup(this._relatedPopupClassName, this._popupIdentity, this.get_element());
        }
    });
    M.prototype._activeModesIds = '0;1;2';
    C.prototype._activeModesIds = '0;1;2';
    H.defineAll(ns, M, ['DesignMode', 'HtmlMode', 'PreviewMode']);
    H.defineAll(ns, C, ['CancelButton', 'SubmitButton']);
    H.defineAll(ns, P, ['ColorButton', 'ColorSelector', 'BackColorSelector', 'ForeColorSelector', 'ForeColor', 'ImportDocument',
        'InsertAnchor', 'InsertInput', 'InsertLink', 'SpellCheck']);
    H.define(ns, 'FullScreen', B).prototype._activeModesIds = '0;1;2';
    H.defineAll(ns, B, ['ImageButton', 'SelectButton', 'DesignModeSelectButton', 'MethodButton', 'ToggleButton', 'ButtonsGroup', 'BoxButton',
        'FixedColorButton', 'FixedBackColor', 'FixedForeColor', 'ColorDiv', 'VerticalSeparator', 'HorizontalSeparator', 'TextIndicator',
        'HtmlTextCounter', 'PlainTextCounter', 'AnchorsToggle', 'ApplyFormat', 'BackColorClear', 'Bold', 'BulletedList', 'ContextMenuButton',
        'Copy', 'Cut', 'DecreaseIndent', 'FontName', 'FontSize', 'ForeColorClear', 'GetFormat', 'Header', 'IncreaseIndent', 'InsertHR',
        'Italic', 'JustifyCenter', 'JustifyFull', 'JustifyLeft', 'JustifyRight', 'Ltr', 'MakeNotEditable', 'OrderedList', 'Paragraph',
        'Paste', 'PasteText', 'PasteWord', 'Print', 'Redo', 'RemoveAlignment', 'RemoveDirection', 'RemoveLink', 'RemoveStyles', 'Rtl',
        'SelectAll', 'SelectNone', 'StrikeThrough', 'SubScript', 'SuperScript', 'ToLowerCase', 'ToUpperCase', 'Underline', 'Undo']);
})();

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
