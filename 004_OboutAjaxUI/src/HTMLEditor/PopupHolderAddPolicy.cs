namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// Declare popup add behavior for scenarios of attaching popup.
    /// </summary>
    public enum PopupHolderAddPolicy
    {
        /// <summary>
        /// Preload client side representation of popup with holder.
        /// </summary>
        Preload = 0x0,

        /// <summary>
        /// Load client side representation of popup on demand.
        /// </summary>
        Demand = 0x1
    }
}
