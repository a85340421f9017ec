/*
 * A toolbar method button for the context menu at the current position, with a fixed
 * NumberInGlobal of 10 and the "ed_contextMenu" image set.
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
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ContextMenuButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class ContextMenuButton : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Context menu for current position";
            }
        }

        protected override int NumberInGlobal
        {
			get { return 10; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The images are registered before base.OnPreRender runs, so they are in place by the
            // time the base pre-render work executes.
            RegisterButtonImages("ed_contextMenu");
            base.OnPreRender(e);
        }
	}
}
