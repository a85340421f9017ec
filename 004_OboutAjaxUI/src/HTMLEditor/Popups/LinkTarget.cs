/*
 * Enum of four link targets; New is 0, so it is the default value.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    public enum LinkTarget
    {
        Current = 1,
        New = 0,
        Parent = 2,
        Top = 3
    }
}
