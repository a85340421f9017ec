// Client side of the CaptchaImage: refresh() asks the server for a new image (callback GetNewUrl)
// while a progress layer covers the old one, and keeps the hidden _CurrentGuid_ field in step;
// testText(text, done) checks an answer (callback TestTextCB); with audio on, the audio link
// points at the image URL with playsound.
Type.registerNamespace('Obout.Ajax.UI.Captcha');

if (!Obout.Ajax.UI.Captcha.CaptchaImage) {
    Obout.Ajax.UI.Captcha.CaptchaImage = function (element) {
        Obout.Ajax.UI.Captcha.CaptchaImage.initializeBase(this, [element]);
        this._progressLayerCssClass = 'oaui_captchaprogresslayer';
        this._progressLayerZIndex = 10000;
        this._showProgress = true;
        this._audioEnabled = false;
        this._progressImageSrc = null;
        this._audioLink = null;
    };
    Obout.Ajax.UI.Captcha.CaptchaImage.prototype = {
        initialize: function () {
            Obout.Ajax.UI.Captcha.CaptchaImage.callBaseMethod(this, 'initialize');
            this._setAudio();
        },
        _guidField: function () { return $get('_CurrentGuid_' + this.get_id()); },
        _setAudio: function () {
            if (this._audioEnabled && this._audioLink) this._audioLink.href = this.get_element().src + '&playsound=1';
        },
        refresh: function () {
            var self = this, img = this.get_element(), layer = null;
            if (this._showProgress) {
                var b = Sys.UI.DomElement.getBounds(img);
                layer = document.createElement('div');
                layer.className = this._progressLayerCssClass;
                layer.style.cssText = 'position:absolute;left:' + b.x + 'px;top:' + b.y + 'px;width:' + b.width + 'px;height:' + b.height + 'px;z-index:' + this._progressLayerZIndex;
                layer.innerHTML = '<img src="' + this._progressImageSrc + '" alt="" />';
                document.body.appendChild(layer);
            }
            var done = function () { if (layer && layer.parentNode) layer.parentNode.removeChild(layer); };
            this._invoke('GetNewUrl', [this._guidField().value], function (url) {
                img.onload = img.onerror = function () { img.onload = img.onerror = null; done(); self._raise('imageChanged'); };
                img.src = url;
                self._guidField().value = /oboutcaptchaguid=(\d+)/.exec(url)[1];
                self._setAudio();
            }, done);
        },
        testText: function (text, done) {
            this._invoke('TestTextCB', [text, this._guidField().value], done);
        }
    };
    Obout.Ajax.UI.Captcha.CaptchaImage.registerClass('Obout.Ajax.UI.Captcha.CaptchaImage', Obout.Ajax.UI.ControlBase);
    Obout.Ajax.UI.Common.properties(Obout.Ajax.UI.Captcha.CaptchaImage, ['progressLayerCssClass', 'progressLayerZIndex', 'showProgress',
        'audioEnabled', 'progressImageSrc', 'audioLink']);
    Obout.Ajax.UI.Common.events(Obout.Ajax.UI.Captcha.CaptchaImage, ['imageChanged']);
}

if (typeof (Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
