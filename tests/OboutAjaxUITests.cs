using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Part 004: the script-control base and the ProgressBar, SmartImage, Captcha and FileUpload pages.</summary>
    [Collection("site")]
    public class OboutAjaxUITests
    {
        readonly Browser b;
        public OboutAjaxUITests(SiteFixture site) { b = new Browser(site); }

        string Match(string pattern) => WebUtility.HtmlDecode(Regex.Match(b.Html, pattern).Groups[1].Value);

        Size ImageSize(string url, string type = "image/jpeg")
        {
            var bytes = b.GetBytes(url, out var contentType);
            Assert.Equal(type, contentType);
            using (var image = Image.FromStream(new MemoryStream(bytes))) return image.Size;
        }

        // the data chunk of a WAV file
        static byte[] WaveData(byte[] wav)
        {
            int i = 12;
            while (Encoding.ASCII.GetString(wav, i, 4) != "data") i += 8 + BitConverter.ToInt32(wav, i + 4);
            return wav.Skip(i + 8).Take(BitConverter.ToInt32(wav, i + 4)).ToArray();
        }

        // the captcha code, read back from its sound: the per-character sounds one after another
        string CodeFromSound(string imageUrl)
        {
            var sound = WaveData(b.GetBytes(imageUrl + "&playsound=1", out var type));
            Assert.Equal("audio/x-wav", type);
            var chars = Directory.GetFiles(Path.Combine(SiteFixture.Repo, "001_WebApplication1/App_Obout/Captcha/Sounds"), "*.WAV")
                .ToDictionary(f => Path.GetFileNameWithoutExtension(f), f => WaveData(File.ReadAllBytes(f)));
            string code = "";
            for (int at = 0; at < sound.Length;)
            {
                var c = chars.First(kv => at + kv.Value.Length <= sound.Length && kv.Value.SequenceEqual(sound.Skip(at).Take(kv.Value.Length)));
                code += c.Key;
                at += c.Value.Length;
            }
            return code;
        }

        [Fact]
        public void ProgressBarRendersAndSendsOnlyChangedPropertiesToItsClientScript()
        {
            b.Get("ProgressBar/Default.aspx");
            Assert.Matches("<div class=\"obout_ajax__progressbar\" id=\"\\w+_Default\" style=\"width:300px;position:relative;\">", b.Html);
            Assert.Matches("\\$create\\(Obout.Ajax.UI.ProgressBar, null, null, null, \\$get\\(\"\\w+_Default\"\\)\\)", b.Html);
            Assert.Contains("$create(Obout.Ajax.UI.ProgressBar, {\"format\":\"step c of m (d%)\",\"maxValue\":8}, null, null", b.Html);
            var scripts = string.Concat(Regex.Matches(b.Html, "src=\"(/ScriptResource.axd[^\"]+)\"").Cast<Match>()
                .Select(m => b.Get(WebUtility.HtmlDecode(m.Groups[1].Value))));
            Assert.Contains("Obout.Ajax.UI.ControlBase.registerClass", scripts);
            Assert.Contains("Obout.Ajax.UI.ProgressBar.registerClass('Obout.Ajax.UI.ProgressBar', Obout.Ajax.UI.ControlBase)", scripts);
            Assert.Contains("this._format.replace(/\\b[dcm]\\b/g,", scripts);
        }

        [Fact]
        public void SmartImageServesBytesFilledAndAUrlFittedThroughTheSession()
        {
            b.Get("SmartImage/Default.aspx");
            var fromBytes = Match("id=\"\\w+_FromBytes\"[^>]* src=\"([^\"]+)\"");
            var fromUrl = Match("id=\"\\w+_FromUrl\"[^>]* src=\"([^\"]+)\"");
            Assert.Contains("/SmartImage/Default.aspx?oboutsmiguid=", fromBytes);
            Assert.Contains("/SmartImage/OboutSmartImageHandler.ashx?oboutsmiguid=", fromUrl);
            Assert.Equal(new Size(60, 60), ImageSize(fromBytes));
            Assert.Equal(new Size(50, 25), ImageSize(fromUrl));
            // the whole 120 x 60 sample (a yellow disc in the middle of blue) is squeezed in, not its left half cut out
            using (var image = new Bitmap(new MemoryStream(b.GetBytes(fromBytes, out _))))
            {
                Color middle = image.GetPixel(30, 30), right = image.GetPixel(57, 30);
                Assert.True(middle.R > middle.B && right.B > right.R, middle + " " + right);
            }
        }

        [Fact]
        public void SmartImageHandlerDrawsASessionLostImageOfTheAskedSizeEvenTooSmallForItsText()
        {
            Assert.Equal(new Size(8, 6), ImageSize("SmartImage/OboutSmartImageHandler.ashx?oboutsmiguid=lost&width=8&height=6"));
        }

        [Fact]
        public void CaptchaServesItsCodeAsJpegAndWaveAndTheValidatorAcceptsOnlyThatCode()
        {
            b.Get("Captcha/Default.aspx");
            var css = Match("<link href=\"(/WebResource.axd[^\"]+)\"");
            var src = Match("<img id=\"\\w+_Captcha1\" src=\"([^\"]+)\"");
            Assert.Equal(new Size(200, 40), ImageSize(src));
            Assert.Equal(new Size(200, 40), ImageSize(src.Replace("Default.aspx", "OboutCaptchaHandler.ashx")));
            var code = CodeFromSound(src);
            Assert.Equal(6, code.Length);
            Assert.Contains(".oaui_captchaprogresslayer", b.Get(css));

            b.Get("Captcha/Default.aspx");
            var answer = Match("name=\"([^\"]+Answer)\"");
            var check = Match("name=\"([^\"]+Check)\"");
            code = CodeFromSound(Match("<img id=\"\\w+_Captcha1\" src=\"([^\"]+)\""));
            Assert.Contains("Correct.", b.Post("Captcha/Default.aspx", answer, code.ToLower(), check, "Check"));
            Assert.DoesNotContain("Wrong code.", b.Html);
            foreach (var wrong in new[] { code, "" }) // the code of the image before: it was replaced
            {
                b.Post("Captcha/Default.aspx", answer, wrong, check, "Check");
                Assert.Contains("Wrong code.", b.Html);
                Assert.DoesNotContain("Correct.", b.Html);
            }
        }

        [Fact]
        public void CaptchaDrawsSessionLostEvenInAVeryNarrowImage()
        {
            Assert.Equal(new Size(1, 40), ImageSize("Captcha/OboutCaptchaHandler.ashx?oboutcaptchaguid=1&width=1&height=40"));
        }

        [Fact]
        public void CaptchaCallbacksRunItsClientMethodsWithItsClientState()
        {
            b.Get("Captcha/Default.aspx");
            var target = Match("\"callbackID\":\"([^\"]+)\"");
            var guid = Match("name=\"_CurrentGuid_\\w+\" id=\"[^\"]+\" value=\"(\\d+)\"");
            var stateField = Match("name=\"(\\w+_ClientState)\"");
            var state = b.Hidden()[stateField];
            var page = b.Html;

            var reply = b.Callback("Captcha/Default.aspx", target, "{\"name\":\"GetNewUrl\",\"args\":[\"" + guid + "\"]}");
            var url = Regex.Match(reply, "\"(/Captcha/Default.aspx\\?oboutcaptchaguid=(\\d+)&width=200&height=40)\"$");
            Assert.True(url.Success, reply);
            Assert.NotEqual(guid, url.Groups[2].Value);
            Assert.Equal(new Size(200, 40), ImageSize(url.Groups[1].Value));

            b.Html = page;
            Assert.EndsWith("|false", b.Callback("Captcha/Default.aspx", target, "{\"name\":\"TestTextCB\",\"args\":[\"?\",\"" + guid + "\"]}"));
            b.Html = page;
            // the client state is the server's: a width the client writes into it is not taken
            Assert.Matches("&width=200&height=40\"$", b.Callback("Captcha/Default.aspx", target,
                "{\"name\":\"GetNewUrl\",\"args\":[\"" + guid + "\"]}", stateField, state.Replace("\"Width\":200", "\"Width\":77")));
            b.Html = page;
            Assert.StartsWith("e", b.Callback("Captcha/Default.aspx", target, "{\"name\":\"GenerateNewGuid\",\"args\":[]}"));
            Assert.Contains("no client callback method 'GenerateNewGuid'", b.Html);
        }

        [Fact]
        public void FileUploadTakesFilesAsTheClientSendsThemAndSavesThemOnPostback()
        {
            var uploads = Path.Combine(SiteFixture.Repo, "001_WebApplication1/FileUpload/Uploads");
            b.Get("FileUpload/Default.aspx");
            Assert.Matches("<input id=\"\\w+\" type=\"file\"", b.Html);
            Assert.Contains("\"invalidFileSizeMessage\":\"Invalid file (%n) size", b.Html);
            var button = Match("background:url\\(&#39;(http[^&]+&amp;[^)]+)&#39;\\)");
            Assert.Contains("oboutfileupload_image=Browse", button);
            Assert.Equal(22, ImageSize(button).Height);

            b.Get("FileUpload/Default.aspx");
            var transfer = Match("\"transferUrl\":\"(oboutfileupload_control=[^\"]+)\"");
            var guid = Match("name=\"_GuidElement_\\w+\" id=\"[^\"]+\" value=\"(\\d+)\"");
            var send = Match("name=\"([^\"]+Send)\"");
            var page = b.Html;
            var request = new HttpRequestMessage(HttpMethod.Post, "FileUpload/FileUploadHandler.ashx?" + transfer) { Content = new StringContent("text a") };
            request.Headers.Add("X-File-Name", "a.txt");
            request.Headers.Add("X-File-Type", "text/plain");
            request.Headers.Add("X-File-Guid", "0$" + guid);
            b.Send(request);
            Assert.Equal(guid, b.Html);
            b.Html = page;
            Assert.Equal(guid, b.PostFile("FileUpload/Default.aspx?" + transfer, "file", "b.exe", new byte[] { 1, 2, 3 }, "X-File-Guid", "1$" + guid));

            b.Html = page;
            try
            {
                b.Post("FileUpload/Default.aspx", send, "Send");
                Assert.Contains("a.txt (6 bytes) b.exe (3 bytes)", b.Html);
                Assert.Equal("text a", File.ReadAllText(Path.Combine(uploads, "saved_a.txt")));
                Assert.False(File.Exists(Path.Combine(uploads, "saved_b.exe")) || File.Exists(Path.Combine(uploads, "b.exe")));
            }
            finally
            {
                foreach (var f in Directory.GetFiles(uploads, "saved_*")) File.Delete(f);
            }
        }
    }
}
