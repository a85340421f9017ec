/*
 * The spell checker the HTML editor's spell-check popup calls. Its popup answers the popup holder's
 * form action (IFormAction below is the holder's interface under the spell checker's name).
 * The checking is WeCantSpell.Hunspell's, on Hunspell dictionaries in the dictionaries folder (each <name>.dic
 * beside its <name>.aff). The user dictionary is a plain list of words, one a line: the server file
 * (dictionaries folder + user file) when the custom dictionary is on the server, else the words the client
 * keeps in the cookie SpellCheckerCustom (URL-encoded, separated by spaces).
 * SpellHTML checks the words of the posted field "text" (HTML-encoded by the client) and answers with a script:
 * var SpellCheckResult = {"words": {misspelled word: [suggestions]}, "missing": [dictionary files not found]};
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using WeCantSpell.Hunspell;

namespace Obout.Ajax.UI.SpellChecker
{
    public static class Library
    {
        public interface IFormAction : Obout.Ajax.UI.HTMLEditor.Popups.IFormAction
        {
        }

        static readonly Dictionary<string, WordList> dictionaries = new Dictionary<string, WordList>();
        static readonly Regex word = new Regex(@"\p{L}+(?:['\u2019]\p{L}+)*");

        static WordList Dictionary(string file)
        {
            lock (dictionaries)
            {
                WordList list;
                if (!dictionaries.TryGetValue(file, out list))
                    dictionaries[file] = list = WordList.CreateFromFiles(file);
                return list;
            }
        }

        public static string AddWordToCustom(string word, string dicPath, string addedMessage, string userFile)
        {
            File.AppendAllText(Path.Combine(dicPath, userFile), word + "\n");
            return string.Format(addedMessage ?? "{0}", word);
        }

        public static string SpellHTML(Page page, string dicPath, string dicFiles, string dicLangs, string maxSugg, string customOnServer, string userFile)
        {
            int max;
            if (!int.TryParse(maxSugg, out max))
                max = 25;
            var lists = new List<WordList>();
            var missing = new List<string>();
            foreach (string name in (dicFiles ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string file = Path.Combine(dicPath, Path.GetFileName(name));
                if (File.Exists(file))
                    lists.Add(Dictionary(file));
                else
                    missing.Add(name);
            }
            var custom = new HashSet<string>();
            bool onServer;
            if (bool.TryParse(customOnServer, out onServer) && onServer)
            {
                string file = Path.Combine(dicPath, userFile ?? "");
                if (File.Exists(file))
                    custom.UnionWith(File.ReadAllLines(file));
            }
            else
            {
                HttpCookie cookie = page.Request.Cookies["SpellCheckerCustom"];
                if (cookie != null)
                    custom.UnionWith(cookie.Value.Split(' ').Select(HttpUtility.UrlDecode));
            }
            var words = new Dictionary<string, string[]>();
            string text = HttpUtility.HtmlDecode(page.Request["text"] ?? "");
            foreach (Match m in word.Matches(text))
            {
                string w = m.Value;
                if (words.ContainsKey(w) || custom.Contains(w) || custom.Contains(w.ToLowerInvariant()) || lists.Count == 0 || lists.Any(l => l.Check(w)))
                    continue;
                words[w] = lists.SelectMany(l => l.Suggest(w)).Distinct().Take(max).ToArray();
            }
            var result = new Dictionary<string, object> { { "words", words }, { "missing", missing } };
            return "<script type=\"text/javascript\">var SpellCheckResult = " + new JavaScriptSerializer().Serialize(result) + ";</script>";
        }
    }
}
