/*
 * Server control that renders as a div element, carrying the usual WebControl ID, class, style and
 * attributes; it is hidden from the designer toolbox.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HtmlControls
{
    /// <summary>
    /// Represents an HTML <div> which we need to protect
    /// from filtering for different reasons.
    /// However, it can be re-used wherever we need it
    /// </summary>
    [ToolboxItem(false)]
    public class OboutDiv : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Choosing the tag is all this class adds to WebControl.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }
    }
}
