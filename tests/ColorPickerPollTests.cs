using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Part 004: the ColorPicker and Poll pages.</summary>
    [Collection("site")]
    public class ColorPickerPollTests
    {
        const string P = "ctl00$ContentPlaceHolder1$";
        readonly SiteFixture site;
        Browser b;
        public ColorPickerPollTests(SiteFixture site) { this.site = site; b = new Browser(site); }

        [Fact]
        public void ColorPickerWritesThePickedColourIntoItsTargetAndPostsItBack()
        {
            b.Get("ColorPicker/Default.aspx");
            Assert.Contains("$create(Obout.Ajax.UI.ColorPicker.ColorPickerExtender, {\"autoPostBack\":true,\"caption\":\"Select color\"," +
                "\"popupButtonID\":\"Open\",\"targetControlID\":\"ctl00_ContentPlaceHolder1_Color\",\"uniqueID\":\"" + P + "Picker\"}", b.Html);
            Assert.Contains("<div id=\"ctl00_ContentPlaceHolder1_Picker_palette\" class=\"ob_cpP\">", b.Html);
            var page = b.Html;
            var scripts = string.Concat(Regex.Matches(page, "src=\"(/ScriptResource.axd[^\"]+)\"").Cast<Match>()
                .Select(m => b.Get(WebUtility.HtmlDecode(m.Groups[1].Value))));
            Assert.Contains("if (target) target.value = color;", scripts);
            Assert.Contains("if (this._autoPostBack) __doPostBack(this._uniqueID, color);", scripts);

            // what the page sends when the script has written the colour and posts it back
            b.Html = page;
            b.Post("ColorPicker/Default.aspx", "__EVENTTARGET", P + "Picker", "__EVENTARGUMENT", "#FF0000", P + "Color", "#FF0000");
            Assert.Contains("Posted back: <span id=\"ctl00_ContentPlaceHolder1_Posted\">#FF0000</span>", b.Html);
            Assert.Matches("<input [^>]*value=\"#FF0000\" name=\"" + Regex.Escape(P) + "Color\"", b.Html);
        }

        // a vote in the poll, with the given answer fields, from the page last loaded
        string Vote(string poll, params string[] answers) =>
            b.Post("Poll/Default.aspx", answers.Concat(new[] { P + poll + "$Vote", "Vote" }).ToArray());

        string Events => Regex.Match(b.Html, "<span id=\"ctl00_ContentPlaceHolder1_Log\">([^<]*)<").Groups[1].Value;

        // the poll's results: answer -> (votes, share in percent)
        Dictionary<string, Tuple<int, double>> Results(string poll)
        {
            var list = Regex.Match(b.Html, "id=\"ctl00_ContentPlaceHolder1_" + poll + "\">.*?</ul>", RegexOptions.Singleline).Value;
            return Regex.Matches(list, @"ob_pRAC"">\s*(.*?) <i>\((\d+) votes\)</i>.*?ob_pRTC[^>]*>\s*([\d.]+)%", RegexOptions.Singleline).Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => Tuple.Create(int.Parse(m.Groups[2].Value), double.Parse(m.Groups[3].Value)));
        }

        [Fact]
        public void PollCountsAVoteRaisingVotingAndVotedAndShowsEachAnswersCountAndShare()
        {
            b.Get("Poll/Default.aspx");
            Vote("LanguagePoll", P + "LanguagePoll$LanguagePoll_AnswersGroup", "Answer1_Rbtn");
            Assert.Equal("Voting; Voted; ", Events);
            var before = Results("LanguagePoll");
            Assert.Equal(new[] { "C#", "VB.NET", "Not sure" }, before.Keys);
            int total = before.Values.Sum(r => r.Item1);
            foreach (var r in before.Values)
                Assert.Equal(Math.Round(100.0 * r.Item1 / total, 2), r.Item2);

            b = new Browser(site); // another voter
            b.Get("Poll/Default.aspx");
            Vote("LanguagePoll", P + "LanguagePoll$LanguagePoll_AnswersGroup", "Answer1_Rbtn");
            var after = Results("LanguagePoll");
            Assert.Equal(before["VB.NET"].Item1 + 1, after["VB.NET"].Item1);
            Assert.Equal(before["C#"].Item1, after["C#"].Item1);
        }

        [Fact]
        public void PollRefusesAVoteWithNoAnswerOrOneThatVotingCancels()
        {
            b.Get("Poll/Default.aspx");
            Vote("LanguagePoll");
            Assert.Equal("", Events);
            Assert.Contains("name=\"" + P + "LanguagePoll$Vote\"", b.Html);

            Vote("LanguagePoll", P + "LanguagePoll$LanguagePoll_AnswersGroup", "Answer2_Rbtn"); // cancelled by the page
            Assert.Equal("Voting; ", Events);
            Assert.Contains("name=\"" + P + "LanguagePoll$Vote\"", b.Html);

            Vote("LanguagePoll", P + "LanguagePoll$LanguagePoll_AnswersGroup", "Answer0_Rbtn"); // the voter may still vote
            Assert.Equal("Voting; Voted; ", Events);
        }

        [Fact]
        public void PollRefusesASecondVoteFromTheSameVoterByCookieOrBySession()
        {
            b.Get("Poll/Default.aspx");
            Vote("LanguagePoll", P + "LanguagePoll$LanguagePoll_AnswersGroup", "Answer0_Rbtn");
            var language = Results("LanguagePoll");
            b.Get("Poll/Default.aspx");
            Vote("LanguagePoll", P + "LanguagePoll$LanguagePoll_AnswersGroup", "Answer0_Rbtn");
            Assert.Equal("", Events);
            Assert.Equal(language, Results("LanguagePoll"));

            // several answers, each counted; one vote per session
            Vote("FruitPoll", P + "FruitPoll$Answer1_Chk", "on");
            var fruit = Results("FruitPoll");
            b = new Browser(site);
            b.Get("Poll/Default.aspx");
            Vote("FruitPoll", P + "FruitPoll$Answer0_Chk", "on", P + "FruitPoll$Answer2_Chk", "on");
            Assert.Equal("Voting; Voted; ", Events);
            var after = Results("FruitPoll");
            Assert.Equal(new[] { fruit["Apples"].Item1 + 1, fruit["Pears"].Item1, fruit["Plums"].Item1 + 1 },
                after.Values.Select(r => r.Item1));
            b.Get("Poll/Default.aspx");
            Vote("FruitPoll", P + "FruitPoll$Answer1_Chk", "on");
            Assert.Equal("", Events);
            Assert.Equal(after, Results("FruitPoll"));
        }
    }
}
