/*
 * Defines the remove-direction button on top of ToggleButton, bound to its client type in the
 * shared toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its
 * images during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents RemoveDirection button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.RemoveDirection", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class RemoveDirection : ToggleButton 
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Remove direction";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 57.
            get { return 57; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_format_remdir");
            base.OnPreRender(e);
        }
    }
}
