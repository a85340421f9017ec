/*
 * Turns an HTML file into a fragment for the editor. It strips the html wrapper and all script
 * markup, keeps only the style blocks and link tags found in the head, and returns them followed
 * by the body's inner content.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	public class HtmlReader : IDocumentReader
	{

		public string GetHtml(string path, out string alertMessage)
		{
			alertMessage = "";
			// Head and body patterns are greedy, so each spans from the first opening tag to the
			// last closing tag; the style pattern is lazy, so every style block matches on its
			// own.
			Regex headRegex = new Regex("(<head[^>]*>)((?:\n|[^\n])*)(</head[^>]*>)", RegexOptions.IgnoreCase);
			Regex bodyRegex = new Regex("(<body[^>]*>)((?:\n|[^\n])*)(</body[^>]*>)", RegexOptions.IgnoreCase);
			Regex styleRegex = new Regex("(<style[^>]*>)((?:\n|[^\n])*?)(</style[^>]*>)", RegexOptions.IgnoreCase);
			Regex cssLinkRegex = new Regex("<link[^>]*>", RegexOptions.IgnoreCase);
			string str = File.ReadAllText(path, System.Text.Encoding.Default);
			// Runs of CR and LF collapse to one newline, e.g. "a\r\n\r\nb" becomes "a\nb".
			str = Regex.Replace(str, "[\n\r]+", "\n");

			str = Regex.Replace(str, "(<html[^>]*>)((?:\n|[^\n])*)(</html[^>]*>)", "$2");
			str = Regex.Replace(str, "<script[^>]*>(?:\n|[^\n])*?</script[^>]*>", "");
			str = Regex.Replace(str, "<[/]*script[^>]*>", "");

			string resStr = "";
			string bodyStr = "";
			MatchCollection mcol = headRegex.Matches(str);
			if (mcol.Count > 0)
			{
				foreach (Match mHead in mcol)
				{
					string style = mHead.Groups[2].Value;
					MatchCollection styleCol = styleRegex.Matches(style);
					foreach (Match styleMatch in styleCol)
					{
						string styleText = styleMatch.Groups[0].Value;
						resStr += styleText;
					}
					styleCol = cssLinkRegex.Matches(style);
					foreach (Match styleMatch in styleCol)
					{
						string styleText = styleMatch.Groups[0].Value;
						resStr += styleText;
					}
				}


				str = headRegex.Replace(str, "");
			}
			mcol = bodyRegex.Matches(str);
			if (mcol.Count > 0)
			{
				foreach (Match mBody in mcol)
				{
					string body = mBody.Groups[2].Value;
					bodyStr += body;
				}
				// With no body element, the text left after removing the head is kept as is and
				// still gets the collected styles in front.
				str = bodyStr;
			}
			str = resStr + str;

			return str;
		}
	}
}
