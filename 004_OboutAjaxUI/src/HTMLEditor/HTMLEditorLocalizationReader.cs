using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// Localization reader of the HTML Editor.
    /// </summary>
    public class HTMLEditorLocalizationReader : LocalizationReader
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="page">Page to read localization for</param>
        public HTMLEditorLocalizationReader(Page page) : base(page)
        {
        }
    }
}
