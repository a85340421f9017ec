/*
 * Alignment enum whose zero member, Empty, is the default value of an unassigned field.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    public enum BlockAlignStyles
    {
        Center = 2,
        Empty = 0,
        Left = 1,
        Right = 3
    }
}
