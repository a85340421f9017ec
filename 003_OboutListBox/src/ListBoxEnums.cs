namespace Obout.ListBox
{
    /// <summary>
    /// Specifies an enumeration that controls the mode the control works in
    /// </summary>
    public enum ListBoxMode
    {
        /// <summary>
        /// The control renders as a ComboBox.
        /// </summary>
        ComboBox = 0,

        /// <summary>
        /// The control renders as a TextBox with an AutoComplete functionality.
        /// </summary>
        TextBox = 1,

        /// <summary>
        /// The control renders as a ListBox.
        /// </summary>
        ListBox = 2
    }

    internal enum ListBoxFilterType
    {
        None = 0,
        Contains = 1,
        StartsWith = 2
    }
}
