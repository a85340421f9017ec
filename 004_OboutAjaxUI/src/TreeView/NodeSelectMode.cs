/*
 * Two-value enum in which Select is 0 and therefore the default value.
 */
namespace Obout.Ajax.UI.TreeView
{
    public enum NodeSelectMode
    {
        Expand = 1,
        Select = 0
    }
}
