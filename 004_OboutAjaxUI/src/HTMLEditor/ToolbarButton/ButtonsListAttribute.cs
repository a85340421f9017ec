/*
 * Defines a marker attribute for classes only, allowed once per class. It carries one flag fixed
 * at construction and exposed read-only through ShowInList.
 */
using System;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Specifies whether the toolbar button is shown in list (ButtonsList)
    /// </summary>
    [
    AttributeUsage(AttributeTargets.Class, AllowMultiple = false)
    ]
    public sealed class ButtonsListAttribute : Attribute
    {
        #region Fields
        private bool _showInList;
        #endregion

        #region Ctor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="showInList">Whether show this button in list (ButtonsList)</param>
        public ButtonsListAttribute(bool showInList)
        {
            // Bold, AnchorsToggle, ApplyFormat, BulletedList and BackColorGroup pass true, while
            // BackColorClear, BackColorSelector and MethodButton pass false.
            _showInList = showInList;
        }
        #endregion

        #region Properties
        #region ShowInList

        /// <summary>
        /// Whether show this button in list (ButtonsList)
        /// </summary>
        public bool ShowInList
        {
            get
            {
                return _showInList;
            }
        }
        #endregion
        #endregion
    }
}
