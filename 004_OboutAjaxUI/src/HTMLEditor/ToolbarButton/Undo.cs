/*
 * A method-style toolbar button for undo, giving its tooltip, its fixed number in the global
 * button list and the "ed_undo" image set, which is registered before the base pre-render runs.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using Obout.Ajax.UI.HTMLEditor.ToolbarButton;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [
    ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Undo", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    RequiredScript(typeof(CommonToolkitScripts)),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxItem(false),
    ButtonsList(true)
    ]
    public class Undo : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Undo";
            }
        }

        /// <summary>
        /// Constant index for this button type, distinct from the 5, 68 and 69 used by the other
        /// buttons here.
        /// </summary>
        protected override int NumberInGlobal
        {
            get
            {
                return 2;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            this.RegisterButtonImages("ed_undo");
            base.OnPreRender(e);
        }
    }
}
