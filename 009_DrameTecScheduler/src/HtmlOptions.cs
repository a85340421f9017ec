/*
 * Holds two static string-to-integer dictionaries, shared by every request in the application
 * domain.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

internal class HtmlOptions
{
    internal static Dictionary<string, int> weekDayOptions;
    internal static Dictionary<string, int> monthOptions;
}
