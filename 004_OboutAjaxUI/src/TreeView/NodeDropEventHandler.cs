/*
 * Delegate type for void handlers that receive a NodeDropEventArgs.
 */
namespace Obout.Ajax.UI.TreeView
{
    public delegate void NodeDropEventHandler(object sender, NodeDropEventArgs e);
}
