/*
 * Enum of border-collapse choices; Empty is 0 and is the default value.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    public enum BorderCollapseStyles
    {
        Collapse = 1,
        Empty = 0,
        Separate = 2
    }
}
