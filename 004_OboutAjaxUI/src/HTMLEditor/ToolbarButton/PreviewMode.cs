/*
 * Defines the Preview mode button on top of ModeButton. ActiveMode is sealed to Preview, and the
 * tooltip, a fixed global number and the preview image set are supplied to the base class.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Preview button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.PreviewMode", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class PreviewMode : ModeButton
    {

        /// <summary>
        /// The getter always returns Preview, and DefaultValue names the same value, so a designer
        /// sees it as unchanged from the default.
        /// </summary>
        [DefaultValue(ActiveModeType.Preview)]
        public sealed override ActiveModeType ActiveMode
        {
            get
            {
                return ActiveModeType.Preview;
            }
        }

        public override string DefaultToolTip
        {
            get
            {
                return "Preview";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 54; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_preview");
            base.OnPreRender(e);
        }
    }
}
