/*
 * Defines the select-none button on top of MethodButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents SelectNone button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.SelectNone", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class SelectNone : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Select none";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 62.
            get { return 62; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_selectNone");
            base.OnPreRender(e);
        }
    }
}
