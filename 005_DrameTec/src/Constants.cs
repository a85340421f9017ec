/*
 * Holds the static fields version_year, version_month and version_number. They are public and not
 * readonly, so any code in the assembly can change them.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DrameTec
{
    internal class Constants
    {
        public Constants()
        {
        }
        public static int version_year = 10;
        public static int version_month = 6;
        public static int version_number = 0;
    }
}
