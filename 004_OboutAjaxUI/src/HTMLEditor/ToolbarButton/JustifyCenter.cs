/*
 * Defines the centre-alignment button on top of ToggleButton, bound to its client type in the
 * shared toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its
 * images before base pre-render.
 */
using System;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Justify Center button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.JustifyCenter", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class JustifyCenter : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Justify Center";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 43.
            get { return 43; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_align_center");
            base.OnPreRender(e);
        }
    }
}
