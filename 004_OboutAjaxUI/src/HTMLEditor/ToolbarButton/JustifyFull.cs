/*
 * Defines the full-justify button on top of ToggleButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its image
 * set during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Justify Full button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.JustifyFull", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class JustifyFull : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Justify";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 44; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name, then hands pre-render to the
            // base class.
            RegisterButtonImages("ed_align_justify");
            base.OnPreRender(e);
        }
    }
}
