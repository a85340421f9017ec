/*
 * Two-value enum with no zero member, so default(PollMode) matches neither named value.
 */
namespace Obout.Ajax.UI.Poll
{
    public enum PollMode
    {
        Answers = 1,
        Results = 2
    }
}
