/*
 * Interface with one method that returns an HTML string for a path and reports a message through
 * an out parameter.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    public interface IDocumentReader
    {
        string GetHtml(string path, out string alertMessage);
    }
}
