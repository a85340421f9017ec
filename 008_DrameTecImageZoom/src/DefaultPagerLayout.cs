/*
 * Builds the footer of an ImageZoom gallery as an ITemplate. The constructor reads the ImageZoom
 * flags for image size selection, paging and page size selection, and creates only the controls
 * those flags ask for. InstantiateIn later assembles them into a single container panel inside the
 * target control. It checks the same flags again, so they must have the values they had at
 * construction, because controls for a flag that was false then were never created.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obout;
using Obout.Interface;

namespace DrameTec.ImageZoom
{
    public class DefaultPagerLayout : ITemplate
    {
        /// <summary>
        /// The gallery whose settings decide which controls are built and assembled.
        /// </summary>
        internal ImageZoom ImageZoom;
        private readonly Panel _imageSizeSelectorPanel; 
        private readonly Label _imageSizeSelectorLabel;
        private readonly OboutDropDownList _imageSizeSelector;
        private readonly Panel _pageSizeSelectorPanel;
        private readonly Label _pageSizeSelectorLabel;
        private readonly OboutDropDownList _pageSizeSelector;
        private readonly Panel _pageContainer;
        /// <summary>
        /// These two panels are created for every instance, even when paging is off; InstantiateIn
        /// only uses them when paging is on.
        /// </summary>
        private readonly Panel _pageCBC = new Panel { ID = "pageCBCP" };
        private readonly Panel _pageCBCC = new Panel { ID = "pageCBCC" };
        private readonly Panel _pageData;
        private readonly LinkButton _next;
        private readonly LinkButton _first;
        private readonly LinkButton _last;
        private readonly LinkButton _previous;
        private readonly Panel _pager;

        public DefaultPagerLayout(ImageZoom imageZoom)                   
        {            
            ImageZoom = imageZoom;
            if (imageZoom.AllowImageSizeSelection)
            {
                _imageSizeSelectorPanel = new Panel
                                              {
                                                  ID = "iz_ImageSizeSelectorPanel", 
                                                  CssClass = "ob_izImgsS"
                                              };
                _imageSizeSelectorLabel = new Label { Text = "Size:" };
                // The ID is prefixed with the gallery's ID, so two galleries on one page get
                // distinct selector IDs. AutoPostBack posts the page back as soon as the user
                // picks a size.
                _imageSizeSelector = new OboutDropDownList
                                         {
                                             ID = String.Format("{0}_ImageSizeSelector", imageZoom.ID),
                                             AutoPostBack = true,
                                             Width = Unit.Pixel(100),
                                             MenuWidth = Unit.Pixel(150)
                                         };
            }
            if (imageZoom.AllowPaging)
            {
                if (imageZoom.AllowPageSizeSelection)
                {
                    _pageSizeSelectorPanel = new Panel
                                                 {
                                                     ID = "iz_PageSizeSelectorPanel",
                                                     CssClass = "ob_izPsS"
                                                 };
                    _pageSizeSelectorLabel = new Label { Text = "Images per page:" };
                    // The same ID prefixing and immediate postback as the image size selector,
                    // with a narrower box and menu.
                    _pageSizeSelector = new OboutDropDownList
                                            {
                                                ID = String.Format("{0}_PageSizeSelector", imageZoom.ID),
                                                AutoPostBack = true,
                                                Width = Unit.Pixel(50),
                                                MenuWidth = Unit.Pixel(70)
                                            };
                }
                // Outer panel that holds the navigation panels and, when enabled, the page size
                // selector.
                _pageContainer = new Panel
                                     {
                                         CssClass = "ob_izPC"
                                     };
                _pageData = new Panel
                                {
                                    ID = "PageData",
                                    CssClass = "pageData"
                                };
                // The navigation buttons have empty text and get their look only from their CSS
                // classes.
                _next = new LinkButton { ID = "Next", Text = "", CssClass = "next" };
                _first = new LinkButton { ID = "First", Text = "", CssClass = "first" };
                _last = new LinkButton { ID = "Last", Text = "", CssClass = "last" };
                _previous = new LinkButton { ID = "Previous", Text = "", CssClass = "prev" };
                _pager = new Panel
                             {
                                 ID = "Pager",
                                 CssClass = "pager"
                             };

                // Title attributes give each text-less button a tooltip label.
                _next.Attributes.Add("title", "Next");
                _first.Attributes.Add("title", "First");
                _last.Attributes.Add("title", "Last");
                _previous.Attributes.Add("title", "Previous");                
            }

        }

        public void InstantiateIn(Control control)
        {
            // Removes earlier content, so running the template again does not duplicate the
            // footer.
            control.Controls.Clear();
            Panel container = new Panel();
            container.Attributes.Add("class", IzCssSettings.CssGalleryFooterItemContainer);
            if (ImageZoom.AllowImageSizeSelection)
            {
                _imageSizeSelectorPanel.Controls.Add(_imageSizeSelectorLabel);
                _imageSizeSelectorPanel.Controls.Add(_imageSizeSelector);
                container.Controls.Add(_imageSizeSelectorPanel);
            }
            if (ImageZoom.AllowPaging)
            {
                // The order of these adds sets the order of the rendered pager elements, so
                // changing it changes the markup the CSS classes style.
                _pageCBC.Controls.Add(_last);
                _pageCBC.Controls.Add(_next);
                _pageCBC.Controls.Add(_pager);
                _pageCBC.Controls.Add(_previous);
                _pageCBC.Controls.Add(_first);
                _pageCBC.Controls.Add(_pageData);
                _pageCBCC.Controls.Add(_pageCBC);
                _pageContainer.Controls.Add(_pageCBCC);
                // The page size selector goes inside the page container after the navigation
                // panels, so it renders after them.
                if (ImageZoom.AllowPageSizeSelection)
                {
                    _pageSizeSelectorPanel.Controls.Add(_pageSizeSelectorLabel);
                    _pageSizeSelectorPanel.Controls.Add(_pageSizeSelector);
                    _pageContainer.Controls.Add(_pageSizeSelectorPanel);
                }
                container.Controls.Add(_pageContainer);
            }
            control.Controls.Add(container);
        }

    }
}
