/*
 * Builds the script tags for the month template page. The common embedded script is placed ahead
 * of the month script, and both are resolved as web resources through the EmbededResource type.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace DrameTec.Scheduler.Templates
{
    public class Month : System.Web.UI.Page
    {
        protected string EmbededScript = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            EmbededScript = "<script type=\"text/javascript\" src=\"" + Page.ClientScript.GetWebResourceUrl(new EmbededResource().GetType(), "DrameTec.Scheduler.scripts.common.min.js") + "\"></script>";
            EmbededScript += "<script type=\"text/javascript\" src=\"" + Page.ClientScript.GetWebResourceUrl(new EmbededResource().GetType(), "DrameTec.Scheduler.scripts.month.min.js") + "\"></script>";
        }
    }
}
