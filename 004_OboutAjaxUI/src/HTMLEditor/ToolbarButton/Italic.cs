/*
 * Defines the Italic button on top of ToggleButton. Its attributes bind it to a client type in the
 * shared toolbar-buttons script. It returns a tooltip and a fixed global number and registers the
 * italic images.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Italic button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Italic", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class Italic : ToggleButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Italic";
            }
        }

        protected override int NumberInGlobal
        {
            // The value 1 lies outside the 39–67 range that most buttons in this set return; the
            // base class reads it.
            get { return 1; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_format_italic");
            base.OnPreRender(e);
        }
    }
}
