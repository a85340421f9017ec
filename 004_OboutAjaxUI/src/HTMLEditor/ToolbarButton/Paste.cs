/*
 * Defines the paste button on top of MethodButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Paste button
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Paste", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class Paste : MethodButton 
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Paste";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 51; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name, then hands pre-render to the
            // base class.
            RegisterButtonImages("ed_paste");
            base.OnPreRender(e);
        }
	
    }
}
