/*
 * Server control that renders as a span element, whereas a plain WebControl also defaults to span;
 * it carries the usual ID, class, style and attributes and is hidden from the toolbox.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HtmlControls
{
    /// <summary>
    /// Represents an HTML <span> which we need to protect
    /// from filtering for different reasons (like it's
    /// literal representation inside Designer documents
    /// </summary>
    [ToolboxItem(false)]
    public class OboutSpan : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Only the tag differs from WebControl.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Span;
            }
        }
    }
}
