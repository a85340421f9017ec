/*
 * Cut entry of the menu: it targets the body element, shows the tooltip Cut and hands its image
 * source value to client script.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.CutItem",
                          "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
    [ToolboxItem(false)]
    [ParseChildren(false)]
    public class CutItem : DesignModeItem
    {
        public CutItem() { }

        public sealed override string ElementTagName
        {
            // Sealed at body, so derived items cannot retarget it; it always reaches the client as
            // tagName.
            get { return "body"; }
        }

        protected override string ImageSrc
        {
            get { return "[12]"; }
        }
        public override string DefaultToolTip
        {
            get { return "Cut"; }
        }
    }
}
