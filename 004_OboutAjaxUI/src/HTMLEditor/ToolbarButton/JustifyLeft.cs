/*
 * Defines the left-alignment button on top of ToggleButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its image
 * set during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Justify Left button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.JustifyLeft", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class JustifyLeft : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Justify Left";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 45.
            get { return 45; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_align_left");
            base.OnPreRender(e);
        }
    }
}
