/*
 * Defines the spell-check button as an OpenPopupButton bound to its client type in the shared
 * toolbar-buttons script. It pairs the button with a SpellCheckPopup, supplies a tooltip and a
 * fixed global number, and registers its images during pre-render.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents SpellCheck button
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.SpellCheck", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class SpellCheck : OpenPopupButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Spell checker";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 64; }
        }

        public override Obout.Ajax.UI.HTMLEditor.Popups.Popup RelatedPopup
        {
            get
            {
                // The popup is created only while the base property still reports null. Every read
                // then returns whatever the base holds, so callers share one instance.
                if (base.RelatedPopup == null)
                {
                    base.RelatedPopup = new Obout.Ajax.UI.HTMLEditor.Popups.SpellCheckPopup();
                }
                return base.RelatedPopup;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name before the base pre-render step
            // runs.
            RegisterButtonImages("ed_SpellCheck");

            base.OnPreRender(e);
	
        }
    }
}
