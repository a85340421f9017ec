/*
 * Fixes the resource folder name to Localization for every reader derived from it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Obout.Ajax.UI
{
    public abstract class LocalizationReader : ResourceReader
    {
        public LocalizationReader(Page page) : base(page, "Localization")
        {
        }

        /// <summary>
        /// Passes no page, so paths are mapped through the given context, and the language argument
        /// replaces the current UI culture.
        /// </summary>
        public LocalizationReader(HttpContext context, string language) : base(null, context, "Localization", language)
        {
        }
    }
}
