/*
 * Interface for previews: two methods return a bool and pass strings back through out parameters,
 * and a third builds a Control from a Page and a URL.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    using System.Web.UI;

    public interface IPreview
    {
        bool GetInfo(string path, string url, out string info);
        bool GetWidthHeight(string path, string url, out string width, out string height);
        Control OnFlyPreview(Page page, string url);
    }
}
