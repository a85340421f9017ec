/*
 * Defines the subscript button on top of ToggleButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents SubScript button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.SubScript", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class SubScript : ToggleButton 
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Sub script";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 66; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name, then hands pre-render to the
            // base class.
            RegisterButtonImages("ed_format_sub");
            base.OnPreRender(e);
        }
	
    }
}
