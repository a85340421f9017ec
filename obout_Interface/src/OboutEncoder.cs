using System.Web;

namespace Obout.Interface
{
    public static class OboutEncoder
    {
        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }
}
