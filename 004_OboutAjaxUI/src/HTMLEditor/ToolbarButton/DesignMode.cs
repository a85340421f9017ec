/*
 * A mode button that sets the editor to design mode. It fixes ActiveMode to Design, which
 * ModeButton passes to the client as "activeMode", and it supplies NumberInGlobal 14 and the
 * "ed_design" images.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents button for setting Editor mode to Designe mode
    /// on the Toolbar.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.DesignMode", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class DesignMode : ModeButton
    {
        /// <summary>
        /// Gets value indicating  mode, to which editor will be set
        /// after pushing on button.
        /// Designe mode.
        /// </summary>
        [DefaultValue(ActiveModeType.Design)]
        public sealed override ActiveModeType ActiveMode
        {
            get
            {
                // The property is sealed and constant, so subclasses cannot retarget this button.
                // The DefaultValue attribute above matches this value.
                return ActiveModeType.Design;
            }
        }
        
        public override string DefaultToolTip
        {
            get
            {
                return "Design mode";
            }
        }

        protected override int NumberInGlobal
        {
			get { return 14; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The images are registered before the base pre-render call, the same order used by
            // the method buttons.
            RegisterButtonImages("ed_design");
            base.OnPreRender(e);
        }
    }
}
