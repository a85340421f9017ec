/*
 * Script holder: a control that names it in [RequiredScript] gets the client helpers shared by the
 * control scripts.
 */
namespace Obout.Ajax.UI
{
    [ClientScriptResource(null, "Obout.Ajax.UI.Common.Common.js")]
    public class CommonToolkitScripts
    {
    }
}
