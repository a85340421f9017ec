/*
 * Stand-in for the AjaxControlToolkit library (not served on NuGet): the CommonToolkitScripts script
 * holder that 004's CaptchaImage names, bringing the project's own common client helpers; and the
 * toolkit's script manager (CombineScripts, which only the toolkit's script combining reads), under
 * the name 004's popup holder uses to copy that setting into the page it builds for a popup.
 */
namespace AjaxControlToolkit
{
    public class CommonToolkitScripts : Obout.Ajax.UI.CommonToolkitScripts
    {
    }
}

namespace Obout.Ajax.UI
{
    public class ToolkitScriptManager : System.Web.UI.ScriptManager
    {
        public bool CombineScripts { get; set; }
    }
}
