/*
 * Delegate type for void handlers that receive a NodeEditingEventArgs.
 */
namespace Obout.Ajax.UI.TreeView
{
    public delegate void NodeEditEventHandler(object sender, NodeEditingEventArgs e);
}
