/*
 * Defines the remove-link button on top of MethodButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents RemoveLink button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.RemoveLink", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class RemoveLink : MethodButton 
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Remove Link";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 58; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name before the base pre-render step
            // runs.
            RegisterButtonImages("ed_unlink");
            base.OnPreRender(e);
        }
    }
}
