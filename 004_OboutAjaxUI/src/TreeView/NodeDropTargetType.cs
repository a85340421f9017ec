/*
 * Internal enum of three targets; ObTreeView is 0 and is the default value.
 */
namespace Obout.Ajax.UI.TreeView
{
    internal enum NodeDropTargetType
    {
        HtmlElement = 1,
        ObTreeView = 0,
        ObListBox = 2
    }
}
