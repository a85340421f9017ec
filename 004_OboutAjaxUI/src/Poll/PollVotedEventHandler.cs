/*
 * Delegate type for void handlers that receive a PollItemEventArgs.
 */
namespace Obout.Ajax.UI.Poll
{
    public delegate void PollVotedEventHandler(object sender, PollItemEventArgs e);
}
