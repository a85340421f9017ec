using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.Poll
{
    /// <summary>
    /// Container control for the Answer template.
    /// </summary>
    public class PollAnswerTemplateContainer : WebControl, INamingContainer
    {
        private PollItem _item;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="item"></param>
        public PollAnswerTemplateContainer(PollItem item)
        {
            _item = item;
        }

        /// <summary>
        /// Gets the content item to which this template is bound.
        /// </summary>
        public PollItem Item 
        {
            get
            {
                return _item;
            }
        }
    }
}
