/*
 * Script holder named by [RequiredScript(typeof(HTMLEditor))]: brings the client helpers that the
 * editor's components share (type definitions, the content encoding of the posted field).
 */
namespace Obout.Ajax.UI.HTMLEditor
{
    [ClientScriptResource(null, "Obout.Ajax.UI.HTMLEditor.HTMLEditor.js")]
    public class HTMLEditor
    {
    }
}
