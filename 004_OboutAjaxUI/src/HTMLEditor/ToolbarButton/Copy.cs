/*
 * A toolbar method button for copying, with a fixed NumberInGlobal of 11 and the "ed_copy" images
 * registered during pre-render.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ButtonsList(true)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Copy", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class Copy : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Copy";
            }
        }

        protected override int NumberInGlobal
        {
			get { return 11; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The images are registered ahead of the base call, in the same order the other method
            // buttons use.
            RegisterButtonImages("ed_copy");
            base.OnPreRender(e);
        }
    }
}
