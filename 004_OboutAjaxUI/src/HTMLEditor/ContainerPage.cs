/*
 * A page that renders into a writer supplied from outside instead of the one the framework passes
 * in, and that can be told to read no values from the request; it also hands out its own lazily
 * created HtmlHead.
 */
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor
{    
    /// <summary>
    /// Class which instantiates a ContainerPage object
    /// </summary>
    internal class ContainerPage : Page
    {
        private HtmlTextWriter _substituteHtmlTextWriter;

        /// <summary>
        /// Gets or sets a reference to a HtmlTextWriter object.
        /// </summary>
        public HtmlTextWriter SubstituteHtmlTextWriter
        {
            get { return _substituteHtmlTextWriter; }
            set { _substituteHtmlTextWriter = value; }
        }

        private HtmlHead _htmlHead;

        private bool _ignoreRequest;

        /// <summary>
        /// Gets or sets a flag that specifies whether to ignore the current request.
        /// </summary>
        public bool IgnoreRequest
        {
            get { return _ignoreRequest; }
            set { _ignoreRequest = value; }
        }

        /// <summary>
        /// Overriden Render method for renderin the Page.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // The writer argument is not used; SubstituteHtmlTextWriter must be set before
            // rendering, since it is the only writer the page output reaches.
            base.Render(this.SubstituteHtmlTextWriter);
        }

        /// <summary>
        /// Gets the Head of the Page.
        /// </summary>
        public HtmlHead Header
        {
            get
            {
                // Created on first access and reused afterwards. This member hides Page.Header, so
                // code that reaches the page through a Page reference gets the base property
                // instead.
                if (_htmlHead == null)
                {
                    _htmlHead = new HtmlHead();
                }
                return _htmlHead;
            }
        }

        protected override NameValueCollection DeterminePostBackMode()
        {
            // With IgnoreRequest set, an empty collection is returned in place of the request's
            // values, so no data posted with the current request is loaded.
            if (_ignoreRequest)
                return new NameValueCollection();

            return base.DeterminePostBackMode();
        }
    };
}
