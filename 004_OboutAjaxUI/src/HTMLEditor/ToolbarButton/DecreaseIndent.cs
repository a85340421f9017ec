/*
 * A toolbar method button that decreases indent, with NumberInGlobal fixed at 13 and the
 * "ed_indent_less" images.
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
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.DecreaseIndent", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class DecreaseIndent : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Decrease Indent";
            }
        }

        protected override int NumberInGlobal
        {
			get { return 13; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Registration comes before base.OnPreRender, matching the order used by the other
            // method buttons.
            RegisterButtonImages("ed_indent_less");
            base.OnPreRender(e);
        }
    }
}
