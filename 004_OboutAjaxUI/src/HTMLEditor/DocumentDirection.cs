/*
 * Enum of three directions; Ltr is 0, so an unassigned value reads as Ltr.
 */
namespace Obout.Ajax.UI.HTMLEditor
{
    public enum DocumentDirection
    {
        Auto = 2,
        Ltr = 0,
        Rtl = 1
    }
}
