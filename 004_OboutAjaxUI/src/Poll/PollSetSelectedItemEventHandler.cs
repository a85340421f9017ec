/*
 * Delegate type for void handlers that receive a PollAnswerEventArgs.
 */
namespace Obout.Ajax.UI.Poll
{
    public delegate void PollSetSelectedItemEventHandler(object sender, PollAnswerEventArgs e);
}
