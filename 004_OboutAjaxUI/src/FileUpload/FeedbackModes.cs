/*
 * Two-value enum in which Page is 0 and therefore the default value.
 */
namespace Obout.Ajax.UI.FileUpload
{
    public enum FeedbackModes
    {
        HttpHandler = 1,
        Page = 0
    }
}
