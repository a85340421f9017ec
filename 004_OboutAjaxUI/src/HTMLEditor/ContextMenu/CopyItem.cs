/*
 * Copy entry of the menu: it targets the body element, shows the tooltip Copy and hands its image
 * source value to client script.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.CopyItem",
                          "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
    [ToolboxItem(false)]
    [ParseChildren(false)]
    public class CopyItem : DesignModeItem
    {
        public CopyItem() { }

        public sealed override string ElementTagName
        {
            // Sealed at body; because it is non-empty, DescribeComponent always sends it as
            // tagName.
            get { return "body"; }
        }

        protected override string ImageSrc
        {
            get { return "[11]"; }
        }

        public override string DefaultToolTip
        {
            get { return "Copy"; }
        }
    }
}
