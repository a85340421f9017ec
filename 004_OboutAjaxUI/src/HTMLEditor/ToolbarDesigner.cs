/*
 * Produces the toolbar's design-time preview by having the toolbar build its child controls for
 * this designer, then rendering it into an in-memory string that is returned as HTML.
 */
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor
{
    internal class ToolbarDesigner : DesignerWithMapPath
    {
        public ToolbarDesigner() : base()
        {
        }

        /// <summary>
        /// Gets a reference to the component that the System.Web.UI.Design.ControlDesigner
        ///     is designing.
        /// </summary>
        /// <value>The System.ComponentModel.IComponent that the designer is designing.</value>
        protected Toolbar Toolbar
        {
            get
            {
                return (Toolbar)Component;
            }
        }

        // generates the html that represents the control
        public override string GetDesignTimeHtml(System.Web.UI.Design.DesignerRegionCollection regions)
        {
            StringBuilder sb = new StringBuilder(1024);
            StringWriter sw = new StringWriter(sb);
            HtmlTextWriter htmlWriter = new HtmlTextWriter(sw);

            // Children are created before rendering, so RenderControl writes the toolbar together
            // with the controls built for this designer.
            Toolbar.CreateChilds(this);
            Toolbar.RenderControl(htmlWriter);

            return sb.ToString();
        }
    }
}
