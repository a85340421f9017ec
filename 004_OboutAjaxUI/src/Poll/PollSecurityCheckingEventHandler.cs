/*
 * Delegate type for void handlers that receive a PollSecurityCheckingEventArgs.
 */
namespace Obout.Ajax.UI.Poll
{
    public delegate void PollSecurityCheckingEventHandler(object sender, PollSecurityCheckingEventArgs e);
}
