/*
 * Server control that renders as a b element, with the ID, class, style and attributes that
 * WebControl writes on the tag; it is hidden from the designer toolbox.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HtmlControls
{
    /// <summary>
    /// Represents an HTML <b> which we need to protect
    /// from filtering for different reasons.
    /// However, it can be re-used wherever we need it
    /// </summary>
    [ToolboxItem(false)]
    public class OboutB : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Choosing the tag is all this class adds to WebControl.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.B;
            }
        }
    }
}
