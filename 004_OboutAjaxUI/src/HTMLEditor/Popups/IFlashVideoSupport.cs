/*
 * Interface that exposes three read-only string properties and no methods.
 */
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    public interface IFlashVideoSupport
    {
        string FlvAdditionalParameters { get; }
        string FlvPlayerUrl { get; }
        string FlvUrlParameter { get; }
    }
}
