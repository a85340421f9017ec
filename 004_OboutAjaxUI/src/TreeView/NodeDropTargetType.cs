namespace Obout.Ajax.UI.TreeView
{
    internal enum NodeDropTargetType
    {
        HtmlElement = 1,
        OboutTree = 0
    }
}
