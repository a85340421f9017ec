/*
 * Delegate type for void handlers that take a sender and a ColorPostBackEventArgs.
 */
namespace Obout.Ajax.UI.ColorPicker
{
    public delegate void ColorPostBackEventHandler(object sender, ColorPostBackEventArgs e);
}
