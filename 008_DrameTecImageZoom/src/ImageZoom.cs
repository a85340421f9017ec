/*
 * Renders a zoomable thumbnail control that works either as one image or as a paged gallery.
 * Setting ImageUrl to a folder switches to multi mode and fills InternalDataSource with the
 * folder's image names; otherwise PerformDataBinding fills it from the bound items' DataUrlField
 * values. CreateChildControls and CreateControlHierarchy build the tree: GetGalleryControl asks
 * the adapter builder, through BindParent, for the current page slice and adds one ImageZoomEntry
 * per image. The pager comes from a template whose buttons are wired either to server click
 * handlers or, in CallbackMode, to client callbacks served by RaiseCallbackEvent and
 * GetCallbackResult. Paging state lives in ViewState, and Update does nothing until a builder
 * exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obout.Interface;
using DrameTec.ImageZoom.Enums;
using AttributeCollection = System.Web.UI.AttributeCollection;

namespace DrameTec.ImageZoom
{
    /// <summary>
    /// Image Zoom control 
    /// This control provides zoom functionality for images
    /// </summary>
    [Designer(typeof (ImageZoomDesigner))]
    [ToolboxData("<{0}:ImageZoom runat=\"server\"> </{0}:ImageZoom>")]
    [ToolboxBitmap(typeof (ImageZoom), "imagezoom.bmp")]
    public sealed class ImageZoom : DataBoundControl, INamingContainer, ICallbackEventHandler, IPostBackDataHandler
    {
        /// <summary>
        /// Cache for the MultiMode getter, which recomputes it on every read from ViewState or from
        /// ImageUrl and DataUrlField.
        /// </summary>
        private bool _multiMode = false;
        /// <summary>
        /// Set by RegisterCss to the last segment of StyleFolder, or to "simple", and used to build
        /// the CssClass of the outer element.
        /// </summary>
        private string _style;
        /// <summary>
        /// Created in OnInit; Render registers its startup scripts through this helper, so Render
        /// relies on OnInit having run first.
        /// </summary>
        internal ScriptManagerHelper _izScriptManager;

        #region Gallery
        /// <summary>
        /// The pager link buttons are assigned only by InstantiateTemplate when AllowPaging is on
        /// and stay null otherwise, which ApplyDataSensitivityRules tests through FirstButton
        /// before touching any of them.
        /// </summary>
        private LinkButton _first;
        private LinkButton _last;
        private LinkButton _next;
        private LinkButton _previous;
        /// <summary>
        /// Created once in the constructor and reused: every GeneratePagers call clears the data
        /// panel and then adds this same label back.
        /// </summary>
        private readonly Label _pageNum;
        /// <summary>
        /// Template panel with ID "Pager" that receives the numeric page buttons built by
        /// GeneratePagers.
        /// </summary>
        private Panel _pageNumPanel;
        /// <summary>
        /// Template panel with ID "PageData" that holds only the page-number label.
        /// </summary>
        private Panel _pageDataPanel;
        /// <summary>
        /// The selectors are looked up in the template by this control's ID plus a suffix and may
        /// be null when the template lacks them.
        /// </summary>
        private OboutDropDownList _pageSizeSelector;
        private OboutDropDownList _imageSizeSelector;
        private string _bigImageUrl = "";
        private bool _allowPaging;

        /// <summary>
        /// User-supplied layout template; when it is null, the Layout property returns a new
        /// DefaultPagerLayout instead.
        /// </summary>
        private ITemplate _layout;

        /// <summary>
        /// The instantiated layout. InstantiateTemplate replaces it on every call, so the event
        /// handlers are attached to the newly created buttons each time.
        /// </summary>
        private LayoutContainer _container;
        /// <summary>
        /// Holds the Base64 data-source snapshot in callback mode instead of ViewState; it lives
        /// only in this object, so it is not kept across requests.
        /// </summary>
        private string _viewState;
        private string _imageUrl = string.Empty;

        private object _imageStream = null ;

        /// <summary>
        /// Adapter builder chosen by the runtime type of InternalDataSource. It stays null until
        /// GetBuilder or BoundControl_DataBound sets it, and Update returns early while it is null.
        /// </summary>
        private AdapterBuilder _builder;
        /// <summary>
        /// Client ids of the entries built in this request, in display order; RegisterScript turns
        /// them into a client-side array and GetImageZoomEntryByIndex reads them by position.
        /// </summary>
        private readonly List<string> _imageZoomEntry = new List<string>();
        /// <summary>
        /// Backing list of image names or URLs; the InternalDataSource getter reloads it from
        /// ViewState only while it is empty.
        /// </summary>
        private List<string> _dataSource = new List<string>();
        /// <summary>
        /// The current page's slice returned by BindParent. GetGalleryControl iterates it and may
        /// rewrite "~" entries in place.
        /// </summary>
        private List<string> _pagedDataSource = new List<string>();
        private bool _isPageSizeSelectorVisible = true;
        private bool _isImageSizeSelectorVisible = true;
        /// <summary>
        /// Backs NumberOfPagesShown; the constructor sets it to 5, which replaces this initial
        /// value.
        /// </summary>
        private int _results = 10;
        #endregion

        /// <summary>
        /// These private getters only expose fields that InstantiateTemplate fills, so they return
        /// null until the template has been instantiated with paging on.
        /// </summary>
        private OboutDropDownList ImageSizeSelector
        {
            get
            {
                return _imageSizeSelector;
            }
        }

        private LinkButton FirstButton
        {
            get
            {
                return _first;
            }
        }

        private LinkButton LastButton
        {
            get
            {
                return _last;
            }
        }

        private LinkButton PreviousButton
        {
            get
            {
                return _previous;
            }
        }

        private LinkButton NextButton
        {
            get
            {
                return _next;
            }
        }

        private Label PageNumberLabel
        {
            get
            {
                return _pageNum;
            }
        }

        private OboutDropDownList PageSizeSelector
        {
            get
            {
                return _pageSizeSelector;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ImageZoom()
        {
            // The defaults are assigned here because DefaultValue attributes only inform the
            // designer and never set a value at run time.
            this.NumberOfPagesShown = 5;
            this.DataDescriptionList = new List<string>();
            DataDescriptionField = string.Empty;
            DataUrlField = string.Empty;
            OnBeforeCloseButtonClick = "";
            OnCloseButtonClick = "";
            OnBeforeBackgroundClick = "";
            OnBackgroundClick = "";
            OnBeforeBigImageClick = "";
            OnBigImageClick = "";
            OnBeforeImageClick = "";
            OnImageClick = "";
            OnZoomOut = "";
            OnZoomIn = "";
            OnBeforeZoomOut = "";
            OnBeforeZoomIn = "";
            Position = ImageZoomPositions.SCREEN_CENTER;
            NumberOfFrames = 15;
            ZoomTime = 200;
            BackgroundOpacity = 25;
            zIndex = 1000;
            Effect = ImageZoomEffects.Zooming;
            ShowLoading = true;
            Description = "";
            ThumbnailWidth = 100;
            ThumbnailHeight = 100;
            RelativeTop = 0;
            RelativeLeft = 0;
            
            // GetBuilder looks this collection up by the runtime type of InternalDataSource, so
            // List<string> is the one type registered for paging.
            AdapterCollection builders = new AdapterCollection();
            builders.Add(typeof (List<string>), new ListAdapterBuilder());
            Adapters = builders;

            _pageNum = new Label();          
        }

        /// <summary>
        /// Copies the control-wide appearance, animation, client-event, cache and mode settings onto
        /// one entry, so every entry in the gallery behaves alike. Callers set the image-specific
        /// values (URL, description, big image) after this call so those values win.
        /// </summary>
        private void SetImageZoomProperties(ImageZoomEntry zoom)
        {
            zoom.StyleFolder = StyleFolder;
            zoom.Effect = Effect;
            zoom.Position = Position;
            zoom.BackgroundOpacity = BackgroundOpacity;
            zoom.ShowLoading = ShowLoading;
            zoom.ZoomTime = ZoomTime;
            zoom.NumberOfFrames = NumberOfFrames;
            zoom.RelativeLeft = RelativeLeft;
            zoom.RelativeTop = RelativeTop;
            zoom.zIndex = zIndex;
            zoom.ThumnailHeight = ThumbnailHeight;
            zoom.Thumnailwidth = ThumbnailWidth;
            zoom.EnableDiskCaching = EnableCacheDirectory;
            zoom.MultiMode = MultiMode;
            zoom.OnBeforeZoomIn = OnBeforeZoomIn;
            zoom.OnBeforeZoomOut = OnBeforeZoomOut;
            zoom.OnZoomIn = OnZoomIn;
            zoom.OnZoomOut = OnZoomOut;
            zoom.OnImageClick = OnImageClick;
            zoom.OnBeforeImageClick = OnBeforeImageClick;
            zoom.OnBigImageClick = OnBigImageClick;
            zoom.OnBeforeBigImageClick = OnBeforeBigImageClick;
            zoom.OnBackgroundClick = OnBackgroundClick;
            zoom.OnBeforeBackgroundClick = OnBeforeBackgroundClick;
            zoom.OnCloseButtonClick = OnCloseButtonClick;
            zoom.OnBeforeCloseButtonClick = OnBeforeCloseButtonClick;
        }

        /// <summary>
        /// Gets the client id of the zoom entry at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetImageZoomEntryByIndex(int index)
        {
            // An index at or past the end returns null instead of throwing. The list is filled
            // only while the control tree is built, so before that every index gives null.
            if (index < _imageZoomEntry.Count) return _imageZoomEntry[index];
            else return null;
        }

        /// <summary>
        /// Gets the names of the image files in the ImageUrl directory
        /// </summary>
        /// <returns></returns>
        public List<string> GetFiles()
        {
            // Maps ImageUrl to a physical folder, so it needs a live HTTP context. A missing
            // folder yields an empty list. Only bare file names are returned; GetGalleryControl
            // later prefixes them with ImageUrl.
            List<String> result = new List<string>();
                string directory = this.Context.Server.MapPath(this.ImageUrl);
                if (Directory.Exists(directory))
                {
                    // Each pattern is searched separately, so the result is grouped by pattern
                    // order rather than sorted by name: with "a.png" and "b.jpg" the list is
                    // ["b.jpg", "a.png"].
                    foreach (string fe in "*.jpg;*.png;*.gif;*.tif;*.bmp;*tiff".Split(';'))
                    {
                        foreach (FileInfo fi in new DirectoryInfo(directory).GetFiles(fe))
                        {
                            result.Add(fi.Name);
                        }
                    }
                }

            return result;
        }

        /// <summary>
        /// Creates the child controls for the current mode
        /// </summary>
        protected override void CreateChildControls()
        {
            // With no image URL, no stream and no bound field there is nothing to show, so no
            // child controls are built and the control renders empty.
            if (string.IsNullOrEmpty(ImageUrl)
                && this.ImageStream == null
                && string.IsNullOrEmpty(DataUrlField)) return;

            // Clears earlier children so a rebuild after a property change or paging does not
            // duplicate the tree.
            this.Controls.Clear();

            // The hidden field "_izwmtxt" carries the watermark text to the client; it is added
            // before the gallery, so it is the first child.
            this.Controls.Add(new HiddenField { Value = WatermarkText, ID = "_izwmtxt" });

            // Items already exist, from a folder or from ViewState, so the tree is built now and
            // marked created, which stops Render from building it again.
            if (InternalDataSource.Count > 0)
            {
                CreateControlHierarchy(false);
                this.ChildControlsCreated = true;
             
            }
            else
            {
                // A data-bound gallery with no items yet: RequiresDataBinding makes the
                // DataBoundControl base call PerformDataBinding later, and that call builds the
                // tree.
                if (string.IsNullOrEmpty(ImageUrl)
                    && this.ImageStream == null
                    && !string.IsNullOrEmpty(DataUrlField))
                {
                    // we are databound control and are in multi mode
                    this.ChildControlsCreated = false;
                    this.RequiresDataBinding = true;
                }
                else
                {
                    // Single-image mode, or an ImageUrl or stream alongside a bound field; the
                    // single-entry branch of CreateControlHierarchy handles this.
                    CreateControlHierarchy(false);
                }
            }
        }

        /// <summary>
        /// Builds the decorative header as a holder div with left, middle and right child divs,
        /// each styled from IzCssSettings. It appends to the end of Controls, so calling it before
        /// the gallery is added puts it above the gallery.
        /// </summary>
        private void CreateHeaderRow()
        {
            HtmlGenericControl topMiddleControl;
            HtmlGenericControl topRightControl;
            using (HtmlGenericControl topControl = new HtmlGenericControl("div"))
            {
                topControl.Attributes.Add("class", IzCssSettings.CssGalleryTopHolder);

                using (HtmlGenericControl topLeftControl = new HtmlGenericControl("div"))
                {
                    topLeftControl.Attributes.Add("class", IzCssSettings.CssGalleryTopLeft);

                    topMiddleControl = new HtmlGenericControl("div");
                    topMiddleControl.Attributes.Add("class", IzCssSettings.CssGalleryTop);

                    topRightControl = new HtmlGenericControl("div");
                    topRightControl.Attributes.Add("class", IzCssSettings.CssGalleryTopRight);

                    topControl.Controls.Add(topLeftControl);
                }
                topControl.Controls.Add(topMiddleControl);
                topControl.Controls.Add(topRightControl);

                this.Controls.Add(topControl);
            }
        }

        /// <summary>
        /// Builds the footer in the same three-part shape; only the middle part gets content,
        /// namely the pager template through GetGalleryPagerControls.
        /// </summary>
        private void CreateFooter()
        {
            using (HtmlGenericControl bottomControl = new HtmlGenericControl("div"))
            {
                bottomControl.Attributes.Add("class", IzCssSettings.CssGalleryBottumHolder);

                HtmlGenericControl bottomLeftControl = new HtmlGenericControl("div");
                bottomLeftControl.Attributes.Add("class", IzCssSettings.CssGalleryBottumLeft);

                HtmlGenericControl bottomMiddleControl = new HtmlGenericControl("div");
                bottomMiddleControl.Attributes.Add("class", IzCssSettings.CssGalleryBottum);

                this.GetGalleryPagerControls(bottomMiddleControl);

                HtmlGenericControl bottomRightControl = new HtmlGenericControl("div");
                bottomRightControl.Attributes.Add("class", IzCssSettings.CssGalleryBottumRight);

                bottomControl.Controls.Add(bottomLeftControl);
                bottomControl.Controls.Add(bottomMiddleControl);
                bottomControl.Controls.Add(bottomRightControl);

                this.Controls.Add(bottomControl);
            }
        }

        /// <summary>
        /// Loads the current page through BindParent, then builds a ul with one li per image on
        /// that page and records each entry's client id. Entry IDs encode the page and the slot:
        /// page 2, slot 3 gives "ImageZoomEntry23", prefixed with ClientID and "_".
        /// </summary>
        private Control GetGalleryControl()
        {
            int x = 0;
            this.BindParent();

            string imagePath;
            List<string> datasource = _pagedDataSource;
            _imageZoomEntry.Clear();
          
            // Set the style and behavior of div container to view the image
            HtmlGenericControl div = new HtmlGenericControl("ul");
            div.Attributes.Add("class", IzCssSettings.CssImageZoomEntryRow);

            // The loop always runs PageSize times, but x advances only for real items. A short
            // last page with 3 items and PageSize 5 yields 3 li elements; the continue skips the
            // remaining slots.
            for (var j = 0; j < PageSize; j++)
            {
                HtmlGenericControl li = new HtmlGenericControl("li");
                if (x >= datasource.Count) continue;
                
                li.Attributes.Add("class", IzCssSettings.CssImageZoomEntryCell);
                // App-relative "~" entries are resolved and written back into the paged list, so
                // later reads of the slice see the resolved URL.
                if (datasource[x].StartsWith("~")) datasource[x] = this.ResolveUrl(datasource[x]);
                // In folder mode ImageUrl is non-empty and the name is joined to it: "/img" and
                // "a.jpg" give "/img/a.jpg". A data-bound value is used as it is.
                imagePath = ImageUrl != string.Empty
                                ? string.Format("{0}/{1}", ImageUrl, datasource[x])
                                : datasource[x];
                // Uses the bound description list when one was filled, at the item's place in the
                // whole list; otherwise every image gets the shared Description.
                string description = DataDescriptionList.Count > 0? DataDescriptionList[StartRow - 1 + x] : Description;
                ImageZoomEntry ZoomEntry = GetZoomEntry(string.Format("{0}ImageZoomEntry{1}{2}", this.ClientID + "_", CurrentPageIndex, j), imagePath, description);
                li.Controls.Add(ZoomEntry);
                // In callback mode each entry's startup script is collected into EntryScripts so
                // GetCallbackResult can return it in its own section.
                if (CallbackMode) { 
                    if(EntryScripts==null) EntryScripts= new StringBuilder();
                    EntryScripts.Append(ZoomEntry.StartupScript());
                }
                div.Controls.Add(li);

                // The entry's ID carries the ClientID prefix and is its client id as it is.
                _imageZoomEntry.Add(ZoomEntry.ClientID);
                x++;
            }
            return div;
        }

        /// <summary>
        /// Builds the control tree for the single image mode or the gallery mode
        /// </summary>
        private void CreateControlHierarchy(bool useDataSource)
        {
            // In multi mode, first instantiates the template and prepares the pagers, the size
            // selectors and a hidden helper div. Then, outside the designer, it adds either the
            // gallery (header, list, footer and hidden state inputs) or one single entry.
            if (MultiMode)
            {
                this.InstantiateTemplate();

                // Pagers are generated only when there are items and paging is on, because
                // GeneratePagers writes into panels that only InstantiateTemplate provides.
                if (InternalDataSource.Count > 0 && AllowPaging) GeneratePagers();
                if (AllowImageSizeSelection)
                {
                    this.GetImageSizeSelector();
                }
                else
                {
                    // With image-size selection off, the selector's parent container is hidden
                    // rather than removed, so the template's layout stays intact.
                    if (_imageSizeSelector != null)
                        _imageSizeSelector.Parent.Visible = false;
                    
                }
                if (AllowPageSizeSelection && AllowPaging)
                {
                    this.GetPageSizeSelector();
                }

                // Adds a hidden wrapper holding two empty divs with fixed ids; nothing in this
                // class fills them.
                HtmlGenericControl modalForWarping = new HtmlGenericControl("DIV");
                modalForWarping.InnerHtml = "<div id='oizbgnextPrev' class='oizZoomModeBg' style='display:none'></div>" +
                                            "<div id='izScriptis' style='display:none'></div>";
                HtmlGenericControl divControl = modalForWarping;
                divControl.Style.Add("display", "none");

                this.Controls.Add(divControl);

            }

            if (!this.DesignMode)
            {
                if (MultiMode)
                {
                    if (ShowHeader)
                    {
                        this.CreateHeaderRow();
                    }
                    // The fixed ID "_izGC" gives the gallery container a stable client id under
                    // this naming container.
                    HtmlGenericControl galleryControl = new HtmlGenericControl("div");
                        galleryControl.ID = "_izGC";
                    galleryControl.Attributes.Add("class", IzCssSettings.CssImageZoomEntryContainer);
                    galleryControl.Controls.Add(this.GetGalleryControl());

                    this.Controls.Add(galleryControl);

                    if (ShowFooter)
                    {
                        this.CreateFooter();
                    }

                    // These hidden inputs carry the current page, the thumbnail size as width "X"
                    // height (for example "100X100"), the page size and the page count. These are
                    // the same kinds of values RaiseCallbackEvent parses from its argument.
                    this.Controls.Add(new HtmlInputHidden() {Value = CurrentPageIndex.ToString(), ID = "_pgIndex"} );
                    this.Controls.Add(new HtmlInputHidden() {Value = ThumbnailWidth.ToString() + "X" + ThumbnailHeight.ToString(), ID = "_imgSz"} );
                    this.Controls.Add(new HtmlInputHidden() {Value = PageSize.ToString(), ID = "_pgSz"} );
                    this.Controls.Add(new HtmlInputHidden() {Value = TotalPagesToShow.ToString(), ID = "_totPg"} );
                }
                else
                {

                    // Single mode uses a one-item list with fixed class names and an entry whose
                    // ID is the ClientID followed by "_ImageZoom".
                    HtmlGenericControl div = new HtmlGenericControl("ul");
                    div.Attributes.Add("class", "ImageZoomEntryRow");

                    HtmlGenericControl li = new HtmlGenericControl("li");
                    li.Attributes.Add("class", "ImageZoomEntryCell");

                    using (ImageZoomEntry dzm = new ImageZoomEntry(this))
                    {
                        ImageZoomEntry ExtenderEntry;
                        ExtenderEntry = dzm;
                        dzm.ID = this.ClientID + "_ImageZoom";
                        SetImageZoomProperties(ExtenderEntry);
                        ExtenderEntry.Description = Description;
                        ExtenderEntry.AlternateText = "";

                        // With no BigImageUrl set, the enlarged view falls back to the thumbnail's
                        // own URL.
                        ExtenderEntry.BigImageUrl = !String.IsNullOrEmpty(BigImageUrl) ? BigImageUrl : ImageUrl;
                        ExtenderEntry.ImageUrl = this.ImageUrl;
                        ExtenderEntry.ImageStream = this.ImageStream;
                        li.Controls.Add(ExtenderEntry);
                        div.Controls.Add(li);
                        this._imageZoomEntry.Add(ExtenderEntry.ClientID);
                    }
                    this.Controls.Add(div);
                }

            }
        }

        /// <summary>
        /// Instantiates the template on demand, then wraps its container in a ul/li pair inside the
        /// given element, which is how the pager reaches the footer's middle div.
        /// </summary>
        private void GetGalleryPagerControls(System.Web.UI.Control element)
        {
            if (_container == null) this.InstantiateTemplate();
            
            HtmlGenericControl div = new HtmlGenericControl("ul");
            div.Attributes.Add("class", "ImageZoomPagerRow");
            HtmlGenericControl li = new HtmlGenericControl("li");
            li.Attributes.Add("class", "ImageZoomPagerCell");

            li.Controls.Add(_container);
            div.Controls.Add(li);
            element.Controls.Add(div);
        }

        /// <summary>
        /// Creates a zoom entry for a gallery image
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imgUrl"></param>
        /// <param name="description"></param>
        private ImageZoomEntry GetZoomEntry(string id, string imgUrl, string description)
        {
            // Applies the shared settings first and then the per-image values, so the image URL
            // and description override anything copied; the big image uses the same URL as the
            // thumbnail.
            using (ImageZoomEntry zoomEntry = new ImageZoomEntry(this))
            {
                ImageZoomEntry entry;
                entry = zoomEntry;
                zoomEntry.ID = id;
                SetImageZoomProperties(entry);
                zoomEntry.ImageUrl = imgUrl;
                zoomEntry.AlternateText = "";
                zoomEntry.Description = description;
                zoomEntry.BigImageUrl = imgUrl;
                return entry;
            }
        }

        /// <summary>
        /// Process the items found in the data source.
        /// </summary>
        /// <param name="retrievedData">A System.Data.IEnumerable that contains the
        /// items from the data source that will be displayed in the list control.</param>
        protected override void PerformDataBinding(System.Collections.IEnumerable retrievedData)
        {
            // Reads DataUrlField and DataDescriptionField from each item with
            // DataBinder.GetPropertyValue and skips items whose URL is blank. It stores both
            // lists, raises DataBinding and rebuilds the tree. A null retrievedData skips all of
            // this and leaves the earlier lists in place.
            base.PerformDataBinding(retrievedData);

            if (retrievedData != null)
            {
                List<string> dataSource = new List<string>();
                List<string> dataDescriptionSource = new List<string>();


                string source = string.Empty;
                string descSource = string.Empty;
                int itemEnumarator = 0;
                try
                {
                    foreach (var item in retrievedData)
                    {
                        itemEnumarator++;
                        // When DataUrlField is empty, source stays empty and every item is
                        // skipped, giving an empty data source.
                        if (DataUrlField.Length > 0) source = DataBinder.GetPropertyValue(item, DataUrlField, null);
                        if (DataDescriptionField.Length > 0) descSource = DataBinder.GetPropertyValue(item, DataDescriptionField, null);
                        // URL and description are appended together, so index i of the description
                        // list always belongs to index i of the URL list.
                        if (source.Trim() == string.Empty)
                        {
                            continue;
                        }
                        
                        dataSource.Add(source);
                        dataDescriptionSource.Add(descSource);
                       
                    }
                    InternalDataSource = dataSource;
                    DataDescriptionList = dataDescriptionSource;
                }
                catch (Exception exc)
                {
                    throw exc;
                }

                // DataBinding is raised after the new lists are stored, so BoundControl_DataBound,
                // when attached in OnInit, pages over the fresh data.
                this.OnDataBinding(EventArgs.Empty);

                // Clears the old tree so the rebuilt gallery replaces it rather than sitting next
                // to it.
                Controls.Clear();
                this.CreateControlHierarchy(true);
            }
            // ChildControlsCreated is set only when items exist; an empty result leaves it false,
            // and Render then builds the hierarchy itself.
            if (InternalDataSource.Count > 0)
            {
                this.ChildControlsCreated = true;
            }
        }

        /// <summary>
        /// Applies only to a paged gallery with a footer, and returns when the template supplied no
        /// buttons. First and Previous are hidden on page 1, and Next and Last are hidden on the
        /// last page. The buttons' images are reset and the page numbers are regenerated.
        /// </summary>
        private void ApplyDataSensitivityRules()
        {
            if (AllowPaging && ShowFooter && MultiMode)
            {
                if(FirstButton == null) return;
                FirstButton.Visible = IsPreviousVisible;
                PreviousButton.Visible = IsPreviousVisible;
                LastButton.Visible = IsNextVisible;
                NextButton.Visible = IsNextVisible;
                SetPagingImages();
                GeneratePagers();
                if (AllowPageSizeSelection)
                {
                    // Example with PageSize 10, CurrentPageIndex 2 and TotalPage 25: StartRow is
                    // 11 and the end is min(20, 25), giving " 11 to 20 of 25"; page 3 gives " 21
                    // to 25 of 25".
                    PageNumberLabel.Text =
                        string.Format(" {0} to {1} of {2}", StartRow, (StartRow + PageSize - 1) > TotalPage ? TotalPage : StartRow + PageSize - 1, TotalPage);
                }
                else
                {
                    // With page-size selection off, the selector's container is hidden and the
                    // page size moves into the label, for example "Images per page:10 - 11 to 20
                    // of 25".
                    if(_pageSizeSelector!=null)
                    _pageSizeSelector.Parent.Visible = false;
                    if (PageNumberLabel != null)
                        PageNumberLabel.Text =
                            string.Format("Images per page:{0} - {1} to {2} of {3}", PageSize, StartRow, (StartRow + PageSize - 1) > TotalPage ? TotalPage : StartRow + PageSize - 1, TotalPage);
                }
            }
        }

        private void GeneratePagers()
        {
            GeneratePagers(_pageNumPanel);
        }

        /// <summary>
        /// Page buttons are shown in blocks of NumberOfPagesShown. With 5 per block,
        /// CurrentPageIndex 7 and 8 pages: PagerSequence is ceil(7/5) = 2, start is 6, the block
        /// ends at 10, and the page count cuts it to buttons 6, 7 and 8.
        /// </summary>
        private void GeneratePagers(Control control)
        {
            // clear all pagin controls 
            control.Controls.Clear();
            // The data panel is cleared and the shared label re-added on every call, so repeated
            // calls never stack labels.
            _pageDataPanel.Controls.Clear();
            _pageDataPanel.Controls.Add(PageNumberLabel);
            

            // Clearing happens before this check, so when there is exactly one page any old
            // buttons are removed and none are created.
            if (!ShowPager)
                return;
            // generate pager
            int start = ((PagerSequence - 1)*NumberOfPagesShown) + 1;
            for (int i = start; i <= NumberOfPagersToGenerate && !(i > TotalPagesToShow); i++)
            {
                HtmlGenericControl _listItem = new HtmlGenericControl("div");
                // The current page's button gets class "ob_IZPBS" and all others get "ob_IZPBN".
                if (i != CurrentPageIndex)
                    _listItem.Attributes.Add("class", "ob_IZPBN");
                else
                    _listItem.Attributes.Add("class", "ob_IZPBS");
                LinkButton _lbtn = new LinkButton();
                _lbtn.Text = i.ToString();
                // The button's ID is its page number; Pager_Click parses it back with int.Parse.
                _lbtn.ID = i.ToString();

                _listItem.Controls.Add(_lbtn);
                control.Controls.Add(_listItem);

                // In callback mode the link calls the client object's page method. A startup
                // script also defines a function variable named "iz" plus the button's ClientID
                // that issues the callback, with IZOnPaged handling the result and CallbackError
                // handling failures. The registration key includes only the page number.
                if (CallbackMode)
                {
                    StringBuilder sw = new StringBuilder();
                    sw.Append("var iz" + _lbtn.ClientID);
                    string callBackString = this.Page.ClientScript.GetCallbackEventReference(this, "arg",
                                                                                 this.ClientID + ".IZOnPaged",
                                                                                 "context", "CallbackError", true);
                    _lbtn.OnClientClick = string.Format("{0}.page(" + i.ToString() + ");return false;", this.ClientID);
                    sw.Append(" = function(arg,context){ " + callBackString + "};");
                    
                    Page.ClientScript.RegisterStartupScript(typeof(ImageZoom), "_izP" + i.ToString(), sw.ToString(), true);

                }
                else
                {
                    // In postback mode the server handler is attached each time the buttons are
                    // generated, so the buttons must be regenerated in the request that handles
                    // the click for Pager_Click to run.
                    _lbtn.Click += Pager_Click;
                }
            }
        }

        /// <summary>
        /// Empties the four navigation buttons first. With a StyleFolder set they stay empty,
        /// leaving their look to that folder's CSS; otherwise each button gets an embedded resource
        /// image.
        /// </summary>
        private void SetPagingImages()
        {
            NextButton.Controls.Clear();
            LastButton.Controls.Clear();
            FirstButton.Controls.Clear();
            PreviousButton.Controls.Clear();
            if (StyleFolder != string.Empty) return;
            HtmlImage next = new HtmlImage
                                 {
                                     Border = 0,
                                     Src =
                                         Page.ClientScript.GetWebResourceUrl(typeof (ImageZoom),
                                                                             "DrameTec.ImageZoom.Resources.style.next.png")
                                 };
            HtmlImage last = new HtmlImage
                                 {
                                     Border = 0,
                                     Src =
                                         Page.ClientScript.GetWebResourceUrl(typeof (ImageZoom),
                                                                             "DrameTec.ImageZoom.Resources.style.last.png")
                                 };
            HtmlImage prev = new HtmlImage
                                 {
                                     Border = 0,
                                     Src =
                                         Page.ClientScript.GetWebResourceUrl(typeof (ImageZoom),
                                                                             "DrameTec.ImageZoom.Resources.style.prev.png")
                                 };
            HtmlImage first = new HtmlImage
                                  {
                                      Border = 0,
                                      Src =
                                          Page.ClientScript.GetWebResourceUrl(typeof (ImageZoom),
                                                                              "DrameTec.ImageZoom.Resources.style.first.png")
                                  };
            NextButton.Controls.Add(next);
            LastButton.Controls.Add(last);
            FirstButton.Controls.Add(first);
            PreviousButton.Controls.Add(prev);
        }

        /// <summary>
        /// Rebuilds the page-size list from PageSizeOptions, inserts the current PageSize before
        /// the first larger option (or last, when none is larger) when it is missing, writes the
        /// merged list back to PageSizeOptions and selects the current size. Example: "5,10,15,20"
        /// with PageSize 12 becomes "5,10,12,15,20", with PageSize 25 "5,10,15,20,25". Every
        /// option must parse as an integer.
        /// </summary>
        private void GetPageSizeSelector()
        {
            PageSizeSelector.Items.Clear();
            string[] _pgSizes = PageSizeOptions.Split(',');
            string _linearSizes = "," + PageSizeOptions + ",";
            bool _contained = true;
            int Val = PageSize;
            // Wrapping the list in commas makes the search match whole entries: in ",5,10," the
            // value 1 does not match, while 10 matches ",10,".
            if (_linearSizes.IndexOf("," + Val + ",") == -1)
            {
                _contained = false;
            }
            _linearSizes = "";
            foreach (string Size in _pgSizes)
            {
                if ((!_contained) && ((Convert.ToInt32(Size) > Val)))
                {
                    ListItem i = new ListItem();
                    i.Value = Val.ToString();
                    i.Text = Val.ToString();
                    _linearSizes += Val + ",";
                    _contained = true;
                    PageSizeSelector.Items.Add(i);
                }
                ListItem Item = new ListItem();
                Item.Value = Size;
                Item.Text = Size;
                _linearSizes += Size + ",";
                PageSizeSelector.Items.Add(Item);
            }
            if (!_contained)
            {
                PageSizeSelector.Items.Add(Val.ToString());
                _linearSizes += Val + ",";
            }
            // Storing the merged list keeps the inserted size in later rebuilds, since
            // PageSizeOptions is saved in ViewState.
            PageSizeOptions = _linearSizes.TrimEnd(',');
            PageSizeSelector.SelectedValue = Val.ToString();
        }

        /// <summary>
        /// Rebuilds the thumbnail-size list from ImageSizeOptions, whose entries have the form
        /// width "X" height, and selects the current size. The current size is built as a string,
        /// for example "100X100", and compared against the options the same comma-wrapped way as
        /// page sizes.
        /// </summary>
        private void GetImageSizeSelector()
        {
            ImageSizeSelector.Items.Clear();
            string[] _imgSizes = ImageSizeOptions.Split(',');
            string _linearSizes = "," + ImageSizeOptions + ",";
            bool _contained = true;
            string Val = ThumbnailWidth.ToString() + "X" + ThumbnailHeight.ToString();
            if (_linearSizes.IndexOf("," + Val + ",") == -1)
            {
                _contained = false;
            }
            _linearSizes = "";
            foreach (string Size in _imgSizes)
            {
                ListItem Item = new ListItem();
                // When the current size is missing, it is added at the front of the list and of the
                // stored option string: "120X90" with the defaults gives
                // "120X90,50X50,100X100,150X150,200X200".
                if (!_contained)
                {
                    ImageSizeSelector.Items.Add(Val);
                    _linearSizes += Val + ",";
                    _contained = true;
                }
                _linearSizes += Size + ",";
                Item.Value = Size;
                Item.Text = Size;
                ImageSizeSelector.Items.Add(Item);
            }
            ImageSizeOptions = _linearSizes.TrimEnd(',');
            ImageSizeSelector.SelectedValue = Val.ToString();
        }


        #region Event Raisers

        /// <summary>
        /// This overload always passes this control as the sender and null event arguments; the
        /// static overloads call the delegate only when a handler is attached.
        /// </summary>
        private void RaiseEvent(EventHandler e, object sender)
        {
            RaiseEvent(e, this, null);
        }

        private static void RaiseEvent(EventHandler e, object sender, PageChangedEventArgs args)
        {
            if (e != null)
            {
                e(sender,args);
            }
        }

        private static void RaiseEvent(PageDelegate e, object sender, PageChangedEventArgs args)
        {
            if (e != null)
            {
                e(sender, args);
            }
        }


        #endregion

        /// <summary>
        /// Makes sure a builder exists, then asks its adapter for the page slice with StartRow and
        /// PageSize times CurrentPageIndex: page 3 with size 10 passes (21, 30).
        /// </summary>
        private void BindParent()
        {
            if (_builder == null)
            {
                this.GetBuilder();
            }
            if (_builder != null)
                _pagedDataSource = _builder.Adapter.GetPagedData(StartRow, PageSize * CurrentPageIndex) as List<string>;
        }


        /// <summary>
        /// Picks the builder registered for the runtime type of InternalDataSource and points it at
        /// that list, so later paging reads the current items.
        /// </summary>
        private void GetBuilder()
        {
            var ctx = InternalDataSource;

            _builder = Adapters[ctx.GetType()];
                _builder.Source = this.InternalDataSource;
        }


        /// <summary>
        /// Becomes true once a builder exists; Update is a no-op before that.
        /// </summary>
        private bool HasParentControlCalledDataBinding
        {
            get
            {
                return _builder != null;
            }
        }

        /// <summary>
        /// Attached in OnInit only when items exist at that point. It replaces the builder with a
        /// fresh ListAdapterBuilder over the current items, updates button visibility, reloads the
        /// page slice and raises DataUpdate.
        /// </summary>
        private void BoundControl_DataBound(object sender, EventArgs e)
        {
        
            _builder = new ListAdapterBuilder { Source = this.InternalDataSource };
            this.ApplyDataSensitivityRules();
            BindParent();
            this.RaiseEvent(this.DataUpdate, this);
        }

        /// <summary>
        /// Does nothing outside multi mode. Each call creates a new container from Layout and then
        /// finds the parts by ID: the selectors as the control's ID plus "_ImageSizeSelector" or
        /// "_PageSizeSelector", and the paging parts as "pageCBCP", "PageData", "First",
        /// "Previous", "Next", "Last" and "Pager".
        /// </summary>
        private void InstantiateTemplate()
        {
            if (!MultiMode) return;
            _container = new LayoutContainer();

            Layout.InstantiateIn(_container);
            _imageSizeSelector = (OboutDropDownList) _container.FindControl(string.Format("{0}_ImageSizeSelector", ID));
            _pageSizeSelector = (OboutDropDownList) _container.FindControl(string.Format("{0}_PageSizeSelector", ID));
            
            if(SizeSelectorStyle!=string.Empty){
                if (_pageSizeSelector != null) _pageSizeSelector.FolderStyle = SizeSelectorStyle;
                if (_imageSizeSelector != null) _imageSizeSelector.FolderStyle = SizeSelectorStyle;
            }

            // Without paging, only the selectors are located, and the pager fields keep their
            // earlier values.
            if (!AllowPaging) return;

            PagerContainer = (Panel)_container.FindControl("pageCBCP");

            _pageDataPanel = (Panel) _container.FindControl("PageData");

            _first = (LinkButton) _container.FindControl("First");
            _previous = (LinkButton) _container.FindControl("Previous");
            _next = (LinkButton) _container.FindControl("Next");
            _last = (LinkButton) _container.FindControl("Last");
            
            _pageNumPanel = (Panel) _container.FindControl("Pager");

            // In postback mode the four navigation buttons get server click handlers, so with
            // AllowPaging on a custom template must contain them. The selectors get change
            // handlers only when their selection is allowed and they exist.
            if (!this.CallbackMode)
            {
                _first.Click += First_Click;
                _last.Click += Last_Click;
                _next.Click += Next_Click;
                _previous.Click += Previous_Click;

               if (AllowPageSizeSelection && _pageSizeSelector != null) _pageSizeSelector.SelectedIndexChanged += this.PageSizeSelectorSelectedIndexChanged;
               if (AllowImageSizeSelection && _imageSizeSelector!= null) _imageSizeSelector.SelectedIndexChanged += this.ImageSizeSelectorSelectedIndexChanged;

            }
            else
            {
                // In callback mode a function variable named ClientID plus "_izOnNPPage" is
                // registered to issue the callback. The navigation links call FirstPage, LastPage,
                // NextPage and PrevPage on the client object named after ClientID, which
                // RegisterCallbackScript creates.
                StringBuilder sw = new StringBuilder();
                sw.Append("var ").Append(this.ClientID).Append("_izOnNPPage");
                string callBackString = this.Page.ClientScript.GetCallbackEventReference(this, "arg",
                                                                                         this.ClientID + ".IZOnPaged",
                                                                                         "context", "CallbackError",
                                                                                         true);
                sw.Append(" = function(arg,context){ " + callBackString + "};");
                this.Page.ClientScript.RegisterStartupScript(typeof (ImageZoom), this.ClientID + ".izOnNPPage",
                                                             sw.ToString(), true);

                // Assign click for first, previous, next, last  and reference it over in the startup script
                _first.OnClientClick = string.Format("{0}.FirstPage();return false;", this.ClientID);
                _last.OnClientClick = string.Format("{0}.LastPage();return false;", this.ClientID);
                _next.OnClientClick = string.Format("{0}.NextPage();return false;", this.ClientID);
                _previous.OnClientClick = string.Format("{0}.PrevPage();return false;", this.ClientID);

                // Client-only selection: AutoPostBack is turned off, and the change handler passes
                // the chosen option's text to the client object's onPSC, or onImgSC for image
                // sizes.
                if (AllowPageSizeSelection && _pageSizeSelector != null)
                {
                    var evnt = new StringBuilder();
                    evnt.Append("function(s,e){").Append(this.ClientID).Append(".onPSC(s.options[e].text)}");
                    
                    _pageSizeSelector.ClientSideEvents.OnSelectedIndexChanged = string.Format(
                         "{0}.pageSizeChanged={1}", this.ClientID, evnt.ToString()

                    );
                    _pageSizeSelector.AutoPostBack = false;
                }
                if (AllowImageSizeSelection && _imageSizeSelector != null)
                { 
                    var evnt = new StringBuilder();
                    evnt.Append("function(s,e){").Append(this.ClientID).Append(".onImgSC(s.options[e].text)}");
                    _imageSizeSelector.AutoPostBack = false;
                    _imageSizeSelector.ClientSideEvents.OnSelectedIndexChanged = string.Format("{0}.imageSizeChanged={1}", this.ClientID, evnt.ToString()
                    );
                }
            }
        }

        #region Page and page size selection

        /// <summary>
        /// Causes the data to be rebound
        /// </summary>
        public void Update()
        {
            // Reloads the page slice, rebuilds the children and raises DataUpdate, but only once a
            // builder exists. The paging and size handlers change their state first and then call
            // this method.
            if (!this.HasParentControlCalledDataBinding) return;
            this.BindParent();
            this.CreateChildControls();
            this.RaiseEvent(this.DataUpdate, this);
        }

        /// <summary>
        /// The selected value has the form width "X" height with an uppercase X: "150X150" sets
        /// both sizes to 150 before the rebuild.
        /// </summary>
        void ImageSizeSelectorSelectedIndexChanged(object sender, EventArgs e)
        {
            string Selected = ((OboutDropDownList)sender).SelectedValue;
            string[] values = Selected.Split(Convert.ToChar("X"));
            this.ThumbnailWidth = Convert.ToInt32(values[0]);
            this.ThumbnailHeight = Convert.ToInt32(values[1]);
            this.Update();
        }
        /// <summary>
        /// Handles the sender.SelectedIndexChanged event of the page size drop down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PageSizeSelectorSelectedIndexChanged(object sender, EventArgs e)
        {
            // The page index goes back to 1 before the new size applies, so StartRow is at least 1
            // and never points past the data.
            this.CurrentPageIndex = 1;
            PageSize = Convert.ToInt32(((OboutDropDownList)sender).SelectedValue);
            this.Update();
        }

        /// <summary>
        /// Causes images to be rebound in the anchored ImageZoom control
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">An EventArgs instance containing the event data</param>
        private void Pager_Click(object sender, EventArgs e)
        {
            // Reads the page number from the button ID set in GeneratePagers. PageChanged is
            // raised before Update, so handlers run before the gallery is rebuilt.
            var btn = (LinkButton) sender;
            this.CurrentPageIndex = int.Parse(btn.ID);
            RaiseEvent(PageChanged, this, new PageChangedEventArgs(this.CurrentPageIndex, PagedEventInvoker.Pager));
            Update();
        }

        /// <summary>
        /// Causes images to be rebound in the anchored ImageZoom control
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">An EventArgs instance containing the event data</param>
        private void Next_Click(object sender, EventArgs e)
        {
            // Moves forward only while below the page count. PageChanged fires even when the index
            // did not change.
            if (CurrentPageIndex < this.TotalPagesToShow) CurrentPageIndex += 1;
            RaiseEvent(this.PageChanged, this, new PageChangedEventArgs(this.CurrentPageIndex, PagedEventInvoker.Next));
            this.Update();
        }

        /// <summary>
        /// Causes images to be rebound in the anchored ImageZoom control
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">An EventArgs instance containing the event data</param>
        private void Previous_Click(object sender, EventArgs e)
        {
            // Stays at page 1 rather than going below it; PageChanged is still raised.
            if (CurrentPageIndex > 1) CurrentPageIndex -= 1;
            RaiseEvent(this.PageChanged, this, new PageChangedEventArgs(this.CurrentPageIndex, PagedEventInvoker.Previous));

            Update();
        }

        /// <summary>
        /// Causes images to be rebound in the anchored ImageZoom control
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">An EventArgs instance containing the event data</param>
        private void First_Click(object sender, EventArgs e)
        {
            CurrentPageIndex = 1;
            RaiseEvent(this.PageChanged, this, new PageChangedEventArgs(CurrentPageIndex, PagedEventInvoker.First));
            Update();
        }

        /// <summary>
        /// Causes images to be rebound in the anchored ImageZoom control
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">An EventArgs instance containing the event data</param>
        private void Last_Click(object sender, EventArgs e)
        {
            // Jumps to the page count: 25 items with PageSize 10 gives page 3.
            this.CurrentPageIndex = TotalPagesToShow;
            RaiseEvent(this.PageChanged, this, new PageChangedEventArgs(this.CurrentPageIndex, PagedEventInvoker.Last));
            this.Update();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Copies a DataView into a DataSet, deflates its XML and stores it as Base64: in ViewState
        /// under "DataSource" for postbacks, or in the _viewState field in callback mode. Input
        /// that is not a DataView yields an empty table.
        /// </summary>
        private void SerializeDataSource(System.Collections.IEnumerable enumerableDataSource)
        {
            DataView dv = enumerableDataSource as DataView;
            DataSet ds = ConvertDataViewToDataSet(dv);
            byte[] bytDs = CompressDataSet(ds);
            if (bytDs != null)
            {
                if (!CallbackMode)
                {
                    this.ViewState["DataSource"] = Convert.ToBase64String(bytDs);
                }
                else
                {
                    string serializedDsToString = Convert.ToBase64String(bytDs);
                    _viewState = serializedDsToString;
                }
            }
        }

        /// <summary>
        /// Reverses SerializeDataSource. Outside callback mode it reads ViewState["DataSource"], so
        /// a snapshot must have been stored. In callback mode it reads the field only during a
        /// callback. An empty string returns an empty DataView.
        /// </summary>
        private System.Collections.IEnumerable DeserializeDataSource()
        {
            DataView enumerableDataSource = new DataView();
            string serializedDsToString = "";
            if (!CallbackMode)
            {
                object viewState = this.ViewState["DataSource"];
                serializedDsToString = viewState.ToString();
            }
            else
            {
                if (IsCallback)
                {
                    if (_viewState != null)
                    {
                        serializedDsToString = _viewState;
                    }
                }
            }
            if (serializedDsToString != string.Empty)
            {
                byte[] bytDs = Convert.FromBase64String(serializedDsToString);
                DataSet ds = DecompressDataSet(bytDs);
                enumerableDataSource = ds.Tables[0].DefaultView;
            }
            return enumerableDataSource;
        }

        /// <summary>
        /// Writes the DataSet as XML including its schema, so DecompressDataSet can restore column
        /// types with ReadSchema, then deflates the bytes. A null DataSet returns null, and the
        /// caller then stores nothing.
        /// </summary>
        private static byte[] CompressDataSet(DataSet ds)
        {
            byte[] result = null;
            if (ds != null)
            {
                ds.RemotingFormat = SerializationFormat.Binary;

                var memStream = new MemoryStream();

                ds.WriteXml(memStream, XmlWriteMode.WriteSchema);

                byte[] memData = memStream.ToArray();

                var memDs = new MemoryStream();
                var stream = new DeflateStream(memDs, CompressionMode.Compress);
                stream.Write(memData, 0, memData.Length);
                stream.Flush();
                // Closing the deflate stream before ToArray writes its final block.
                // MemoryStream.ToArray still works after the stream is closed.
                stream.Close();
                result = memDs.ToArray();
                stream.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Inflates the bytes fully into memory, then reads them back with ReadSchema so the tables
        /// and columns are recreated from the embedded schema.
        /// </summary>
        private DataSet DecompressDataSet(byte[] bytDs)
        {
            DataSet result = new DataSet();
            var memDs = new MemoryStream(bytDs);
            memDs.Seek(0, SeekOrigin.Begin);
            using (var stream = new DeflateStream(memDs, CompressionMode.Decompress, true))
            {
                byte[] memDecompressedData = this.ReadFullStream(stream);
                stream.Flush();
                stream.Close();

                var memUncompressedDs = new MemoryStream(memDecompressedData);
                memUncompressedDs.Seek(0, SeekOrigin.Begin);

                result.RemotingFormat = SerializationFormat.Binary;
                result.ReadXml(memUncompressedDs, XmlReadMode.ReadSchema);
            }
            return result;
        }

        /// <summary>
        /// Reads in 4096-byte chunks until Read returns zero. This works for streams of unknown
        /// length such as DeflateStream, whose Length cannot be queried.
        /// </summary>
        private byte[] ReadFullStream(Stream stream)
        {
            var buffer = new byte[0x1000];
            using (var ms = new MemoryStream())
            {
                while (true)
                {
                    int count = 0;
                    count = stream.Read(buffer, 0, buffer.Length);

                    if (count <= 0)
                    {
                        return ms.ToArray();
                    }
                    ms.Write(buffer, 0, count);
                }
            }
        }

        /// <summary>
        /// Clone copies the schema without rows, and ImportRow then copies only the rows the view
        /// exposes, in the view's order. A null view or a view with no table gives a DataSet with
        /// one empty table, so Tables[0] always exists.
        /// </summary>
        private DataSet ConvertDataViewToDataSet(DataView dv)
        {
            DataSet ds = new DataSet();
            if (dv != null && dv.Table != null)
            {
                DataTable tbl = dv.Table.Clone();
                foreach (DataRowView drv in dv)
                {
                    tbl.ImportRow(drv.Row);
                }
                ds.Tables.Add(tbl);
            }
            else
            {
                ds.Tables.Add(new DataTable());
            }
            return ds;
        }

        #endregion


        #region "Callback"
        /// <summary>
        /// Walks up the page's base types comparing each full type name with a fixed name. To step
        /// up, it reads the current type's BaseType.
        /// </summary>
        private bool CheckAjaxPageInheritance()
        {
            Type baseType = this.Page.GetType().BaseType;
            do
            {
                if (baseType.ToString() == "DrameTec.alriLia")
                {
                    return true;
                }
                try
                {
                    baseType = baseType.BaseType;
                }
                catch (Exception)
                {
                    return false;

                }
            } while (baseType != null);
            return false;
        }

        /// <summary>
        /// Builds the client script that lists the entry ids, for example "var
        /// IZ1_ImageZoomEntries=['IZ1_a','IZ1_b'];". With no entries the array is empty.
        /// </summary>
        string RegisterScript()
        {
            string c = "";

            foreach (string entry in _imageZoomEntry.ToArray())
            {
                c += string.Format("'{0}',", entry);
            }
            c = c.TrimEnd(Convert.ToChar(","));
            string script = "";

            script = "[{objects}];";
            StringBuilder builder = new StringBuilder();
            string n = this.ClientID + "_ImageZoomEntries";
            
            // GridPageIndex is static and so shared by every instance. When it equals "1", code is
            // prepended that calls destruct on any existing array object before it is replaced.
            if (GridPageIndex == "1")
                builder.Append(" if(typeof(" + n + ")!='undefined'){if(typeof(" + n + ".destruct)=='function'){" + n + ".destruct();}}");
            string s = script.Replace("{objects}", c);
            builder.Append("var " + n + "=").Append(s);
            return builder.ToString();
        }
        /// <summary>
        /// Register a client scrips and instantiate oboutiz instance
        /// </summary>
        /// <returns>A string that contains a client script</returns>
        string RegisterCallbackScript()
        {
            // Creates the client object named after ClientID, for example "var IZ1 = new
            // IzCallBack('IZ1')". The pager links in callback mode call methods on this object.
            StringBuilder builder = new StringBuilder();
            builder.Append("var ").Append(this.ClientID).Append(" = new IzCallBack('").Append(this.ClientID).Append("')");

            return builder.ToString();
        }

        //Register grid css
        string RegisterCss()
        {
            // Takes the style name from the last path segment of StyleFolder: "/styles/grand"
            // gives "grand", CssClass "grand_oizg" and the link "/styles/grand/grand.css". Without
            // a StyleFolder it uses "simple" and the embedded stylesheet. Because it sets
            // CssClass, each call also changes the outer element's class.
            string[] location = null;
            string css;
            if (StyleFolder != string.Empty)
            {
                location = StyleFolder.Split('/');
                _style = location[location.Length - 1];
            }
            else
            {
                _style = "simple";
            }
            CssClass = _style + "_oizg";

            css = "";
            if (StyleFolder == string.Empty)
            {
                css =
                    string.Format(
                        "<link href=\"{0}\" rel=\"stylesheet\" type=\"text/css\" />",
                        Page.ClientScript.GetWebResourceUrl(GetType(),
                                                            "DrameTec.ImageZoom.Resources.style.simple.min.css").Replace(
                                                                ".css", ""));
            }
            else
            {
                css = string.Format("<link href=\"{0}.css\" rel=\"stylesheet\" type=\"text/css\" />",
                                    (StyleFolder + "/" + _style));
            }
            return css;
        }

        //Register grid script
        string RegisterScriptLib()
        {
            // Produces a script tag that writes the library script into the page only if the
            // global flag _libImageZoom is undefined, then sets the flag so later copies skip it.
            string scriptTemplate =
                    "<script type='text/javascript'>if(typeof _libImageZoom=='undefined'){document.write(unescape(\"%3Cscript type='text/javascript' src='{src}'%3E %3C/script%3E\"));_libImageZoom=1;}</script>";


            string scriptSrc =
                Page.ClientScript.GetWebResourceUrl(GetType(), "DrameTec.ImageZoom.Resources.javascript.imagezoom.min.js");

            return scriptTemplate.Replace("{src}", scriptSrc);
        }

        /// <summary>
        /// Renders the gallery and the pager for a callback
        /// </summary>
        /// <returns>The rendered parts separated by "||"</returns>
        public string GetCallbackResult()
        {
            // Runs after RaiseCallbackEvent has updated the state. It renders the page slice and
            // the pager panel and joins them with "||" into ClientID, gallery HTML, pager HTML,
            // entry scripts, the entry-array script, page index and page count, for example
            // "IZ1||<ul…>||<div…>||…||3||8". It relies on EntryScripts being set and on
            // PagerContainer being present in the template.
            ApplyDataSensitivityRules();
            StringBuilder galleryHtml = new StringBuilder();
            StringWriter galleryWriter = new StringWriter(galleryHtml);
            HtmlTextWriter galleryHtmlWriter = new HtmlTextWriter(galleryWriter);
            GetGalleryControl().RenderControl(galleryHtmlWriter);

            StringBuilder pagerHtml = new StringBuilder();
            StringWriter pagerWriter = new StringWriter(pagerHtml);
            HtmlTextWriter pagerHtmlWriter = new HtmlTextWriter(pagerWriter);
            PagerContainer.RenderControl(pagerHtmlWriter);

            return string.Concat(new object[]
                                     {
                                         this.ClientID, "||", galleryHtml.ToString(), "||", pagerHtml.ToString(), "||",
                                         EntryScripts.ToString(), "||", RegisterScript(), "||", CurrentPageIndex, "||",
                                         TotalPagesToShow.ToString()
                                     });
        }

        /// <summary>
        /// Handles the paging and sizing commands sent by the client
        /// </summary>
        /// <param name="eventArgument">The command followed by its comma separated values</param>
        public void RaiseCallbackEvent(string eventArgument)
        {
            // The argument is split on commas, with a command name first. IsCallback is set so
            // the entries register no start-up scripts of their own, and EntryScripts is reset so
            // the result holds only this request's scripts. An unknown command changes nothing else.
            string[] args = eventArgument.Split(",".ToCharArray());
            IsCallback = true;
            EntryScripts = new StringBuilder();
            string[] size;

            // Format "page,index,WxH,pageSize", for example "page,4,100X100,10", which goes to
            // page 4 with 100 by 100 thumbnails and 10 per page.
            if (args[0] == "page")
            {
                CurrentPageIndex = int.Parse(args[1]);
                RaiseEvent(PageChanged, this, new PageChangedEventArgs(CurrentPageIndex, PagedEventInvoker.Pager));
                size = args[2].Split(Convert.ToChar("X"));
                ThumbnailWidth = Convert.ToInt32(size[0]);
                ThumbnailHeight = Convert.ToInt32(size[1]);
                PageSize = int.Parse(args[3]);
                Update();
            }
            // Format "NextPage,current,WxH,pageSize", read in the same order as PrevPage; the index
            // stops at the page count for that page size, so "NextPage,2,100X100,10" goes to page 3.
            if (args[0] == "NextPage")
            {
                CurrentPageIndex = int.Parse(args[1]);
                PageSize = int.Parse(args[3]);
                if (CurrentPageIndex < TotalPagesToShow) CurrentPageIndex += 1;
                RaiseEvent(PageChanged, this, new PageChangedEventArgs(CurrentPageIndex, PagedEventInvoker.Next));
                size = args[2].Split(Convert.ToChar("X"));
                ThumbnailWidth = Convert.ToInt32(size[0]);
                ThumbnailHeight = Convert.ToInt32(size[1]);
                Update();
            }
            // Format "LastPage,WxH,pageSize,lastPage"; the page index is taken directly from the
            // fourth value.
            if (args[0] == "LastPage")
            {
                CurrentPageIndex = int.Parse(args[3]);
                RaiseEvent(PageChanged, this, new PageChangedEventArgs(CurrentPageIndex, PagedEventInvoker.Last));
                size = args[1].Split(Convert.ToChar("X"));
                ThumbnailWidth = Convert.ToInt32(size[0]);
                ThumbnailHeight = Convert.ToInt32(size[1]);
                PageSize = int.Parse(args[2]);
                Update();
            }
            // Format "FirstPage,WxH,pageSize"; the page always becomes 1.
            if (args[0] == "FirstPage")
            {
                CurrentPageIndex = 1;
                RaiseEvent(PageChanged, this, new PageChangedEventArgs(CurrentPageIndex, PagedEventInvoker.First));
                size = args[1].Split(Convert.ToChar("X"));
                ThumbnailWidth = Convert.ToInt32(size[0]);
                ThumbnailHeight = Convert.ToInt32(size[1]);
                PageSize = int.Parse(args[2]);
                Update();
            }
            // Format "PrevPage,current,WxH,n", read in the same order as NextPage; the index stops
            // at 1.
            if (args[0] == "PrevPage")
            {
                CurrentPageIndex = int.Parse(args[1]);
                if (CurrentPageIndex > 1) CurrentPageIndex -= 1;
                RaiseEvent(PageChanged, this, new PageChangedEventArgs(CurrentPageIndex, PagedEventInvoker.Previous));
                size = args[2].Split(Convert.ToChar("X"));
                ThumbnailWidth = Convert.ToInt32(size[0]);
                ThumbnailHeight = Convert.ToInt32(size[1]);
                PageSize = int.Parse(args[3]);
                Update();
            }
            // Format "PageSize,size,WxH"; the page resets to 1, as in the postback handler.
            if (args[0] == "PageSize")
            {
                CurrentPageIndex = 1;
                size = args[2].Split(Convert.ToChar("X"));
                ThumbnailWidth = Convert.ToInt32(size[0]);
                ThumbnailHeight = Convert.ToInt32(size[1]);
                PageSize = int.Parse(args[1]);
                Update();
            }
            // Format "ImageSize,WxH,pageSize"; the current page is kept.
            if (args[0] == "ImageSize")
            {
                size = args[1].Split(Convert.ToChar("X"));
                ThumbnailWidth = Convert.ToInt32(size[0]);
                ThumbnailHeight = Convert.ToInt32(size[1]);
                PageSize = int.Parse(args[2]);
                Update();
            }
        }
        #endregion

        #region Control Life Cycle

        protected override object SaveViewState()
        {
            return base.SaveViewState();
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
        }

        protected override object SaveControlState()
        {
            return base.SaveControlState();
        }

        protected override void LoadControlState(object savedState)
        {
            base.LoadControlState(savedState);
        }

        protected override void OnInit(EventArgs e)
        {
            // Adds one literal to the page head holding the stylesheet link and the library
            // script, under ID "izScript", so several controls on a page add it only once. This
            // needs a server-side head, because it uses Page.Header. The callback script goes in
            // a literal of its own, "izCbScript", added by the first control in callback mode.
            HtmlHead header = this.Page.Header;
            if (header.FindControl("izScript") == null)
            {
                Literal scriptLiteral = new Literal();
                scriptLiteral.ID = "izScript";
                scriptLiteral.Text = string.Format("{0}<script src=\"{1}\" type=\"text/javascript\" ></script>",
                                                   RegisterCss(),
                                                   Page.ClientScript.GetWebResourceUrl(typeof (ImageZoom),
                                                                                       "DrameTec.ImageZoom.Resources.javascript.imagezoom.min.js"));
                header.Controls.Add(scriptLiteral);
            }
            if (CallbackMode && header.FindControl("izCbScript") == null)
                header.Controls.Add(new Literal { ID = "izCbScript", Text = string.Format("<script src=\"{0}\" type=\"text/javascript\" ></script>",
                                                        Page.ClientScript.GetWebResourceUrl(typeof (ImageZoom),
                                                                                            "DrameTec.ImageZoom.Resources.javascript.IzCallBack.min.js")) });
            _izScriptManager = new ScriptManagerHelper(this);
            // Registers for control state. It also hooks BoundControl_DataBound when items already
            // exist at this point, so a later DataBind pages over them.
            this.Page.RegisterRequiresControlState(this);
            if (InternalDataSource.Count > 0)
            {
                this.DataBinding += BoundControl_DataBound;
            }
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Builds the tree if nothing built it yet. Unless the control sits inside a grid with
            // callback, it registers the entry-array script and, in callback mode, the client
            // object, or writes the array script inline when the page derives from the type found
            // by CheckAjaxPageInheritance. Then it registers the CSS, updates the pager state and
            // renders.
            bool insideGridWithCallback = false;
            if (ScriptManagerHelper.IsInsideGridWithCallback(this))
            {
                insideGridWithCallback = true;
            }
            if (!this.ChildControlsCreated)
            {
                CreateControlHierarchy(false);
            }
            new ScriptManagerHelper(this);
            if (insideGridWithCallback)
            {
                using (HtmlGenericControl scriptHolder = new HtmlGenericControl("div"))
                {
                    scriptHolder.Attributes.Add("class", "ob_iCallbackScript");
                    scriptHolder.Attributes.Add("style", "display:none");
                    scriptHolder.InnerHtml = RegisterScript();
                    scriptHolder.RenderControl(writer);
                }
            }
            else
            {
                if (!CheckAjaxPageInheritance())
                {
                    _izScriptManager.RegisterStartupScript("ob_iz_" + this.UniqueID, RegisterScript(), true);
                    if (CallbackMode)
                        _izScriptManager.RegisterStartupScript("ob_iz_cb" + this.UniqueID, RegisterCallbackScript(), true);
                }
                else
                {
                    writer.Write("<script type=\"text/javascript\">" + RegisterScript() + "</script>");
                }
            }
            // The CSS link is registered under a key that includes ClientID, so each control
            // instance registers it once.
            _izScriptManager.RegisterStartupScript("oboutIZCss_" + this.ClientID, RegisterCss(), false);
            ApplyDataSensitivityRules();
            base.Render(writer);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Writes the Style collection as a style attribute before the base class adds its own
            // attributes to the outer div.
            writer.AddAttribute(HtmlTextWriterAttribute.Style, this.Style.ToString());
            base.AddAttributesToRender(writer);
        }

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            base.RenderBeginTag(writer);
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            base.RenderEndTag(writer);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Gets or sets style folder
        /// </summary>
        [Description("Gets or sets style folder")]
        [Bindable(true)]
        [Category("Appearance")]
        [Editor("System.Web.UI.Design.UrlEditor", typeof (System.Drawing.Design.UITypeEditor))]
        public string StyleFolder
        {
            // Returns an empty string when unset; RegisterCss and SetPagingImages treat that as
            // "use the embedded style".
            get
            {
                object _sfolder = ViewState["_StyleFolder"];
                if (_sfolder != null)
                {
                    return (string) ViewState["_StyleFolder"];
                }
                return "";
            }
            set
            {
                // Stored trimmed, and a leading "~" is resolved to an application URL before it
                // goes into ViewState.
                string _svalue = (value != string.Empty) ? value.Trim() : string.Empty;
                if (_svalue.IndexOf("~") == 0)
                {
                    _svalue = ResolveUrl(_svalue);
                }
                ViewState["_StyleFolder"] = _svalue;
            }
        }
        /// <summary>
        /// Gets or sets style folder for pagesize and image size selectors
        /// </summary>
        [Description("Gets or sets style folder for pagesize and image size selectors")]
        [Bindable(true)]
        [Category("Appearance")]
        [Editor("System.Web.UI.Design.UrlEditor", typeof (System.Drawing.Design.UITypeEditor))]
        public string SizeSelectorStyle
        {
            // Applied to both selectors as their FolderStyle only when non-empty, in
            // InstantiateTemplate.
            get
            {
                object _sfolder = ViewState["_dropStyleFolder"];
                return _sfolder != null ? (string) ViewState["_dropStyleFolder"] : string.Empty;
            }
            set { ViewState["_dropStyleFolder"] = value; }
        }

        #region General Behavior

        internal DisplayStyle
            DisplayStyle
        {
            get { return DisplayStyle.ListView; }
            set { ViewState["__displayStyle"] = value; }
        }

        /// <summary>
        /// Get or Sets the ImageUrl.
        /// 
        /// if this becomes a directory, all images inside this directory, will get displayed 
        /// </summary>
        [Description("Get or Sets the ImageUrl.")]
        [Bindable(true)]
        [Editor("System.Web.UI.Design.UrlEditor", typeof (System.Drawing.Design.UITypeEditor))]
        [Category("Appearance")]
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                #region Check if directory or Image

                string _csource = value.Trim();
                if (_csource.StartsWith("http://"))
                {
                    IsPathAbsolute = true;
                    _imageUrl = _csource;
                }
                else
                {
                    if (_csource.IndexOf("~") == 0)
                    {
                        _csource = ResolveUrl(_csource);
                    }
                    _imageUrl = _csource;
                    // Any exception while mapping or reading the path surfaces as a general
                    // Exception with the message "Incorrect path in ImageUrl".
                    if (!DesignMode) {
                        try
                        {
                            var directoryInfo = new FileInfo(Context.Server.MapPath(_csource));
                            if ((directoryInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory) //multimode
                            {
                                MultiMode = true;
                            } else {
                                MultiMode = false;
                            }
                        }catch(Exception)
                        {
                            throw new Exception("Incorrect path in ImageUrl");
                        }

                    }
                }
                #endregion
                // Resetting ChildControlsCreated makes the next pass rebuild the tree with the new
                // source.
                ChildControlsCreated = false;
            }
        }

        internal bool IsPathAbsolute { get; set; }

        /// <summary>
        /// whether image stream has been assigned?
        /// </summary>
        internal bool IsImageStream { get; set; }

        /// <summary>
        /// Gets or sets the big image url in single mode
        /// </summary>
        [Description("Gets or sets the big image url in single mode")]
        [Bindable(true)]
        [Category("Appearance")]
        [Editor("System.Web.UI.Design.UrlEditor", typeof (System.Drawing.Design.UITypeEditor))]
        public string BigImageUrl
        {
            get { return _bigImageUrl; }
            set
            {
                string _bvalue;

                _bvalue = value;
                // A leading "~" is resolved; the value is used only in single mode, where it
                // replaces the thumbnail URL as the enlarged image.
                if (_bvalue.IndexOf("~") == 0)
                {
                    _bvalue = ResolveUrl(_bvalue);
                }
                _bigImageUrl = _bvalue;
                ChildControlsCreated = false;
            }
        }

        /// <summary>
        /// It is either an image binary or an image instance
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        [Description("Image in bynary format")]
        internal object ImageStream
        {
            get
            {
                return _imageStream;
            }
            set
            {
                // A non-null stream lets CreateChildControls build the single entry even when
                // ImageUrl is empty.
                _imageStream = value;
                if (this._imageStream != null) this.IsImageStream = false;
                ChildControlsCreated = false;
            }
        }

        [DefaultValue(100)]
        [Description("Thumbnail height")]
        [Bindable(true)]
        [Category("Appearance")]
        public int ThumbnailHeight
        {
            get { return (ViewState["Thumbnailwidth"] != null) ? Convert.ToInt32(ViewState["ThumbnailHeight"]) : 100; }
            set { ViewState["ThumbnailHeight"] = value; }
        }

        [DefaultValue(100)]
        [Description("Thumbnail width")]
        [Bindable(true)]
        [Category("Appearance")]
        public int ThumbnailWidth
        {
            // Kept in ViewState so the size picked in the selector or sent in a callback survives
            // later requests; 100 when unset.
            get { return (ViewState["Thumbnailwidth"] != null) ? Convert.ToInt32(ViewState["Thumbnailwidth"]) : 100; }
            set { ViewState["Thumbnailwidth"] = value; }
        }

        /// <summary>
        /// BigImageSize
        /// </summary>
        [DefaultValue(BigImageSize.Default)]
        [Description("Sets BigImage size options")]
        [Category("Appearance")]
        public BigImageSize BigImageSize { get; set; }


        [Bindable(true)]
        [DefaultValue(400)]
        [Description("BigImage height")]
        [Category("Appearance")]
        public int BigImageHeight
        {
            // BigImageHeight and BigImageWidth default to 400 when nothing was stored.
            get { return (ViewState["BigImageHeight"] != null) ? Convert.ToInt32(ViewState["BigImageHeight"]) : 400; }
            set { ViewState["BigImageHeight"] = value; }
        }

        [Category("Appearance")]
        [DefaultValue(400)]
        [Description("BigImage width")]
        [Bindable(true)]
        public int BigImageWidth
        {
            get { return (ViewState["BigImageWidth"] != null) ? Convert.ToInt32(ViewState["BigImageWidth"]) : 400; }
            set { ViewState["BigImageWidth"] = value; }
        }

        /// <summary>
        /// >> Image Description
        /// </summary>
        [Description(" Gets or sets image description which will be shown in zooming panel")]
        [Category("Appearance")]
        [Bindable(true)]
        public string Description { get; set; }


        #endregion

        #region Appearance
        /// <summary>
        /// >> Loading Message
        /// </summary>
        [Description("Enables/disables the displaying of the loading message.")]
        [DefaultValue(true)]
        [Category("Settings")]
        [Bindable(true)]
        public bool ShowLoading { get; set; }

        /// <summary>
        /// >> Z-Index
        /// </summary>
        [Bindable(true)]
        [Description("Sets the z-index css property for the Big Image.")]
        [DefaultValue("1000")]
        [Category("Settings")]
        public int zIndex { get; set; }

        /// <summary>
        /// >> Zoom Effect
        /// </summary>
        [Description(" Gets or sets the zoomin effect.")]
        [Category("Settings")]
        [DefaultValue(ImageZoomEffects.Zooming)]
        [Bindable(true)]
        public ImageZoomEffects Effect { get; set; }

        /// <summary>
        /// Define the way by which big images is getting displayed.
        /// </summary>
        [Bindable(true)]
        [Description("Describe the way by which image is served.")]
        [DefaultValue(RenderingModes.Default)]
        [Category("Settings")]
        public RenderingModes RenderingMode { get; set; }

        /// <summary>
        /// httphandler page name, used to server image
        /// </summary>
        [Category("Settings")]
        [DefaultValue("ImageZoomHandler.ashx")]
        [Description("Name of ImageHandler if using custom HttpHandler.")]
        [Bindable(true)]
        public string HttpHandlerName
        {
            get
            {
                // Resolved relative to this control on every read, with "ImageZoomHandler.ashx" as
                // the default name.
                object oName = ViewState["_HttpHandlerName"];
                return oName != null ? ResolveUrl((string)oName) : ResolveUrl("ImageZoomHandler.ashx");
            }
            set { ViewState["_HttpHandlerName"] = value; }
        }

        internal bool ShowWaterMark { get; set; }

        [Category("Appearance")]
        [DefaultValue("")]
        [Bindable(true)]
        [Description("Watermark text shown on big image")]
        public string WatermarkText
        {
            get
            {
                var txtObj = ViewState["_WaterMarkText"];
                return txtObj != null ? txtObj.ToString() : "";
            }
            // ShowWaterMark is only ever set to true here; assigning an empty value later leaves
            // it as it was.
            set
            {
                if(!string.IsNullOrEmpty(value))
                {
                    this.ShowWaterMark = true;
                }
                ViewState["_WaterMarkText"] = value;
            }
        }

        #endregion
        #region Transition and View
        /// <summary>
        /// >> Background Opacity
        /// </summary>
        [Description(" Gets or sets opacity of background")]
        [DefaultValue("25")]
        [Bindable(true)]
        [Category("Appearance")]
        public int BackgroundOpacity { get; set; }

        /// <summary>
        /// >> Zoom Time
        /// </summary>
        [DefaultValue("200")]
        [Bindable(true)]
        [Category("Settings")]
        [Description(" Gets or sets zooming time")]
        public int ZoomTime { get; set; }


        /// <summary>
        /// >> No Of Frames
        /// </summary>
        [Bindable(true)]
        [Category("Settings")]
        [Description(" Gets or sets number of frame render")]
        [DefaultValue("15")]
        public int NumberOfFrames { get; set; }

        /// <summary>
        /// >> Image Zoom position
        /// Determines position of zoom image. There are three options:
        /// ABSOLUTE - position of top-left corner of zoom image is absolute and can be set independently from the
        ///            position of thumbnail image;
        /// SCREEN_CENTER - zoom image is always located in the center of the screen;
        /// RELATIVE - position of image zoom is dependent of the position of thumbnail image: top-left corner of zoom image is located
        ///            by using two additional properties: RelativeTop and RelativeLeft.
        /// </summary>
        [Category("Layout")]
        [Description(" Gets or sets position of zoom image.")]
        [DefaultValue(ImageZoomPositions.SCREEN_CENTER)]
        [Bindable(true)]
        public ImageZoomPositions Position { get; set; }

        /// <summary>
        /// >> Image Placement Left
        /// </summary>
        [Description("Sets position of zoom image ralative to small one when Position property is set to \"RELATIVE\" ")]
        [Category("Layout")]
        [DefaultValue(0)]
        [Bindable(true)]
        public int RelativeLeft { get; set; }


        /// <summary>
        /// >> Image Placement Top
        /// </summary>
        [Category("Layout")]
        [DefaultValue(0)]
        [Bindable(true)]
        [Description("Sets position of zoom image ralative to small one when Position property is set to \"RELATIVE\" ")]
        public int RelativeTop { get; set; }

        #endregion

        #region Gallery Display Behavior

        /// <summary>
        /// Property used for showing/hiding the footer of the ImageGallery.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(true)]
        [Description("Property used for showing/hiding the footer of the ImageGallery.")]
        [Category("Layout")]
        public bool ShowFooter
        {
            // ShowFooter is true unless explicitly set to false; ShowHeader below follows the same
            // rule.
            get
            {
                object obj = ViewState["_ShowFooter"];
                return (obj == null || (bool) obj);
            }
            set { ViewState["_ShowFooter"] = value; }
        }

        [DefaultValue(true)]
        [Description("Property used for showing/hiding the footer of the ImageGallery.")]
        [Bindable(true)]
        [Category("Layout")]
        public bool ShowHeader
        {
            get
            {
                object obj = ViewState["_ShowHeader"];
                return (obj == null || (bool) obj);
            }
            set { ViewState["_ShowHeader"] = value; }
        }
        #endregion

        #region Client Side Events
        /// <summary>
        /// >> OnBeforeZoomIn
        /// A javascript function that will be executed before the OnZoomIn javascript function
        /// </summary>
        [Category("Client-Side Events")]
        [Description("Client-side function which is executed before the ZoomIn start")]
        [Bindable(true)]
        public string OnBeforeZoomIn { get; set; }

        /// <summary>
        /// >> OnBeforeZoomOut
        /// A javascript function that will be executed before the OnZoomOut javascript function
        /// </summary>
        [Description("Client-side function which is executed before ZoomOut start.")]
        [Bindable(true)]
        [Category("Client-Side Events")]
        public string OnBeforeZoomOut { get; set; }

        /// <summary>
        /// >> OnZoomIn
        /// A javascript function that will be executed when big image is opened.
        /// </summary>
        [Category("Client-Side Events")]
        [Description("Client-side function which is executed when big image is opened.")]
        [Bindable(true)]
        public string OnZoomIn { get; set; }

        /// <summary>
        /// >> OnZoomOut
        /// A javascript function that will be executed when big image is closed.
        /// </summary>
        [Description("Client-side function which is executed when big image is closed.")]
        [Bindable(true)]
        [Category("Client-Side Events")]
        public string OnZoomOut { get; set; }

        /// <summary>
        /// >> OnImageClick
        /// A javascript function that will be executed when clicked on small image.
        /// </summary>
        [Description("Client-side function which is executed when clicked on small image.")]
        [Category("Client-Side Events")]
        [Bindable(true)]
        public string OnImageClick { get; set; }

        /// <summary>
        /// >> OnBeforeImageClick
        /// A javascript function that will be executed before clicked on small image.
        /// </summary>
        [Bindable(true)]
        [Category("Client-Side Events")]
        [Description("Client-side function which is executed before clicked on small image.")]
        public string OnBeforeImageClick { get; set; }

        /// <summary>
        /// >> OnBigImageClick
        /// A javascript function that will be executed when clicked on big image.
        /// </summary>
        [Description("Client-side function which is executed when clicked on big image.")]
        [Bindable(true)]
        [Category("Client-Side Events")]
        public string OnBigImageClick { get; set; }

        /// <summary>
        /// >> OnBeforeBigImageClick
        /// A javascript function that will be executed before big image is clicked.
        /// </summary>
        [Description("Client-side function which is executed before big image clicked.")]
        [Bindable(true)]
        [Category("Client-Side Events")]
        public string OnBeforeBigImageClick { get; set; }

        /// <summary>
        /// >> OnBackgroundClick
        /// A javascript function that will be executed when clicked on background.
        /// </summary>
        [Description("Client-side function which is executed when clicked on background.")]
        [Category("Client-Side Events")]
        [Bindable(true)]
        public string OnBackgroundClick { get; set; }

        /// <summary>
        /// >> OnBeforeBackgroundClick
        /// A javascript function that will be executed before click on bacground is processed.
        /// </summary>
        [Description("Client-side function which is executed before click on background processed.")]
        [Bindable(true)]
        [Category("Client-Side Events")]
        public string OnBeforeBackgroundClick { get; set; }

        /// <summary>
        /// >> OnCloseButtonClick
        /// A javascript function that will be executed when clicked on close button.
        /// </summary>
        [Description("Client-side function which is executed when clicked on close button.")]
        [Category("Client-Side Events")]
        [Bindable(true)]
        public string OnCloseButtonClick { get; set; }

        /// <summary>
        /// >> OnBeforeCloseButtonClick
        /// A javascript function that will be executed before click on close button is executed.
        /// </summary>
        [Category("Client-Side Events")]
        [Bindable(true)]
        [Description("Client-side function which is executed before click on close button executed.")]
        public string OnBeforeCloseButtonClick { get; set; }

        /// <summary>
        /// Number of columns per page, used for table-view (MultiMode)
        /// </summary>
        [Description("Number of columns per page in table layout.")]
        [Bindable(true)]
        [DefaultValue(4)]
        [Category("Layout")]
        private int Columns
        {
            // When unset and paging is off, the value is derived from the item count and Rows (4
            // when PageRows is unset), rounding up. For example, 10 items with 4 rows gives 10/4 =
            // 2, plus 1 for the remainder, so 3 columns. An empty source gives 0, which is
            // returned as 1.
            get
            {
                object objCol = this.ViewState["PageColumns"];
                if (objCol == null && !this.AllowPaging)
                {
                    objCol = ((this.InternalDataSource.Count > 0) ?
                        (((this.InternalDataSource.Count / ((this.ViewState["PageRows"] == null) ? 4 : Rows)) == 0)
                        ? 1 : (this.InternalDataSource.Count / ((this.ViewState["PageRows"] == null) ? 4 : Rows)) + (((this.InternalDataSource.Count % ((this.ViewState["PageRows"] == null) ? 4 : Rows)) > 0) ? 1 : 0)) : 0);
                }
                if (objCol != null)
                    objCol = (int)objCol == 0 ? 1 : objCol;
                return (objCol == null) ? 4 : (int)objCol;
            }
            set
            {
                this.ViewState["PageColumns"] = value;
            }
        }

        /// <summary>
        /// Number of rows per page, used for table-view (MultiMode)
        /// </summary>
        [DefaultValue(4)]
        [Description("Number of rows per page in table layout.")]
        [Category("Layout")]
        [Bindable(true)]
        private int Rows
        {
            // Mirrors Columns: 10 items over 4 columns gives 3 rows. Unlike Columns, the derived
            // value is written to ViewState, so later reads take the stored value.
            get
            {
                object objRow = this.ViewState["PageRows"];
                if (objRow == null && !this.AllowPaging)
                {
                    objRow = ((this.InternalDataSource.Count > 0) ?
                       (((this.InternalDataSource.Count / ((this.ViewState["PageColumns"] == null) ? 4 : Columns)) == 0)
                       ? 1 : (this.InternalDataSource.Count / ((this.ViewState["PageColumns"] == null) ? 4 : Columns)) + (((this.InternalDataSource.Count % ((this.ViewState["PageColumns"] == null) ? 4 : Columns)) > 0) ? 1 : 0)) : 0);
                    this.ViewState["PageRows"] = (int)objRow;
                }
                if (objRow != null)
                    objRow = (int)objRow == 0 ? 1 : objRow;
                return (objRow == null) ? 4 : (int)objRow;
            }
            set
            {
                this.ViewState["PageRows"] = value;
            }
        }

        /// <summary>
        /// The getter reloads from ViewState only while the backing list is empty; the setter
        /// writes both the backing list and ViewState, so a new assignment is seen on the next
        /// read.
        /// </summary>
        private List<string> InternalDataSource
        {
            get
            {
                if (ViewState["_dataSource"] != null && _dataSource.Count == 0)
                {
                    _dataSource = ViewState["_dataSource"] as List<string>;
                }
                return _dataSource;
            }
            set { _dataSource = value; ViewState["_dataSource"] = value; }
        }

        [Browsable(false)]
        public override object DataSource
        {
            get { return base.DataSource; }
            set { base.DataSource = value; }
        }

        /// <summary>
        /// >> MultiMode
        /// Specifies whether the Image Zoom operates as an image gallery or not. 
        /// </summary>
        [Description("Specifies if the IZ is in multimode or in single mode")]
        [DefaultValue(false)]
        internal bool MultiMode
        {
            // Taken from ViewState once set. Otherwise multi mode means no ImageUrl and a
            // DataUrlField, which is the data-bound gallery case.
            get
            {
                if (ViewState["_MultiMode"] == null)
                {
                    _multiMode =
                        (ImageUrl == string.Empty) &&
                        !string.IsNullOrEmpty(DataUrlField);


                }
                else
                {
                    object mm = ViewState["_MultiMode"];
                    _multiMode = (bool) mm;
                }
                return _multiMode;
            }
            set 
            { 
                // With a folder URL set, the setter also loads the folder's file names as the data
                // source.
                ViewState["_MultiMode"] = value;
                if (_imageUrl != string.Empty) { 
                    InternalDataSource = this.GetFiles();
                }
            }
        }

        [Description("Enables/disables the callback mode")]
        [Category("Settings")]
        [Bindable(true)]
        [DefaultValue(false)]
        public bool CallbackMode
        {
            get
            {
                // CallbackMode is false unless set; it decides whether the pager, selectors and
                // serializer use client callbacks or postbacks.
                object c = ViewState["CallbackMode"];
                return c != null && (bool) c;
            }
            set { ViewState["CallbackMode"] = value; }
        }

        /// <summary>
        /// EntryScripts is null until RaiseCallbackEvent or a callback-mode gallery build creates
        /// it.
        /// </summary>
        internal StringBuilder EntryScripts { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool IsCallback { get; set; }

        [Bindable(true)]
        [Category("Data")]
        [Description("Image url field in datasource")]
        public string DataUrlField { get; set; }

        [Category("Data")]
        [Description("Image description field in datasource.")]
        [Bindable(true)]
        public string DataDescriptionField { get; set; }

        [Description("Image category field in datasource.")]
        [Bindable(true)]
        [Category("Data")]
        public string DataCategoryField { get; set; }

        /// <summary>
        /// Parallel to InternalDataSource, filled by PerformDataBinding with one description per
        /// kept URL.
        /// </summary>
        private List<string> DataDescriptionList { get; set; }

        [Category("Settings")]
        [Description("Show/Hide the Image Size selection drop-down")]
        [DefaultValue(true)]
        public bool AllowImageSizeSelection
        {
            // Kept in a field rather than ViewState, so the value must be set on every request,
            // for example from markup; AllowPageSizeSelection works the same way.
            get { return this._isImageSizeSelectorVisible; }
            set { this._isImageSizeSelectorVisible = value; }
        }

        [Bindable(true)]
        [Category("Settings")]
        [DefaultValue("50X50,100X100,150X150,200X200")]
        [Description("The options for the ImageSize drop-down list.")]
        public string ImageSizeOptions
        {
            get
            {
                object objSize = this.ViewState["ImageSizeOptions"];
                // Comma-separated sizes of the form width "X" height with an uppercase X;
                // GetImageSizeSelector may rewrite the stored string.
                return objSize == null ? "50X50,100X100,150X150,200X200" : objSize.ToString();
            }
            set { ViewState["ImageSizeOptions"] = value; }
        }

        #endregion

        #region Paging Behaviour

        /// <summary>
        /// Show/Hide the buttons for changing the page and/or showing information about the page number and overall count of records. 
        /// </summary>
        [Bindable(true)]
        [Description("Show/Hide the buttons for changing the page.")]
        [Category("Paging")]
        [DefaultValue(true)]
        public bool AllowPaging
        {
            get
            {
                // Defaults to on in multi mode and off in single mode until a value is stored.
                if (ViewState["_EnablePaging"] == null)
                {
                    _allowPaging = MultiMode ? true : false;
                }
                else
                {
                    object p = ViewState["_EnablePaging"];
                    _allowPaging = (bool) p;
                }
                return _allowPaging;
            }
            set { ViewState["_EnablePaging"] = value; }
        }

        [Bindable(true)]
        [DefaultValue("5,10,15,20,30,40,50")]
        [Description("The options for the PageSize drop-down list.")]
        [Category("Paging")]
        public string PageSizeOptions
        {
            get
            {
                object objSize = this.ViewState["PageSizeOptions"];
                // Comma-separated integers; GetPageSizeSelector may write back a list that
                // includes the current page size.
                return objSize == null ? "5,10,15,20,30,40,50" : objSize.ToString();
            }
            set { ViewState["PageSizeOptions"] = value; }
        }

        /// <summary>
        /// >> CurrentPageIndex
        /// Sets the page index on load for ImageZoom, only in conjuction with AllowPaging = true
        /// </summary>
        [Category("Paging")]
        [DefaultValue(1)]
        [Bindable(true)]
        [Description("The one starting index of page that is displayed in the ImageZoom.")]
        public int CurrentPageIndex
        {
            get
            {
                // One-based and 1 when unset. The setter does not clamp it; the Next and Previous
                // paths clamp before storing.
                int CurrentPage = 1;
                object c = ViewState["CurrentPage"];
                if (c != null) CurrentPage = Convert.ToInt32(c);
                return CurrentPage;
            }
            set
            {
                ViewState["CurrentPage"] = value;
            }
        }

        [Category("Paging")]
        [DefaultValue(5)]
        [Description("Sets the number of pages displayed in the footer.")]
        public int NumberOfPagesShown
        {
            // Width of the numeric pager block; it is not stored in ViewState, so the
            // constructor's 5 applies unless set again.
            set
            {
                _results = value;
            }
            get
            {
                return _results;
            }
        }

        /// <summary>
        /// Number of records shown per page.
        /// </summary>
        [Bindable(true)]
        [Category("Paging")]
        [DefaultValue(5)]
        [Description("The number of images to be displayed on a page.")]
        public int PageSize
        {
            get
            {
                // Defaults to 5 and writes itself back into ViewState on every read, so the value
                // is saved even if never set.
                int PageSize = 5;
                object c = ViewState["__pageSize"];
                if (c != null) PageSize = int.Parse(c.ToString());
                if (this.DisplayStyle == DisplayStyle.ListView)
                {
                }
                else if (this.DisplayStyle == DisplayStyle.TableView)
                {
                    int total = Rows * Columns;
                    if (PageSize > total)
                    {
                        int rows = PageSize / Columns;
                        if ((PageSize % Columns) > 0) rows++;
                        Rows = rows;
                    }
                }
                ViewState["__pageSize"] = PageSize;
                return PageSize;
            }
            set
            {
                ViewState["__pageSize"] = value;
            }
        }

        /// <summary>
        /// Useful when wanting to build image zoom with custom layout
        /// </summary>
        [DefaultValue(true)]
        [Description("Show/Hide the Page Size selection drop-down.")]
        [Bindable(true)]
        [Category("Paging")]
        public bool AllowPageSizeSelection
        {
            get { return this._isPageSizeSelectorVisible; }
            set { this._isPageSizeSelectorVisible = value; }
        }

        #region Declaraive Templates

        [TemplateContainer(typeof (LayoutContainer))]
        private ITemplate Layout
        {
            // Without a user template, each read returns a new DefaultPagerLayout.
            get { return _layout ?? new DefaultPagerLayout(this); }
            set { _layout = value; }
        }

        /// <summary>
        /// The "pageCBCP" panel from the template, rendered alone in GetCallbackResult as the pager
        /// part of the response.
        /// </summary>
        private Control PagerContainer { get; set; }

        private AdapterCollection Adapters { get; set; }

        /// <summary>
        /// Gets the total page count based on the type of data the control is bound to
        /// </summary>
        private int TotalPage
        {
            get
            {
                // Builds the adapter lazily and returns its TotalCount. The label uses it as the
                // last row number, and TotalPagesToShow divides it by PageSize.
                if (_builder == null) this.GetBuilder();
                return _builder.Adapter.TotalCount;
            }
        }

        /// <summary>
        /// Gets the number of pages to show in the pager
        /// </summary>
        internal int TotalPagesToShow
        {
            get
            {
                // Rounds up: 25 over a page size of 10 gives 3, and 0 items gives 0. PageSize must
                // be positive, because converting the resulting infinity or NaN to int throws.
                return Convert.ToInt32(Math.Ceiling((TotalPage/(double) PageSize)));
            }
        }

        #endregion


        #endregion
        #region Private Interface

        private int StartRow
        {
            // One-based number of the first item on the page: page 3 with size 10 gives 21.
            get { return (this.PageSize*(CurrentPageIndex - 1)) + 1; }
        }

        #region Designed for Numeric Pagination

        /// <summary>
        /// The Starting page sequence number within the sequences of pages total.
        /// </summary>
        private int PagerSequence
        {
            // The block of page buttons that holds the current page: page 7 with 5 per block gives
            // block 2.
            get { return Convert.ToInt32(Math.Ceiling((CurrentPageIndex/(double) NumberOfPagesShown))); }
        }

        private int NumberOfPagersToGenerate
        {
            // Last page number of the current block: block 2 of 5 gives 10; GeneratePagers stops
            // there or at the page count.
            get { return (this.PagerSequence*this.NumberOfPagesShown); }
        }

        /// <summary>
        /// Returns whether pages are sufficient to show the pager;
        /// </summary>
        private bool ShowPager
        {
            // False only for exactly one page. With zero pages it is true, but the loop in
            // GeneratePagers creates no buttons.
            get { return (TotalPagesToShow != 1); }
        }

        private bool IsPreviousVisible
        {
            get { return (CurrentPageIndex != 1); }
        }

        private bool IsNextVisible
        {
            get { return (CurrentPageIndex != this.TotalPagesToShow); }
        }

        #endregion

        #endregion

        #region Caching


        [DefaultValue(false)]
        [Description("Enable/disable disk caching.")]
        [Category("Settings")]
        public bool EnableCacheDirectory
        {
            get
            {
                object b = this.ViewState["cachDir"];
                if (b != null) return Convert.ToBoolean(b);
                return false;
            }
            set
            {
                this.ViewState["cachDir"] = value;
            }
        }

        [Description("Sets a particular folder to save cached images.")]
        [DefaultValue("Image containing folder")]
        [Category("Settings")]
        public string CacheDirectory
        {
            get
            {
                // Empty when unset; this class only stores the value.
                object o = this.ViewState["cachDirName"];
                return o != null ? o.ToString() : string.Empty;
            }
            set
            {
                this.ViewState["cachDirName"] = value;
                
            }
        }
        #endregion

        #region Add Function
        /// <summary>
        /// Static, so one value is shared by every instance; RegisterScript emits the destruct code
        /// only while it equals "1".
        /// </summary>
        internal static string GridPageIndex = "0";
        #endregion

        #region IPostBackDataHandler Members

        /// <summary>
        /// LoadPostData is called after a Postback. This can be either a PartialCallback or the form
        /// </summary>
        /// <param name="postDataKey">Not used</param>
        /// <param name="postCollection">A NameValueCollection with the posted data</param>
        /// <returns>false</returns>
        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            // Always returns false, so the framework never calls RaisePostDataChangedEvent for
            // this control.
            return false;
        }
        /// <summary>
        /// RaisePostDataChangedEvent is called after loading all postback data from LoadPostData
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }
        #endregion

        #endregion

        #region Paging Events
        /// <summary>
        /// Occurs when the current page changes
        /// </summary>
        public event PageDelegate PageChanged;

      
        /// <summary>
        /// Raised by Update and BoundControl_DataBound after the page slice has been reloaded.
        /// </summary>
        public event EventHandler DataUpdate;

        #endregion

        #region INoneditableControl properties

        /// <summary>
        /// These overrides only pass through to the base class; Browsable(false) hides them from
        /// the property grid.
        /// </summary>
        [Browsable(false)]
        public override bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        [Browsable(false)]
        public override bool EnableTheming
        {
            get { return base.EnableTheming; }
            set { base.EnableTheming = value; }
        }

        [Browsable(false)]
        public override bool EnableViewState
        {
            get { return base.EnableViewState; }
            set { base.EnableViewState = value; }
        }

        [Browsable(false)]
        public override string SkinID
        {
            get { return base.SkinID; }
            set { base.SkinID = value; }
        }

        [Browsable(false)]
        public override string ToolTip
        {
            get { return base.ToolTip; }
            set { base.ToolTip = value; }
        }

        [Browsable(false)]
        public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        protected override HtmlTextWriterTag
            TagKey
        {
            // The outer element is a div, so the style attribute from AddAttributesToRender and
            // the CssClass from RegisterCss land on it.
            get { return HtmlTextWriterTag.Div; }
        }

        #endregion

    }
}
