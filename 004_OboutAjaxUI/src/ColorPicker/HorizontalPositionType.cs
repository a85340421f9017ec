/*
 * Enum of three horizontal positions; Left is 0, so an unassigned field of this type reads as
 * Left.
 */
namespace Obout.Ajax.UI.ColorPicker
{
    public enum HorizontalPositionType
    {
        Center = 1,
        Left = 0,
        Right = 2
    }
}
