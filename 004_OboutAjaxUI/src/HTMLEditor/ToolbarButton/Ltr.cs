/*
 * Defines the left-to-right direction button on top of ToggleButton, bound to its client type in
 * the shared toolbar-buttons script. It supplies a tooltip and a fixed global number and registers
 * its images during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Ltr button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Ltr", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Ltr : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Left to right direction";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 47.
            get { return 47; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_format_ltr");
            base.OnPreRender(e);
        }
    }
}
