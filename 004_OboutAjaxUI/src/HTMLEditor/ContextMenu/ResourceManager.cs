/*
 * Images of context-menu items shared by several items, given as the items give their other images.
 */
namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    internal enum ContextMenuImage
    {
        Link,
        List
    }

    internal static class ResourceManager
    {
        internal static string GetContextMenuImage(ContextMenuImage image)
        {
            return image == ContextMenuImage.Link
                ? "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.ContextMenu.Edit_link.gif,image/gif %>"
                : "<%$ WebResource:Obout.Ajax.UI.HTMLEditor.DialogWindow.numlist.gif,image/gif %>";
        }
    }
}
