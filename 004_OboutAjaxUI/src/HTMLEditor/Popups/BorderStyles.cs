/*
 * Enum of border styles; Empty is 0 and is distinct from None, which is 1.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    public enum BorderStyles
    {
        Dashed = 3,
        Dotted = 2,
        Empty = 0,
        None = 1,
        Solid = 4
    }
}
