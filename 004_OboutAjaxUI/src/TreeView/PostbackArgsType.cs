/*
 * Internal enum with seven values numbered 0 to 6; its members are declared out of numeric order,
 * and each number is fixed explicitly.
 */
namespace Obout.Ajax.UI.TreeView
{
    internal enum PostbackArgsType
    {
        NodeDrop = 0,
        NodeDropInHtmlEle = 2,
        NodeDropInOtherTree = 1,
        NodeEditing = 6,
        NodeSelection = 5,
        ServerSide = 4,
        ServerSideCallback = 3
    }
}
