/*
 * The editor's design-time preview: the editor builds its children for this designer, then renders
 * into a string returned as HTML (as ToolbarDesigner does for a toolbar).
 */
using System.IO;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor
{
    internal class EditorDesigner : DesignerWithMapPath
    {
        public override string GetDesignTimeHtml(System.Web.UI.Design.DesignerRegionCollection regions)
        {
            StringWriter sw = new StringWriter();
            Editor editor = (Editor)Component;
            editor.CreateChilds(this);
            editor.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }
    }
}
