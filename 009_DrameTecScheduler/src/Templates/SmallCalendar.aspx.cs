/*
 * Builds the small calendar page's scripts. An inline block that may set calendarHeight comes
 * first, followed by the common and small calendar embedded scripts.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace DrameTec.Scheduler.Templates
{
    public class SmallCalendar : System.Web.UI.Page
    {
        protected string EmbededScript = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            double height;
            // Uses the same parsing rule as the main page: only a value that parses as an
            // invariant-culture number is written back. For example, "200" gives
            // calendarHeight=200; otherwise the inline block stays empty.
            string heightValue = double.TryParse(Request.QueryString["height"], NumberStyles.Float, CultureInfo.InvariantCulture, out height) ? height.ToString(CultureInfo.InvariantCulture) : "";
            EmbededScript += "<script type='text/javascript'>";
            if (heightValue != "")
                EmbededScript += "calendarHeight=" + heightValue + ";";
            EmbededScript += "</script>";            
            EmbededScript += "<script type=\"text/javascript\" src=\"" + Page.ClientScript.GetWebResourceUrl(new EmbededResource().GetType(), "DrameTec.Scheduler.scripts.common.min.js") + "\"></script>";
            EmbededScript += "<script type=\"text/javascript\" src=\"" + Page.ClientScript.GetWebResourceUrl(new EmbededResource().GetType(), "DrameTec.Scheduler.scripts.smallcalendar.min.js") + "\"></script>";
        }
    }
}
