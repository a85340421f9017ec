/*
 * Builds a Literal holding a gray, bordered, centered div that shows the control name in bold, a
 * notice that the evaluation has expired and a link, to be shown in place of a control.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Security;
using System.Security.Cryptography;

using Obout.Ajax.UI.HtmlControls;
using Obout;

namespace Obout.Ajax.UI.Common
{
    internal static class OboutLicense
    {

        public static Literal CreateExpirationMessage(string controlName, string controlID, string controlWidth)
        {
            string width = controlWidth;

            if (width == null)
                width = "";

            Literal l = new Literal();
            // The div id is ob_ plus controlID plus TrialDiv; a width style is added only for a
            // non-empty width, with null counting as empty, e.g. 300px adds ;width:300px.
            l.Text = "<div id=\"ob_" + controlID + "TrialDiv\" style=\"position:relative; top:0px; left:0px; border:1px solid gray; " +
                "background-color:white; padding:5px; color:gray; font:11px Verdana; text-align:center" + (width.Length > 0 ? ";width:" + width : "") + "\">" +
                "<b>" + controlName + "</b><br /><br />";
            l.Text += "Evaluation has expired.<br /><a href=\"http://www.vendor.example/inc/purchase.aspx\">Info...</a>";

            l.Text += "</div>";

            return l;
        }
    }
}
