/*
 * Defines the remove-styles button on top of MethodButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents RemoveStyles button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.RemoveStyles", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class RemoveStyles : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Remove styles";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 59.
            get { return 59; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_unformat");

            base.OnPreRender(e);
        }
    }
}
