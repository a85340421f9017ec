/*
 * Server control that renders as an i element with WebControl's ID, class, style and attribute
 * handling; it is kept out of the designer toolbox.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HtmlControls
{
    /// <summary>
    /// Represents an HTML <i> element. We use it
    /// for protection of rendering inside XHTML forms by
    /// different administartion pages/ HTML filtering
    /// </summary>
    [ToolboxItem(false)]
    public class OboutI : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Choosing the tag is all this class adds to WebControl.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.I;
            }
        }
    }
}
