/*
 * Interface whose single method returns a string result for a given Page.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    using System.Web.UI;

    public interface IFormAction
    {
        string GetResult(Page page);
    }
}
