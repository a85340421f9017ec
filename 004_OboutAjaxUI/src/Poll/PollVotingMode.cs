/*
 * Two-value enum numbered 1 and 2; because no member is 0, the default value is unnamed.
 */
namespace Obout.Ajax.UI.Poll
{
    public enum PollVotingMode
    {
        MultipleAnswers = 2,
        SingleAnswer = 1
    }
}
