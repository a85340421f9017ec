/*
 * Defines MethodButton, the abstract base for one-click action buttons such as ApplyFormat,
 * BackColorClear and BulletedList. Like ToggleButton, it limits them to Design mode, but it does
 * not override IsStatus.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// For use as single toolbar button which performs an action on click
    /// </summary>
    [
    ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.MethodButton",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    PersistChildren(false),
    RequiredScript(typeof(CommonToolkitScripts)),
    ToolboxItem(false),
    ParseChildren(true),
    ButtonsList(false)
    ]
    public abstract class MethodButton : ImageButton
    {
        #region Overriden properties

        #region ActiveModes

        /// <summary>
        /// Contains modes of HTML Editor in which this toolbar button is enabled
        /// </summary>
        public sealed override Collection<ActiveModeType> ActiveModes
        {
            get
            {
                // Rebuilt on each read and sealed, so every MethodButton subclass is enabled in
                // Design mode only and changes made to the returned collection are lost.
                return new Collection<ActiveModeType>() { ActiveModeType.Design };
            }
        }

        /// <seealso cref="M:ToolbarButton.DoooSerializeActiveModesIds"/>
        protected override bool DoooSerializeActiveModesIds()
        {
            // True unless ActiveModesIds is exactly "0". The same test appears in ToggleButton and
            // ButtonsGroup.
            return ActiveModesIds != "0";
        }

        #endregion

        #region DefaultToolTip

        /// <seealso cref="M:ToolbarButton.DefaultToolTip"/>
        public override string DefaultToolTip
        {
            get
            {
                return "";
            }
        }
        #endregion

        #endregion
    }
}
