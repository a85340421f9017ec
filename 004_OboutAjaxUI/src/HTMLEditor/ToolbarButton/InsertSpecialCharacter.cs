/*
 * Configures the special-character toolbar button as an OpenPopupButton tied to a
 * SpecialCharacters popup. It supplies a tooltip and a fixed global number, and it registers the
 * button images during pre-render.
 */
using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Insert Special Character button
    /// </summary>
    [ButtonsList(true)]
    [RequiredScript(typeof(OpenPopupButton))]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class InsertSpecialCharacter : OpenPopupButton
    {
        public override Obout.Ajax.UI.HTMLEditor.Popups.Popup RelatedPopup
        {
            get
            {
                // The popup is built only when the base property still reports null. Every read
                // then returns whatever the base property holds.
                if (base.RelatedPopup == null)
                {
                    base.RelatedPopup = new Obout.Ajax.UI.HTMLEditor.Popups.SpecialCharacters();
                }
                return base.RelatedPopup;
            }
        }

        public override string DefaultToolTip
        {
            get { return "Insert a special character"; }
        }

        /// <summary>
        /// This is a fixed value read by the base class; no other button in this set returns 39.
        /// </summary>
        protected override int NumberInGlobal
        {
            get { return 39; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_special");
            base.OnPreRender(e);
        }
    }
}
