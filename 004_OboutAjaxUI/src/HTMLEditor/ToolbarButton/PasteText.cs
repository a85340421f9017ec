/*
 * Defines the plain-text paste button on top of MethodButton, bound to its client type in the
 * shared toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its
 * images during pre-render.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents PasteText button
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.PasteText", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class PasteText : MethodButton 
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Paste Plain Text";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 52.
            get { return 52; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_pasteText");
            base.OnPreRender(e);
        }
	
    }
}
