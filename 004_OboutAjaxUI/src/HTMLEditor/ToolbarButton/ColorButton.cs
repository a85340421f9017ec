/*
 * Defines ColorButton, an abstract popup button whose popup defaults to a ColorPickerPopup when
 * none has been set.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using Obout.Ajax.UI.HTMLEditor.Popups;


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// ToolbarButton UI and functionality for the pickup of color
    /// </summary>
    [
    RequiredScript(typeof(CommonToolkitScripts)),
    ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.ColorButton",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    ParseChildren(true),
    PersistChildren(false)
    ]
    public abstract class ColorButton : OpenPopupButton
    {
        #region Properties
        /// <summary>
        /// Contains a reference to the associated popup to open/close
        /// </summary>
        public override Obout.Ajax.UI.HTMLEditor.Popups.Popup RelatedPopup
        {
            get
            {
                // The popup is created lazily on first read through the base protected setter, so
                // this getter never returns null and OpenPopupButton.DescribeComponent always
                // finds a popup here.
                if (base.RelatedPopup == null)
                {
                    base.RelatedPopup = new ColorPickerPopup();
                }
                return base.RelatedPopup;
            }
        }

        #endregion
    }
}
