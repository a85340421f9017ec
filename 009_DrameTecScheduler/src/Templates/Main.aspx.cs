/*
 * Picks what the main template page emits from the code ExpireManager returns. Code 0 adds only a
 * floating expiry notice, 1 adds the scheduler scripts, and 2 adds both with the notice first.
 * EnableScheduler writes an inline block that sets the scheduler ID and an optional height before
 * it loads the common and main scripts. That way those globals exist by the time the scripts run.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace DrameTec.Scheduler.Templates
{
    public class Main : System.Web.UI.Page
    {
        protected string EmbededScript = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            DrameTec.Scheduler.ExpireManager exp = new ExpireManager();
            // Any code other than 0, 1 or 2 leaves EmbededScript empty.
            switch (exp.checkExpired())
            {
                case 0: ShowExpireMessage(); break;
                case 1: EnableScheduler(); break;
                case 2: ShowExpireMessage(); EnableScheduler(); break;
            }
        }

        private void ShowExpireMessage()
        {
            EmbededScript += "<script type='text/javascript'>";
            EmbededScript += "var dynDiv = document.createElement(\"div\");dynDiv.id = \"divDyna\";" +
                "dynDiv.innerHTML = \"" +
                "<div style='position:absolute;left:0px;top:25px;text-align:center;border: 2px solid #ccc; width:150px; height: 50 px;font: 8pt verdana; background-color: #eee;'>" +
                "<a href='http://www.obout.example' target='_blank'>obout Scheduler </a><br />Evaluation has expired<br />" +
                "<a href='http://www.obout.example/inc/purchase.aspx' target='_blank'>License ...</a></div>\";document.body.appendChild(dynDiv);";
            EmbededScript += "</script>";
        }

        private void EnableScheduler()
        {
            double height;
            // The height is emitted only as a re-formatted number. For example, "450.5" becomes
            // 450.5 and "1e3" becomes 1000. A missing or non-numeric value gives an empty string,
            // and then no height assignment is written.
            string heightValue = double.TryParse(Request.QueryString["height"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out height) ? height.ToString(System.Globalization.CultureInfo.InvariantCulture) : "";
            EmbededScript += "<script type='text/javascript'>";
            // The id is JavaScript-string-encoded because it sits inside single quotes in the
            // script; a missing id encodes to an empty string.
            EmbededScript += "window.schedulerID='" + HttpUtility.JavaScriptStringEncode(Request.QueryString["id"]) + "';";
            if (heightValue != "")
                EmbededScript += "schedulerHeight=" + heightValue + ";";
            EmbededScript += "</script>";
            EmbededScript += "<script type='text/javascript' src='" + Page.ClientScript.GetWebResourceUrl(new EmbededResource().GetType(), "DrameTec.Scheduler.scripts.common.min.js") + "'></script>";
            EmbededScript += "<script type='text/javascript' src='" + Page.ClientScript.GetWebResourceUrl(new EmbededResource().GetType(), "DrameTec.Scheduler.scripts.main.min.js") + "'></script>";
        }
    }
}
