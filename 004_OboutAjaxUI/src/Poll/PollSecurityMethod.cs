/*
 * Enum of three methods, numbered 1 to 3; no member is 0, so the default value is unnamed.
 */
namespace Obout.Ajax.UI.Poll
{
    public enum PollSecurityMethod
    {
        Cookies = 1,
        Custom = 3,
        Session = 2
    }
}
