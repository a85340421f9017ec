/*
 * Two-value enum in which Page is 0 and therefore the default value.
 */
namespace Obout.Ajax.UI.SmartImage
{
    public enum GetImageMode
    {
        HttpHandler = 1,
        Page = 0
    }
}
