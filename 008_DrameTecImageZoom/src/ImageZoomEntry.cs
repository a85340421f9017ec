/*
 * Renders one zoomable image. The visible img tag points at an encoded thumbnail URL. Around it
 * sits a hidden container of loading, background, effect and zoom panels, built from a style XML
 * template, plus a client script that creates the zoom object and wires its event handlers. Most
 * settings are read from the owning ImageZoom passed to the constructor. Setting ImageUrl derives
 * the image folder, may create an IZ_cache subfolder, and rewrites the URL so the image comes from
 * a named HTTP handler or from this same page, whose OnLoad sees the oboutizf query value and
 * hands the request to ImageZoomImageFactory.
 */
using System;
using System.Xml;
using System.Web;
using System.IO;
using System.Web.UI;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using DrameTec.ImageZoom.Encryption;
using System.Reflection;
using DrameTec.ImageZoom.Enums;

namespace DrameTec.ImageZoom
{
	/// <summary>
	/// Main item of ImageZoom for which end user can change settings.
	/// </summary>
	[ToolboxItem(false)]
    public class ImageZoomEntry : System.Web.UI.WebControls.Image
    {
        #region Static members

        /// <summary>
        /// Shared by all entries and formatted into the chf parameter of every thumbnail URL; a
        /// null value formats as an empty string.
        /// </summary>
        public static object CacheDir;
        #endregion

        /// <summary>
        /// The owner's EnableCacheDirectory and MultiMode, copied onto each entry by the owner.
        /// </summary>
        public bool EnableDiskCaching;
        public bool MultiMode;

        #region Private fields
        private ScriptManagerHelper _izScriptManager;
        /// <summary>
        /// Empty means no big image has been set yet; the BigImageUrl setter writes only while this
        /// is still empty, so the first non-empty assignment wins.
        /// </summary>
        private string _bigImageUrl = "";
        private string _description = "";
        private int _relativeLeft;
        private int _relativeTop;
        private bool _enableDiskCache;
        private string _style;
        private string _styleFolder = string.Empty;
        private bool _showLoading = true;
        private ImageZoomEffects _effect = ImageZoomEffects.Zooming;
        /// <summary>
        /// Base z-index for the overlay layers; RenderImageZoom places each layer at an offset of 0
        /// to 5 above it.
        /// </summary>
        private int _zIndex = 1000;
        private int _backgroundOpacity = 25;
        private ImageZoomPositions _position = ImageZoomPositions.SCREEN_CENTER;
        private int _zoomTime = 200;
        private int _numberOfFrames = 15;
        /// <summary>
        /// Owner whose settings (rendering mode, cache options, effect, timing, handlers) most
        /// members read; only the one-argument constructor assigns it.
        /// </summary>
        private ImageZoom _imageZoom;
        private string _onBeforeZoomIn = "";
        private string _onBeforeZoomOut = "";
        private string _onZoomIn = "";
        private string _onZoomOut = "";
        private string _onBeforeImageClick = "";
        private string _onImageClick = "";
        private string _onBeforeBigImageClick = "";
        private string _onBigImageClick = "";
        private string _onBeforeBackgroundClick = "";
        private string _onBackgroundClick = "";
        private string _onBeforeCloseButtonClick = "";
        private string _onCloseButtonClick = "";
        /// <summary>
        /// Thumbnail size in pixels, sent as h and w. It is read when ImageUrl is set, so it must
        /// be changed before ImageUrl to take effect.
        /// </summary>
        private int _thumbnailheight = 100;
        private int _thumbnailwidth = 100;
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets style folder
        /// </summary>
        [Description("Gets or sets style folder")]
        public string StyleFolder
        {
            get { return _styleFolder; }
            set { _styleFolder = value; }
        }


        /// <summary>
        /// Gets or sets Alternate text.
        /// </summary>
        public override string AlternateText
        {
            get
            {
                return base.AlternateText;
            }
            set
            {
                base.AlternateText = value;
            }
        }

