/*
 * Enum of three vertical positions; Top is 0, so an unassigned field of this type reads as Top.
 */
namespace Obout.Ajax.UI.ColorPicker
{
    public enum VerticalPositionType
    {
        Bottom = 2,
        Middle = 1,
        Top = 0
    }
}
