/*
 * The spell checker the HTML editor's spell-check popup calls. Its popup answers the popup holder's
 * form action (IFormAction below is the holder's interface under the spell checker's name).
 * Checking and the user dictionary are not written yet (the spell-check service is a later issue).
 */
using System;
using System.Web.UI;

namespace Obout.Ajax.UI.SpellChecker
{
    public static class Library
    {
        public interface IFormAction : Obout.Ajax.UI.HTMLEditor.Popups.IFormAction
        {
        }

        public static string AddWordToCustom(string word, string dicPath, string addedMessage, string userFile)
        {
            throw new NotImplementedException("The spell checker's user dictionary is not written yet.");
        }

        public static string SpellHTML(Page page, string dicPath, string dicFiles, string dicLangs, string maxSugg, string customOnServer, string userFile)
        {
            throw new NotImplementedException("The spell checker is not written yet.");
        }
    }
}
