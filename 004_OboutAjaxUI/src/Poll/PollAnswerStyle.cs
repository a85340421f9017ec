using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.Poll
{
    /// <summary>
    /// Specifies the style of Poll answers section.
    /// </summary>
    public class PollAnswerStyle : Style
    {
        public PollAnswerStyle()
        {
        }
    }
}
