/*
 * Enum of three modes; ClientSide is 0 and is the default value.
 */
namespace Obout.Ajax.UI.TreeView
{
    public enum NodeExpandMode
    {
        ClientSide = 0,
        ServerSide = 1,
        ServerSideCallback = 2
    }
}
