using System.IO;
using System.Web.UI;

namespace Obout.Interface
{
    /// <summary>
    /// An HtmlTextWriter with the tab string the caller gives ("" for markup without indentation).
    /// </summary>
    public class OboutHtmlTextWriter : HtmlTextWriter
    {
        public OboutHtmlTextWriter(TextWriter writer, string tabString)
            : base(writer, tabString)
        {
        }
    }
}
