/*
 * Stand-in for the AjaxControlToolkit library (not served on NuGet): only the CommonToolkitScripts
 * script holder that CaptchaImage names, bringing the project's own common client helpers.
 */
namespace AjaxControlToolkit
{
    public class CommonToolkitScripts : Obout.Ajax.UI.CommonToolkitScripts
    {
    }
}
