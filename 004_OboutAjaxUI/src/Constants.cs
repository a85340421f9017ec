/*
 * Holds the embedded resource name of the shared extender base script.
 */
using System.Reflection.Emit;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;


namespace Obout.Ajax.UI
{
    internal static class Constants
    {
        public const string BaseScriptResourceName = "Obout.Ajax.UI.ExtenderBase.BaseScripts.js";
    }
}
