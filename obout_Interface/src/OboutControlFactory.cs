using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obout.Interface.Interfaces;

namespace Obout.Interface
{
    /// <summary>
    /// The steps the IOboutControl controls share: client object names, the style sheet link in the
    /// page head, the script container and the rendering of the control with its client script.
    /// </summary>
    public static class OboutControlFactory
    {
        public static string GetClientObjectID(Control control)
        {
            return control.ClientID;
        }

        public static bool IsDesignTimeRender(Control control)
        {
            return control.Site != null && control.Site.DesignMode;
        }

        public static void CreateChildControls(IOboutControl control)
        {
            control.ScriptContainerContent = new Literal();
            control.Container.Controls.Add(control.ScriptContainerContent);
        }

        /// <summary>
        /// Links the control's style sheet in the page head: style.css of FolderStyle when set,
        /// else the embedded one; a link added before by this control is replaced.
        /// </summary>
        public static void AddStyleSheetReferences(IOboutControl control)
        {
            Control c = (Control)control;

            if (control.StyleSheetReferenceAdded || c.Page == null || c.Page.Header == null)
            {
                return;
            }

            foreach (HtmlLink old in control.HtmlLinksAddedToHead)
            {
                c.Page.Header.Controls.Remove(old);
            }
            control.HtmlLinksAddedToHead.Clear();

            HtmlLink link = new HtmlLink();
            link.Href = String.IsNullOrEmpty(control.FolderStyle)
                ? c.Page.ClientScript.GetWebResourceUrl(c.GetType(), control.LinkToEmbeddedStyleSheet)
                : c.ResolveUrl(control.FolderStyle.TrimEnd('/') + "/style.css");
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";

            c.Page.Header.Controls.Add(link);
            control.HtmlLinksAddedToHead.Add(link);
            control.StyleSheetReferenceAdded = true;
        }

        /// <summary>
        /// Registers what the control needs in the page before it renders. The family named by
        /// baseType (the drop-down list) has no shared client script of its own, so this is the
        /// style sheet alone.
        /// </summary>
        public static void RegisterClientScripts(IOboutControl control, Type baseType, string[] scripts)
        {
            AddStyleSheetReferences(control);
        }

        /// <summary>
        /// Renders the control's children with its client script: inline in a full page, through
        /// the ScriptManager in a partial update (inline scripts in an update are not run).
        /// </summary>
        public static void Render(IOboutControl control, HtmlTextWriter writer)
        {
            Control c = (Control)control;
            string script = control.CreateClientScript(false);

            if (control.ScriptManager != null && control.ScriptManager.IsInAsyncCallback)
            {
                control.ScriptManager.RegisterStartupScript(c.ClientID, script, true);
                control.ScriptContainerContent.Text = "";
            }
            else
            {
                control.ScriptContainerContent.Text = "<script type=\"text/javascript\">" + script + "</script>";
            }

            foreach (Control child in c.Controls)
            {
                child.RenderControl(writer);
            }
        }
    }
}
