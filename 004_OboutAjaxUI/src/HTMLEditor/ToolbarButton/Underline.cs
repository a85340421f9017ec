/*
 * A toggle toolbar button for underline, giving its tooltip, its fixed number in the global button
 * list and the "ed_format_underline" image set, which is registered before the base pre-render
 * runs.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [
    ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Underline", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    RequiredScript(typeof(CommonToolkitScripts)),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxItem(false),
    ButtonsList(true)
    ]
    public class Underline : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Underline";
            }
        }

        /// <summary>
        /// Constant index for this button type, distinct from the 2, 68 and 69 used by the other
        /// buttons here.
        /// </summary>
        protected override int NumberInGlobal
        {
            get
            {
                return 5;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            this.RegisterButtonImages("ed_format_underline");
            base.OnPreRender(e);
        }
    }
}
