/*
 * Server control that renders as a ul element with WebControl's ID, class, style and attribute
 * handling, and child controls inside it; it is kept out of the designer toolbox.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HtmlControls
{
    /// <summary>
    /// Represents an HTML <ul> element. We use it
    /// for protection of rendering inside XHTML forms by
    /// different administartion pages/ HTML filtering
    /// </summary>
    [ToolboxItem(false)]
    public class OboutUl : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Only the tag differs from WebControl.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Ul;
            }
        }
    }
}
