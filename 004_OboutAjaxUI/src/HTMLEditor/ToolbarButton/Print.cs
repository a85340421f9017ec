/*
 * Defines the print button on top of MethodButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Print button
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Print", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class Print : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Print";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 55.
            get { return 55; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_print");
            base.OnPreRender(e);
        }
    }
}
