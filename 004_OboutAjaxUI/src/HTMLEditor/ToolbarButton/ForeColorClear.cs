/*
 * A method button that clears the foreground colour, with NumberInGlobal fixed at 17 and the
 * "ed_color_fg_clear" images registered during pre-render.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents simple button on the Toolbar.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ButtonsList(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ForeColorClear", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class ForeColorClear : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Clear foreground color";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 17; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // As in the other method buttons, the images are registered before base.OnPreRender,
            // so they are set when the base pre-render work runs.
            RegisterButtonImages("ed_color_fg_clear");
            base.OnPreRender(e);
        }
    }
}
