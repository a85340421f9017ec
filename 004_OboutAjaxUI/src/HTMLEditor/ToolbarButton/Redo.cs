/*
 * Defines the redo button on top of MethodButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Redo button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Redo", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Redo : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Redo";
            }
        }

        protected override int NumberInGlobal
        {
            // The value 3 lies outside the 39–67 range that most buttons in this set return.
            get { return 3; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_redo");
            base.OnPreRender(e);
        }
    }
}
