/*
 * Defines the cleaned-up Word paste button on top of MethodButton, bound to its client type in the
 * shared toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its
 * images during pre-render.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents PasteWord button
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.PasteWord", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class PasteWord : MethodButton 
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Paste from MS Word (with cleanup)";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 53; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name before the base pre-render step
            // runs.
            RegisterButtonImages("ed_pasteWord");
            base.OnPreRender(e);
        }
	
    }
}
