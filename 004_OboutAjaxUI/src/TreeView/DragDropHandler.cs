/*
 * Script holder: the client drag-and-drop helper the Tree's node dragging uses.
 */
namespace Obout.Ajax.UI.TreeView
{
    [ClientScriptResource(null, "Obout.Ajax.UI.TreeView.Script.DragDrop.js")]
    internal class DragDropHandler
    {
    }
}
