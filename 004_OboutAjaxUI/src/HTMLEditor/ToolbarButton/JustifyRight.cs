/*
 * Defines the right-alignment button on top of ToggleButton, bound to its client type in the
 * shared toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its
 * image set during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Justify Right button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.JustifyRight", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class JustifyRight : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Justify Right";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 46; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name, then lets the base class
            // finish pre-render.
            RegisterButtonImages("ed_align_right");
            base.OnPreRender(e);
        }
    }
}
