/*
 * Defines the strike-through button on top of ToggleButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents StrikeThrough button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.StrikeThrough", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class StrikeThrough : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Strike through";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 65.
            get { return 65; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_format_strike");
            base.OnPreRender(e);
        }
	
    }
}
