/*
 * A method-style toolbar button for uppercase conversion, with its tooltip, its fixed number in
 * the global button list and the "ed_upper" image set it registers before the base pre-render
 * runs.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [
    ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ToUpperCase", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    RequiredScript(typeof(CommonToolkitScripts)),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxItem(false),
    ButtonsList(true)
    ]
    public class ToUpperCase : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Convert to upper case";
            }
        }

        /// <summary>
        /// Constant index for this button type; ToLowerCase returns 68, so the two stay distinct.
        /// </summary>
        protected override int NumberInGlobal
        {
            get
            {
                return 69;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            this.RegisterButtonImages("ed_upper");
            base.OnPreRender(e);
        }
    }
}
