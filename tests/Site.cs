using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>Starts the site with the README's start script on a free loopback port, once for all tests.</summary>
    public sealed class SiteFixture : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public readonly string BaseUrl;
        readonly Process server;
        readonly string copy;

        public SiteFixture() : this(false) { }

        /// <summary>With <paramref name="fresh"/>, another site, on a copy of the site root (servers of one root share
        /// its compiled pages, and one that stops deletes them): a fresh application beside the shared one.</summary>
        internal SiteFixture(bool fresh)
        {
            var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            if (fresh)
            {
                copy = Path.Combine(Path.GetTempPath(), "site." + Guid.NewGuid().ToString("N"));
                Process.Start("cp", "-r \"" + Path.Combine(Repo, "001_WebApplication1") + "\" \"" + copy + "\"").WaitForExit();
            }
            var start = new ProcessStartInfo("bash", "start-site.sh " + port + (fresh ? " \"" + copy + "\"" : "")) { WorkingDirectory = Repo, UseShellExecute = false };
            start.EnvironmentVariables["SITE_WATCH_PID"] = Process.GetCurrentProcess().Id.ToString();
            server = Process.Start(start);
            for (int i = 0; i < 120; i++)
            {
                try { if (new Browser(this).Get("Default.aspx").Contains("form1")) return; } catch (Exception) { }
                Thread.Sleep(1000);
            }
            throw new Exception("the site did not start");
        }

        static string FindRepo()
        {
            var d = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(d, "start-site.sh"))) d = Path.GetDirectoryName(d.TrimEnd('/'));
            return d;
        }

        public void Dispose()
        {
            try { Process.Start("kill", "-TERM " + server.Id).WaitForExit(); server.WaitForExit(10000); } catch (Exception) { }
            try { if (copy != null) Directory.Delete(copy, true); } catch (Exception) { }
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>A browser's side of the conversation: cookies, form fields, full and partial postbacks.</summary>
    public class Browser
    {
        readonly HttpClient http;
        public string Html = "";

        public Browser(SiteFixture site)
        {
            http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            { BaseAddress = new Uri(site.BaseUrl), Timeout = TimeSpan.FromMinutes(5) };
        }

        public HttpResponseMessage Send(HttpRequestMessage req)
        {
            var res = http.SendAsync(req).Result;
            Html = res.Content.ReadAsStringAsync().Result;
            return res;
        }

        public string Get(string path) { Send(new HttpRequestMessage(HttpMethod.Get, path)); return Html; }

        /// <summary>A GET of binary content (images, sounds, files).</summary>
        public byte[] GetBytes(string path, out string contentType)
        {
            var res = http.GetAsync(path).Result;
            contentType = res.Content.Headers.ContentType?.MediaType;
            return res.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>The hidden fields of the page last loaded (view state, event validation, ...).</summary>
        public Dictionary<string, string> Hidden()
        {
            var d = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                d[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (Match m in Regex.Matches(Html, @"\|hiddenField\|([^|]*)\|([^|]*)\|"))
                d[m.Groups[1].Value] = m.Groups[2].Value;
            return d;
        }

        /// <summary>A full postback of the last page, with its hidden fields and the given ones.</summary>
        public string Post(string path, params string[] fields) => PostForm(path, false, fields);

        /// <summary>An UpdatePanel partial postback, as ASP.NET AJAX sends it.</summary>
        public string AsyncPost(string path, string scriptManager, string target, params string[] fields)
            => PostForm(path, true, new[] { scriptManager, target, "__ASYNCPOST", "true" }.Concat(fields).ToArray());

        /// <summary>A client callback (WebForm_DoCallback) to the control with the given UniqueID, with the page's fields.</summary>
        public string Callback(string path, string target, string argument, params string[] fields)
            => PostForm(path, false, new[] { "__CALLBACKID", target, "__CALLBACKPARAM", argument }.Concat(fields).ToArray());

        /// <summary>A multipart form post of the last page's hidden fields, the given fields and one file.</summary>
        public string PostFile(string path, string fileField, string fileName, byte[] data, params string[] fields)
        {
            var d = Hidden();
            for (int i = 0; i < fields.Length; i += 2) d[fields[i]] = fields[i + 1];
            var content = new MultipartFormDataContent();
            foreach (var kv in d) content.Add(new StringContent(kv.Value), kv.Key);
            var file = new ByteArrayContent(data);
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            content.Add(file, fileField, fileName);
            Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = content });
            return Html;
        }

        string PostForm(string path, bool async, string[] fields)
        {
            var d = Hidden();
            for (int i = 0; i < fields.Length; i += 2) d[fields[i]] = fields[i + 1];
            var req = new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(d) };
            if (async) req.Headers.Add("X-MicrosoftAjax", "Delta=true");
            Send(req);
            return Html;
        }
    }
}
