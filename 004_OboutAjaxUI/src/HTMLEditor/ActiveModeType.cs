/*
 * Enum of three modes; Design is 0, so an unassigned value reads as Design.
 */
namespace Obout.Ajax.UI.HTMLEditor
{
    public enum ActiveModeType
    {
        Design = 0,
        Html = 1,
        Preview = 2
    }
}
