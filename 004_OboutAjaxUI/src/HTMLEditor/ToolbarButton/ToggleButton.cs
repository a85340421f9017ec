/*
 * Defines ToggleButton, the abstract base for two-state format buttons. It fixes the enabled modes
 * to Design only, marks the button as a status button, and leaves the tooltip empty for subclasses
 * such as Bold and AnchorsToggle to replace.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// For use as single toolbar button which toggles a format, e.g. Bold
    /// </summary>
    [
    RequiredScript(typeof(CommonToolkitScripts)),
    ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.ToggleButton",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    ParseChildren(true),
    PersistChildren(false)
    ]
    public abstract class ToggleButton : ImageButton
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
                // A new collection is built on every read, so adding or removing modes on the
                // returned value does not change the button. Because the property is sealed,
                // subclasses cannot widen it.
                return new Collection<ActiveModeType>() { ActiveModeType.Design };
            }
        }

        /// <seealso cref="M:ToolbarButton.DoooSerializeActiveModesIds"/>
        protected override bool DoooSerializeActiveModesIds()
        {
            // Returns true for any ActiveModesIds value except the exact string "0".
            return ActiveModesIds != "0";
        }


        #endregion

        #region IsStatus

        /// <summary>
        /// Whether this toolbar button is a status one
        /// (this toolbar button has two states (Pressed and Released)
        /// </summary>
        protected sealed override bool IsStatus
        {
            get
            {
                // Sealed to true, so every subclass reports a pressed or released state and none
                // can turn this off.
                return true;
            }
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
