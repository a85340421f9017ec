/*
 * Delegate type for void handlers that receive a NodeEventArgs.
 */
namespace Obout.Ajax.UI.TreeView
{
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
}