        /// <summary>
        /// Get or Sets the ImageUrl
        /// </summary>
        [Description("Get or Sets the ImageUrl")]
        public override string ImageUrl
        {
            get
            {

                return base.ImageUrl;
            }
            set
            {
                string imgUrl = value;

                // A leading ~ is resolved against the application root first, so GetImageDir and
                // the encoded f parameter both see a rooted path.
                if (imgUrl.IndexOf("~") == 0)
                {
                    imgUrl = this.ResolveUrl(imgUrl);
                }

                // Derives the folder and, when cache directories are enabled, makes sure its
                // IZ_cache subfolder exists; either step can throw before any URL is built.
                string imageDir = GetImageDir(imgUrl);
                SetCacheDir(imageDir);

                // Tick-based key, different on each call; it travels in the chk parameter so the
                // image request can find the cached stream.
                string streamKey = "ob_" + DateTime.Now.Ticks;
                string thumbnailUrl = string.Empty;
                bool isStream = (this.ImageStream != null) ? true : false;
                // A binary image is placed in the application cache under that key, and strm
                // carries whether a stream was stored.
                if (isStream)
                {
                    Context.Cache[streamKey] = this.ImageStream;
                }


                // Example for a 100x100 thumbnail of /img/a.jpg with no cache directory and no
                // stream:
                // f=/img/a.jpg&h=100&w=100&rd=False&big=False&wm=&chf=&chk=ob_<ticks>&strm=False,
                // which is then sealed with the machine key and Base64-encoded.
                const string parmss = "f={0}&h={1}&w={2}&rd={3}&big={4}&wm={5}&chf={6}&chk={7}&strm={8}";

                string fmts = string.Format(parmss, imgUrl, _thumbnailheight, _thumbnailwidth,
                                            _imageZoom.EnableCacheDirectory, false, "", CacheDir, streamKey,
                                            isStream);
                fmts = HttpUtility.UrlEncode(Encryption.Encryption.Base64Encode(fmts));

                // HttpHandler mode points at the configured handler, and with no handler name the
                // URL stays empty. Default mode points back at the current request URL, which this
                // control's OnLoad then answers with the generated image.
                switch (_imageZoom.RenderingMode)
                {
                    case RenderingModes.HttpHandler:
                        if (_imageZoom.HttpHandlerName != null)
                            thumbnailUrl = string.Format("{0}?oboutizf={1}", _imageZoom.HttpHandlerName, fmts);
                        break;
                    case RenderingModes.Default:
                        thumbnailUrl = string.Format("{0}{1}oboutizf={2}", Context.Request.RawUrl, Context.Request.RawUrl.Contains("?") ? "&" : "?", fmts);
                        break;
                }

                base.ImageUrl = thumbnailUrl;

            }
        }

        /// <summary>
        /// Gets or sets the big image url
        /// </summary>
        [Description("Gets or sets the big image url")]
        internal string BigImageUrl
        {
            get
            {

                #region BigImageUrl calculation

                string url = _bigImageUrl;
                int width = 0;
                int height = 0;

                #region url

                #region BigImageSize

                // Width and height stay 0 unless BigImageSize is Custom, in which case the owner's
                // BigImageWidth and BigImageHeight are sent.
                if (_imageZoom.BigImageSize == BigImageSize.Custom)
                {
                    width = _imageZoom.BigImageWidth;
                    height = _imageZoom.BigImageHeight;
                }

                #endregion

                #region generate url if ShowWaterMark or BigImageSize is custom
                if (!string.IsNullOrEmpty(url))
                {
                    // Only a watermark or a custom size sends the image through server processing;
                    // otherwise the stored URL is returned unchanged. The query mirrors the
                    // thumbnail one, with big=True, the watermark text in wm, and no cache key or
                    // stream flag.
                    if (_imageZoom.ShowWaterMark || _imageZoom.BigImageSize == BigImageSize.Custom)
                    {
                        const string parms = "f={0}&h={1}&w={2}&rd={3}&big={4}&wm={5}&chf={6}";

                        string fmts = string.Format(parms, url, height, width, false, true, _imageZoom.WatermarkText, "");

                        fmts = HttpUtility.UrlEncode(Encryption.Encryption.Base64Encode(fmts));

                        switch (_imageZoom.RenderingMode)
                        {
                            case RenderingModes.HttpHandler:
                                if (_imageZoom.HttpHandlerName != null)
                                    url = string.Format("{0}?oboutizf={1}", _imageZoom.HttpHandlerName, fmts);
                                break;
                            case RenderingModes.Default:
                                url = string.Format("{0}{1}oboutizf={2}", Context.Request.RawUrl, Context.Request.RawUrl.Contains("?") ? "&" : "?", fmts);
                                break;
                        }


                    }
                #endregion
                }
                url = url.StartsWith("~") ? this.ResolveUrl(url) : url;
                #endregion

                #endregion

                return url;
            }
            set
            {
                // Write-once: once a non-empty value is stored, later assignments are ignored.
                if (_bigImageUrl == "")
                {
                    string imgUrl = value;

                    if (imgUrl.IndexOf("~") == 0)
                    {
                        imgUrl = this.ResolveUrl(imgUrl);
                    }

                    _bigImageUrl = imgUrl;
                }
            }
        }

