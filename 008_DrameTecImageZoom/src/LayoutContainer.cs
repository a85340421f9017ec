using System.ComponentModel;
using System.Web.UI;

namespace DrameTec.ImageZoom
{
    /// <summary>
    /// Represents a naming container for layout controls.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class LayoutContainer : Control, INamingContainer
    {
        /// <summary>
        /// Initializes a new instance of the LayoutContainer class.
        /// </summary>
        public LayoutContainer()
        {
            ID = "Page";
        }
    }
}
