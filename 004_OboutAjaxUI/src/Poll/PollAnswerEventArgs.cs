using System;

namespace Obout.Ajax.UI.Poll
{
    /// <summary>
    /// This object defines the arguments for the event raised after an answer has been submitted.
    /// </summary>
    public class PollAnswerEventArgs : EventArgs
    {
        /// <summary>
        /// Construct a PollAnswerEventArgs event, using the provided answer.
        /// </summary>
        public PollAnswerEventArgs(PollAnswer _answer)
        {
            Answer = _answer;
        }

        /// <summary>
        /// Gets more information on the answer that was selected.
        /// </summary>
        public PollAnswer Answer { get; set; }
    }
}