        /// <summary>
        /// Gets or sets image in binary format.
        /// </summary>
        [Description("Image in bynary format")]
        [Bindable(true)]
        [Category("Appearance")]
        public object ImageStream { get; set; }

        /// <summary>
        /// Read only at the moment ImageUrl is set, so set it first.
        /// </summary>
        public int ThumnailHeight
        {
            get { return _thumbnailheight; }
            set { _thumbnailheight = value; }
        }

        public int Thumnailwidth
        {
            get { return _thumbnailwidth; }
            set { _thumbnailwidth = value; }
        }





        /// <summary>
        /// Gets or sets image description which will be shown in zooming panel
        /// </summary>
        [Description(" Gets or sets image description which will be shown in zooming panel")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets whether loading will be shown while image is being loaded.
        /// </summary>
        [Description(" Gets or sets whether loading will be shown while image is being loaded.")]
        public bool ShowLoading
        {
            get { return _showLoading; }
            set { _showLoading = value; }
        }

        /// <summary>
        /// Gets or sets z-index of zoom image
        /// </summary>
        [Description(" Gets or sets z-index of zoom image")]
        public int zIndex
        {
            get { return _zIndex; }
            set
            {
                _zIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets effect.
        /// </summary>
        [Description(" Gets or sets effect.")]
        public ImageZoomEffects Effect
        {
            get { return _effect; }
            set { _effect = value; }
        }

        /// <summary>
        /// Gets or sets opacity of background
        /// </summary>
        [Description(" Gets or sets opacity of background")]
        public int BackgroundOpacity
        {
            get { return _backgroundOpacity; }
            set { _backgroundOpacity = value; }
        }

        /// <summary>
        /// Gets or sets zooming time
        /// </summary>
        [Description(" Gets or sets zooming time")]
        public int ZoomTime
        {
            get { return _zoomTime; }
            set { _zoomTime = value; }
        }

        /// <summary>
        /// Gets or sets number of frame render
        /// </summary>
        [Description(" Gets or sets number of frame render")]
        public int NumberOfFrames
        {
            get { return _numberOfFrames; }
            set { _numberOfFrames = value; }
        }

        /// <summary>
        /// Gets or sets position.
        /// </summary>
        [Description(" Gets or sets position.")]
        public ImageZoomPositions Position
        {
            get { return _position; }
            set { _position = value; }
        }

        /// <summary>
        /// Gets or sets relative left of imagezoom
        /// </summary>
        [Description(" Gets or sets relative left of imagezoom")]
        public int RelativeLeft
        {
            get { return _relativeLeft; }
            set { _relativeLeft = value; }
        }



        /// <summary>
        /// Gets or sets relative top of imagezoom
        /// </summary>
        [Description(" Gets or sets relative top of imagezoom")]
        public int RelativeTop
        {
            get { return _relativeTop; }
            set { _relativeTop = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBeforeZoomIn
        {
            get { return _onBeforeZoomIn; }
            set { _onBeforeZoomIn = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBeforeZoomOut
        {
            get { return _onBeforeZoomOut; }
            set { _onBeforeZoomOut = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnZoomIn
        {
            get { return _onZoomIn; }
            set { _onZoomIn = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnZoomOut
        {
            get { return _onZoomOut; }
            set { _onZoomOut = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnImageClick
        {
            get { return _onImageClick; }
            set { _onImageClick = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBeforeImageClick
        {
            get { return _onBeforeImageClick; }
            set { _onBeforeImageClick = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBigImageClick
        {
            get { return _onBigImageClick; }
            set { _onBigImageClick = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBeforeBigImageClick
        {
            get { return _onBeforeBigImageClick; }
            set { _onBeforeBigImageClick = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBackgroundClick
        {
            get { return _onBackgroundClick; }
            set { _onBackgroundClick = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBeforeBackgroundClick
        {
            get { return _onBeforeBackgroundClick; }
            set { _onBeforeBackgroundClick = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnCloseButtonClick
        {
            get { return _onCloseButtonClick; }
            set { _onCloseButtonClick = value; }
        }

        /// <summary>
        /// Gets or sets client-side event handle
        /// </summary>
        [Description(" Gets or sets client-side event handle")]
        public string OnBeforeCloseButtonClick
        {
            get { return _onBeforeCloseButtonClick; }
            set { _onBeforeCloseButtonClick = value; }
        }
        #endregion


        /// <summary>
        /// On desing constructor
        /// </summary>
        /// <param name="iz"></param>
        public ImageZoomEntry(ImageZoom iz)
        {
            _imageZoom = iz;
            // The owner gives each entry an ID that is already its client id.
            ClientIDMode = ClientIDMode.Static;
        }

        /// <summary>
        /// On Runtime constructor
        /// </summary>
        public ImageZoomEntry()
        { }

        #region Private methods

        #region StartupScript
        /// <summary>
        /// Builds the client script that creates a client object named after ClientID and then
        /// registers each non-empty handler. ShowLoading, BackgroundOpacity and StyleFolder come
        /// from this entry. Effect, position, offsets, timing, the callback flag and the handlers
        /// come from the owner.
        /// </summary>
        internal string StartupScript()
        {

            string clientId = this.ClientID;

            StringBuilder strBlder = new StringBuilder();

            // When the owner's GridPageIndex is "1", any existing client object with this id has
            // destruct called before the variable is reassigned below.
            if (ImageZoom.GridPageIndex == "1")
                strBlder.Append(" if(typeof(" + clientId + ")!='undefined'){if(typeof(" + clientId +
                                ".destruct)=='function'){" + clientId + ".destruct();}}");

            string createScript = "var {id} = new ImageZoom('{id}','{BigImageUrl}',{showLoading},{BackgroundOpacity},'{Effect}','{StyleFolder}','{Position}',{RelativeTop},{RelativeLeft},{ZoomTime},{NumberOfFrames},'{isCallback}');";

            string eventHandle = "{id}.registerEvent('{eventname}',{eventhandle});";

            string script = createScript.Replace("{id}", clientId);
            // Reading BigImageUrl here may build the encoded big-image URL, so the client receives
            // the processed address.
            script = script.Replace("{BigImageUrl}", BigImageUrl);
            script = script.Replace("{showLoading}", ShowLoading ? "1" : "0");
            script = script.Replace("{BackgroundOpacity}", BackgroundOpacity.ToString());
            script = script.Replace("{Effect}", _imageZoom.Effect.ToString());
            script = script.Replace("{StyleFolder}", StyleFolder);
            script = script.Replace("{Position}", _imageZoom.Position.ToString());
            script = script.Replace("{RelativeTop}", _imageZoom.RelativeTop.ToString());

            script = script.Replace("{RelativeLeft}", _imageZoom.RelativeLeft.ToString());
            script = script.Replace("{ZoomTime}", _imageZoom.ZoomTime.ToString());
            script = script.Replace("{NumberOfFrames}", _imageZoom.NumberOfFrames.ToString());
            script = script.Replace("{isCallback}", _imageZoom.IsCallback.ToString());

            // Each handler is appended after the constructor statement, so registerEvent runs on
            // an existing object. The test and the handler text inserted both read the owner's
            // matching property.
            if (_imageZoom.OnBeforeZoomIn != "")
            {
                string zoomInEventHandle = eventHandle;
                zoomInEventHandle = zoomInEventHandle.Replace("{id}", clientId);
                zoomInEventHandle = zoomInEventHandle.Replace("{eventname}", "OnBeforeZoomIn");
                zoomInEventHandle = zoomInEventHandle.Replace("{eventhandle}", _imageZoom.OnBeforeZoomIn);
                script += zoomInEventHandle;
            }

            if (_imageZoom.OnBeforeZoomOut != "")
            {
                string zoomOutEventHandle = eventHandle;
                zoomOutEventHandle = zoomOutEventHandle.Replace("{id}", clientId);
                zoomOutEventHandle = zoomOutEventHandle.Replace("{eventname}", "OnBeforeZoomOut");
                zoomOutEventHandle = zoomOutEventHandle.Replace("{eventhandle}", _imageZoom.OnBeforeZoomOut);
                script += zoomOutEventHandle;
            }

            if (_imageZoom.OnZoomIn != "")
            {
                string zoomInEventHandle = eventHandle;
                zoomInEventHandle = zoomInEventHandle.Replace("{id}", clientId);
                zoomInEventHandle = zoomInEventHandle.Replace("{eventname}", "OnZoomIn");
                zoomInEventHandle = zoomInEventHandle.Replace("{eventhandle}", _imageZoom.OnZoomIn);
                script += zoomInEventHandle;
            }

            if (_imageZoom.OnZoomOut != "")
            {
                string zoomOutEventHandle = eventHandle;
                zoomOutEventHandle = zoomOutEventHandle.Replace("{id}", clientId);
                zoomOutEventHandle = zoomOutEventHandle.Replace("{eventname}", "OnZoomOut");
                zoomOutEventHandle = zoomOutEventHandle.Replace("{eventhandle}", _imageZoom.OnZoomOut);
                script += zoomOutEventHandle;
            }

            if (_imageZoom.OnImageClick != "")
            {
                string imageClickEventHandle = eventHandle;
                imageClickEventHandle = imageClickEventHandle.Replace("{id}", clientId);
                imageClickEventHandle = imageClickEventHandle.Replace("{eventname}", "OnImageClick");
                imageClickEventHandle = imageClickEventHandle.Replace("{eventhandle}", _imageZoom.OnImageClick);
                script += imageClickEventHandle;
            }

            if (_imageZoom.OnBeforeImageClick != "")
            {
                string beforeImageClickEventHandle = eventHandle;
                beforeImageClickEventHandle = beforeImageClickEventHandle.Replace("{id}", clientId);
                beforeImageClickEventHandle = beforeImageClickEventHandle.Replace("{eventname}", "OnBeforeImageClick");
                beforeImageClickEventHandle = beforeImageClickEventHandle.Replace("{eventhandle}",
                                                                                  _imageZoom.OnBeforeImageClick);

                script += beforeImageClickEventHandle;
            }

            if (_imageZoom.OnBigImageClick != "")
            {
                string bigImageClickEventHandle = eventHandle;
                bigImageClickEventHandle = bigImageClickEventHandle.Replace("{id}", clientId);
                bigImageClickEventHandle = bigImageClickEventHandle.Replace("{eventname}", "OnBigImageClick");
                bigImageClickEventHandle = bigImageClickEventHandle.Replace("{eventhandle}", _imageZoom.OnBigImageClick);
                script += bigImageClickEventHandle;
            }

            if (_imageZoom.OnBeforeBigImageClick != "")
            {
                string beforeBigImageClickEventHandle = eventHandle;
                beforeBigImageClickEventHandle = beforeBigImageClickEventHandle.Replace("{id}", clientId);
                beforeBigImageClickEventHandle = beforeBigImageClickEventHandle.Replace("{eventname}",
                                                                                        "OnBeforeBigImageClick");
                beforeBigImageClickEventHandle = beforeBigImageClickEventHandle.Replace("{eventhandle}",
                                                                                        _imageZoom.
                                                                                            OnBeforeBigImageClick);

                script += beforeBigImageClickEventHandle;
            }

            if (_imageZoom.OnBackgroundClick != "")
            {
                string backgroundClickEventHandle = eventHandle;
                backgroundClickEventHandle = backgroundClickEventHandle.Replace("{id}", clientId);
                backgroundClickEventHandle = backgroundClickEventHandle.Replace("{eventname}", "OnBackgroundClick");
                backgroundClickEventHandle = backgroundClickEventHandle.Replace("{eventhandle}",
                                                                                _imageZoom.OnBackgroundClick);

                script += backgroundClickEventHandle;
            }

            if (_imageZoom.OnBeforeBackgroundClick != "")
            {
                string beforeBackgroundClickEventHandle = eventHandle;
                beforeBackgroundClickEventHandle = beforeBackgroundClickEventHandle.Replace("{id}", clientId);
                beforeBackgroundClickEventHandle = beforeBackgroundClickEventHandle.Replace("{eventname}",
                                                                                            "OnBeforeBackgroundClick");
                beforeBackgroundClickEventHandle = beforeBackgroundClickEventHandle.Replace("{eventhandle}",
                                                                                            _imageZoom.
                                                                                                OnBeforeBackgroundClick);

                script += beforeBackgroundClickEventHandle;
            }

            if (_imageZoom.OnCloseButtonClick != "")
            {
                string closeButtonClickEventHandle = eventHandle;
                closeButtonClickEventHandle = closeButtonClickEventHandle.Replace("{id}", clientId);
                closeButtonClickEventHandle = closeButtonClickEventHandle.Replace("{eventname}", "OnCloseButtonClick");
                closeButtonClickEventHandle = closeButtonClickEventHandle.Replace("{eventhandle}",
                                                                                  _imageZoom.OnCloseButtonClick);

                script += closeButtonClickEventHandle;
            }

            if (_imageZoom.OnBeforeCloseButtonClick != "")
            {
                string beforeCloseButtonClickEventHandle = eventHandle;
                beforeCloseButtonClickEventHandle = beforeCloseButtonClickEventHandle.Replace("{id}", clientId);
                beforeCloseButtonClickEventHandle = beforeCloseButtonClickEventHandle.Replace("{eventname}",
                                                                                              "OnBeforeCloseButtonClick");
                beforeCloseButtonClickEventHandle = beforeCloseButtonClickEventHandle.Replace("{eventhandle}",
                                                                                              _imageZoom.
                                                                                                  OnBeforeCloseButtonClick);

                script += beforeCloseButtonClickEventHandle;
            }

            // Any destruct guard comes before the constructor and the handlers in the returned
            // text.
            strBlder.Append(script);
            return strBlder.ToString();

        }
        #endregion

        #region RenderImageZoom

        /// <summary>
        /// Render's image zoom based on template from style.xml
        /// </summary>
        /// <returns></returns>
        private string RenderImageZoom()
        {
            // Defaults used when the style XML lacks a section: the zoom panel holds only the big
            // image, and the loading panel shows plain text.
            string zoomPanelHtml = "{BigImage}";
            string loading = "Loading...";
            string background = "";
            string effectpanel = "";
            XmlDocument xmlStyle = new XmlDocument();

            try
            {
                // The style file path is StyleFolder/<style>.xml; for example, StyleFolder
                // "styles/glass" loads styles/glass/glass.xml.
                if (string.IsNullOrEmpty(_style)) SetStyle();
                xmlStyle.Load(this.Page.Server.MapPath(StyleFolder + "/" + _style + ".xml"));
            }
            catch (Exception e)
            {
                e = null;
                // Any failure to set the style, map the path or load the file falls back to the
                // style embedded in the assembly; if that resource is also absent, the document
                // stays empty.
                Assembly A = Assembly.GetExecutingAssembly();
                Stream txtstream = A.GetManifestResourceStream("DrameTec.ImageZoom.Resources.style.style.xml");
                if (txtstream != null)
                {
                    StreamReader reader = new StreamReader(txtstream);
                    xmlStyle.Load(reader);
                }

            }

            // Each section is read on its own, so a missing tag keeps only that section's default.
            // On an empty document the first-element lookup yields null, and the resulting
            // exception is swallowed.
            try
            {
                zoomPanelHtml = xmlStyle.GetElementsByTagName("zoompanel")[0].InnerXml;
            }
            catch (Exception e)
            {

                e = null;
            }


            try
            {
                loading = xmlStyle.GetElementsByTagName("loading")[0].InnerXml;
            }
            catch (Exception e)
            {
                e = null;
            }

            try
            {
                background = xmlStyle.GetElementsByTagName("background")[0].InnerXml;
            }
            catch (Exception e)
            {
                e = null;
            }

            try
            {
                effectpanel = xmlStyle.GetElementsByTagName("effectpanel")[0].InnerXml;
            }
            catch (Exception e)
            {
                e = null;
            }

            // With the default base of 1000, the layers stack as loading 1000, background 1001,
            // effect panel 1002, effect image and big image 1003, zoom panel 1004, and
            // next/previous links 1005.
            string loaddingPanel = "<div id='{id}.loading' class='oizLoading' style='position:absolute;display:none;z-index:{zIndex};'>{tpl_loading}</div>";
            loaddingPanel = loaddingPanel.Replace("{id}", ClientID);
            loaddingPanel = loaddingPanel.Replace("{tpl_loading}", loading);
            loaddingPanel = loaddingPanel.Replace("{zIndex}", zIndex.ToString());


            string backgroundPanel = "<div id='{id}.background' class='oizBackground' style='display:none;z-index:{zIndex};'>{tpl_background}</div>";
            backgroundPanel = backgroundPanel.Replace("{id}", ClientID);
            backgroundPanel = backgroundPanel.Replace("{tpl_background}", background);
            backgroundPanel = backgroundPanel.Replace("{zIndex}", (zIndex + 1).ToString());

            string effectPanel = "<div id='{id}.effectpanel' class='oizEffectPanel' style='display:none;position:absolute;z-index:{zIndex};'>{tpl_effectpanel}</div>";
            effectPanel = effectPanel.Replace("{id}", ClientID);
            effectPanel = effectPanel.Replace("{tpl_effectpanel}", effectpanel);
            effectPanel = effectPanel.Replace("{zIndex}", (zIndex + 2).ToString());

            string effectImage = "<img id='{id}.effectimage' class='oizEffectImage' style='display:none;position:absolute;z-index:{zIndex};' alt=''/>";
            effectImage = effectImage.Replace("{id}", ClientID);
            effectImage = effectImage.Replace("{zIndex}", (zIndex + 3).ToString());

            string oizNextLink = "<a class='oizNextLink' onfocus='this.blur();' id='{id}.oizNextLink' href='#' Title='Next'><span>Next</span></a>";
            oizNextLink = oizNextLink.Replace("{id}", ClientID);



            string oizPrevLink = "<a class='oizPrevLink' onfocus='this.blur();' id='{id}.oizPrevLink' href='#' Title='Previous'><span>Previous</span></a>";
            oizPrevLink = oizPrevLink.Replace("{id}", ClientID);


            // The next/previous layer covers the whole zoom panel (100% by 100%) and holds the
            // previous link before the next link.
            string nextprev = "<div id='{id}.nextprev' class='oizNextPrev' style='position:absolute;z-index:{zIndex};display:none;width:100%;height:100%'>{zprevbuttons}{znextbuttons}</div>";
            nextprev = nextprev.Replace("{id}", ClientID.Trim());
            nextprev = nextprev.Replace("{zIndex}", (zIndex + 5).ToString());
            nextprev = nextprev.Replace("{zprevbuttons}", oizPrevLink);
            nextprev = nextprev.Replace("{znextbuttons}", oizNextLink);


            string oizBigImage = "<img id='{id}.bigimage' class='oizBigImage' alt='' style='z-index:{zIndex};'/>";
            oizBigImage = oizBigImage.Replace("{id}", ClientID);
            oizBigImage = oizBigImage.Replace("{zIndex}", (zIndex + 3).ToString());


            string zoomPanel = "<div id='{id}.zoompanel' class='oizZoomPanel' style='display:none;z-index:{zIndex};'>{tpl_zoompanel}{nextprevpanel}</div>";
            zoomPanel = zoomPanel.Replace("{id}", ClientID);
            // Template text is inserted first, so its own placeholders ({BigImage}, {Description},
            // {CloseButton}, {MoveButton}, {zIndex}) are filled by the replacements that follow.
            zoomPanel = zoomPanel.Replace("{tpl_zoompanel}", zoomPanelHtml);
            zoomPanel = zoomPanel.Replace("{BigImage}", oizBigImage);


            // An empty description still clears the {Description} placeholder, so no literal token
            // reaches the page.
            if (!string.IsNullOrEmpty(Description))
            {
                string description = "<span class='oizDescription'>{description}</span>";
                description = description.Replace("{description}", Description);

                zoomPanel = zoomPanel.Replace("{Description}", description);
            }
            else
            {
                zoomPanel = zoomPanel.Replace("{Description}", string.Empty);
            }

            zoomPanel = zoomPanel.Replace("{CloseButton}", "<a class='oizCloseButton'> </a>");
            zoomPanel = zoomPanel.Replace("{MoveButton}", "<a class='oizMoveButton'> </a>");
            zoomPanel = zoomPanel.Replace("{nextprevpanel}", nextprev);
            // Done last: the big image and next/previous markup already carry their numbers, so
            // this affects only {zIndex} in the panel tag and in the template text.
            zoomPanel = zoomPanel.Replace("{zIndex}", (zIndex + 4).ToString());



            if (string.IsNullOrEmpty(_style)) SetStyle();

            string container =
                "<div id='{id}.container' class='{style}OIZ' style='display:inline;'>{loading}{background}{effectpanel}{effectimage}{zoompanel}</div>";

            container = container.Replace("{id}", ClientID);
            // The container class is the style name followed by OIZ, for example glassOIZ for
            // style glass.
            container = container.Replace("{style}", _style);
            container = container.Replace("{zoompanel}", zoomPanel);
            container = container.Replace("{loading}", loaddingPanel);
            // The background layer is left out entirely when BackgroundOpacity is 0 or negative.
            container = container.Replace("{background}", BackgroundOpacity > 0 ? backgroundPanel : "");
            container = container.Replace("{effectpanel}", effectPanel);
            container = container.Replace("{effectimage}", effectImage);

            return container;
        }

        /// <summary>
        /// Writes only the plain image tag, with no overlay markup and no script.
        /// </summary>
        public void RenderInDesign(System.Web.UI.HtmlTextWriter writer)
        {
            base.Render(writer);
        }
        #endregion

        #region SetStyle
        /// <summary>
        /// Set style based on StyleFolder
        /// </summary>
        private void SetStyle()
        {
            // The style name is the last segment of StyleFolder: "styles/glass" gives glass, a
            // trailing slash gives an empty name, and no folder gives simple.
            if (StyleFolder != string.Empty)
            {
                string[] folders = StyleFolder.Split('/');
                _style = folders[folders.Length - 1];
            }
            else
            {
                _style = "simple";
            }
        }
        #endregion

        #region CheckAJaxPageInheritance
        /// <summary>
        /// Walks up from the page class's base type, looking for the base whose full name is
        /// compared below, and returns true on a match.
        /// </summary>
        private bool CheckAjaxPageInheritance()
        {
            Type pageType = this.Page.GetType().BaseType;

            while (pageType != null)
            {
                if (pageType.ToString() == "DrameTec.alriLia") return true;

                try
                {
                    // Moves up by creating an instance of the current type and reading its base
                    // type. If that construction fails (an abstract type, no public parameterless
                    // constructor, or a throwing constructor), the walk ends with false.
                    pageType = Activator.CreateInstance(pageType).GetType().BaseType;
                }
                catch (Exception e)
                {
                    e = null;
                    return false;
                }
            }
            return false;
        }
        #endregion
        #endregion


        #region Overriden methods

        /// <summary>
        /// Creates the script manager helper
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            _izScriptManager = new ScriptManagerHelper(this);


            base.OnInit(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {

            // Overlay markup is written before the thumbnail tag, which base.Render emits at the
            // end.
            writer.Write(RenderImageZoom());


            bool trace = false;

            ScriptManagerHelper _izScriptManager = new ScriptManagerHelper(this);


            // No script is produced while the owner is in a callback. Otherwise, pages deriving
            // from the checked base get the script inline in the output, and all other pages
            // register it as a startup script keyed by izi_ plus UniqueID, one per entry.
            if (!(trace || _imageZoom.IsCallback))
            {
                bool isAjaxed = CheckAjaxPageInheritance();

                if (!isAjaxed)
                {
                    _izScriptManager.RegisterStartupScript("izi_" + this.UniqueID, StartupScript(), true);
                }
                else
                {
                    writer.Write("<script type=\"text/javascript\">" + StartupScript() + "</script>");
                }
            }

            base.Render(writer);
        }

        /// <summary>
        /// This methods overrides Page_Loaded
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Only requests carrying the oboutizf value, which are image URLs built in Default
            // rendering mode, go to the image factory; ordinary requests return here.
            if (string.IsNullOrEmpty(Context.Request.QueryString["oboutizf"])) return;

            // The factory takes the current context, assigned before Drow is called, as its source
            // for the request.
            ImageZoomImageFactory imgFactory = new ImageZoomImageFactory {IzhttpContext = Context};
            imgFactory.Drow();


            base.OnLoad(e);
        }

        #endregion

        #region GetImageDir

        /// <summary>
        /// get image directory
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <returns></returns>
        private string GetImageDir(string imgUrl)
        {
            if (imgUrl.StartsWith("http://"))
            {
                _imageZoom.IsPathAbsolute = true;
            }

            string imageDir = "";
            // Remote or stream images have no local folder: they use the owner's CacheDirectory
            // when caching is on, and an empty string otherwise.
            if (_imageZoom.IsPathAbsolute || _imageZoom.IsImageStream)
            {
                if (string.IsNullOrEmpty(_imageZoom.CacheDirectory) && _imageZoom.EnableCacheDirectory)
                {
                    throw new Exception("Please set CacheDirectory when using absolute path as imageUrl");
                }

                if (_imageZoom.EnableCacheDirectory)
                {
                    imageDir = _imageZoom.CacheDirectory;
                }

            }
            else
            {
                // For local paths the folder is everything before the last slash:
                // /img/photos/a.jpg gives /img/photos, /a.jpg gives an empty string, and a.jpg
                // with no slash also gives an empty string.
                if (!string.IsNullOrEmpty(imgUrl) && imgUrl.LastIndexOf('/') >= 0)
                {
                    imageDir = imgUrl.Substring(0, imgUrl.LastIndexOf('/'));
                }


            }

            return imageDir;
        }
        #endregion

        #region SetCacehDir
        /// <summary>
        /// Sets Cache dir
        /// </summary>
        /// <param name="imageDir"></param>
        private void SetCacheDir(string imageDir)
        {
            // Acts only when cache directories are enabled; for example, imageDir /img/photos gets
            // an IZ_cache folder created inside its mapped physical folder if one is missing.
            if (_imageZoom.EnableCacheDirectory)
            {

                DirectoryInfo objDir = new DirectoryInfo(Context.Server.MapPath(imageDir) + "/IZ_cache");

                if (!objDir.Exists)
                {
                    try
                    {
                        Directory.CreateDirectory(Context.Server.MapPath(imageDir) + "/IZ_cache");
                    }
                    catch (Exception)
                    {
                        // Any failure to create the folder is replaced by an exception telling the
                        // caller to grant write permission or to set EnableCacheDirectory to
                        // false.
                        throw new Exception(
                            "The image folder should have write permission to create CacheDirectory or set EnableCacheDirectory=\"false\"");
                    }


                }


            }

        }
        #endregion
    }
}
