/*
 * A method-style toolbar button for lowercase conversion, with its tooltip, its fixed number in
 * the global button list and the "ed_lower" image set it registers before the base pre-render
 * runs.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [
    ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ToLowerCase", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    RequiredScript(typeof(CommonToolkitScripts)),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxItem(false),
    ButtonsList(true)
    ]
    public class ToLowerCase : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Convert to lower case";
            }
        }

        /// <summary>
        /// Constant index for this button type; ToUpperCase returns 69, so the two stay distinct.
        /// </summary>
        protected override int NumberInGlobal
        {
            get
            {
                return 68;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            this.RegisterButtonImages("ed_lower");
            base.OnPreRender(e);
        }
    }
}
