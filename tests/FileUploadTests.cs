using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using DrameTec.FileUpload;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 007. The trial check reports the trial as ended, so over HTTP the module stays out of the way and
    /// the control shows its notice (job 1); the code behind the check is run here through the module's and
    /// handler's own methods, in this process (jobs 2-4).
    /// </summary>
    [Collection("site")]
    public class FileUploadTests : IDisposable
    {
        readonly Browser b;
        readonly string temp = Path.Combine(Path.GetTempPath(), "fileupload-tests-" + Guid.NewGuid().ToString("N"));

        public FileUploadTests(SiteFixture site)
        {
            b = new Browser(site);
            Directory.CreateDirectory(temp);
            Setting("DrameTec.FileUpload.TempFolder", temp);
            Setting("DrameTec.FileUpload.WebGarden", null);
        }

        public void Dispose()
        {
            Setting("DrameTec.FileUpload.TempFolder", null);
            Setting("DrameTec.FileUpload.WebGarden", null);
            Directory.Delete(temp, true);
        }

        // the module reads its settings from appSettings; in this process that is the test host's (made writable here)
        static void Setting(string name, string value)
        {
            var settings = (NameValueCollection)ConfigurationManager.GetSection("appSettings");
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false);
            if (value == null) settings.Remove(name); else settings[name] = value;
        }

        const string Boundary = "----TestBoundary";

        // a multipart body as browsers send it; parts are (name, file name or null, content)
        static byte[] Body(params string[][] parts)
        {
            var s = new StringBuilder();
            foreach (var p in parts)
                s.Append("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + p[0] + "\"" +
                    (p[1] == null ? "" : "; filename=\"" + p[1] + "\"\r\nContent-Type: application/octet-stream") + "\r\n\r\n" + p[2] + "\r\n");
            return Encoding.ASCII.GetBytes(s + "--" + Boundary + "--\r\n");
        }

        static AllowedFileFormats Formats(params object[] extAndMax)
        {
            var afs = new AllowedFileFormats();
            for (int i = 0; i < extAndMax.Length; i += 2) afs.Add(new Format { Ext = (string)extAndMax[i], MaxByteSize = (long)extAndMax[i + 1] });
            return afs;
        }

        /// <summary>A POST of a multipart body as a host hands it to ASP.NET: preloaded whole, or read in pieces.</summary>
        class UploadRequest : SimpleWorkerRequest
        {
            readonly byte[] body;
            readonly bool preloaded;
            int reads, position;
            public Action OnSecondRead;

            public UploadRequest(string query, byte[] body, bool preloaded) : base("Default.aspx", query, TextWriter.Null)
            {
                this.body = body;
                this.preloaded = preloaded;
            }

            public override string GetHttpVerbName() => "POST";
            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentLength ? body.Length.ToString() :
                index == HeaderContentType ? "multipart/form-data; boundary=" + Boundary : base.GetKnownRequestHeader(index);
            public override byte[] GetPreloadedEntityBody() => preloaded ? body : null;
            public override bool IsEntireEntityBodyIsPreloaded() => preloaded;
            public override int ReadEntityBody(byte[] buffer, int size)
            {
                if (++reads == 2) { OnSecondRead?.Invoke(); return 0; }  // the client's next bytes are late
                int n = Math.Min(reads == 1 ? body.Length / 2 : size, body.Length - position);
                Array.Copy(body, position, buffer, 0, n);
                position += n;
                return n;
            }
        }

        static HttpApplication App(HttpWorkerRequest wr)
        {
            // Mono hands out app.Response (the module's error path) only once its application factory has started
            var factory = typeof(HttpApplication).Assembly.GetType("System.Web.HttpApplicationFactory");
            factory.GetField("app_start_needed", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(factory.GetField("theFactory", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), false);
            var app = new HttpApplication();
            typeof(HttpApplication).GetMethod("SetContext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, new object[] { new HttpContext(wr) });
            return app;
        }

        // the client's poll of the handler, with "&go=1" or "&cancel=1" as extra
        static string Poll(string key, string extra = "")
        {
            var output = new StringWriter();
            UploadProgressHandler.HandlePoll(new HttpContext(
                new HttpRequest("", "http://localhost/DrameTec.UploadProgressHandler.aspx", "DrameTecFileUploadSessionId=" + key + extra),
                new HttpResponse(output)));
            return output.ToString();
        }

        [Fact]
        public void ExpiredTrialShowsTheNoticeAndLeavesUploadsToThePage()
        {
            Assert.Contains("Evaluation has expired.", b.Get("FileUploadProgress/Default.aspx"));
            Assert.DoesNotContain("__DrameTecFileUploadKey__", b.Html);
            // with an upload key the module, were it running, would cut the file out (the key is unknown)
            b.PostFile("FileUploadProgress/Default.aspx?DrameTecFileUploadSessionId=1", "ctl00$ContentPlaceHolder1$File1", "a.bin", new byte[3000],
                "ctl00$ContentPlaceHolder1$Upload", "Upload");
            Assert.Contains("a.bin: 3000 bytes", b.Html);
        }

        [Fact]
        public void UploadIsParsedFilesWithinLimitsSavedAndOthersCutOut()
        {
            Setting("DrameTec.FileUpload.WebGarden", "false");  // memory store: the record stays readable after the module drops it
            string key = UploadProgressModule.GetAccessKey(Formats("txt", 10L, "bin", -1L), true, "");
            var record = UploadProgressModule.getKeyValue(key);
            var body = Body(new[] { "f", null, "hello" }, new[] { "a", "a.txt", "abcde" }, new[] { "b", "b.txt", new string('b', 20) },
                new[] { "c", "c.exe", "xyz" }, new[] { "g", null, "bye" });
            var app = App(new UploadRequest("DrameTecFileUploadSessionId=" + key + "&opera=1", body, true));

            new UploadProgressModule().do_request(app);

            Assert.Equal("a.txt/5\\nb.txt/20/10\\nc.exe/3/-2", record.UploadedList);
            Assert.Equal(body.Length, record.TotalSize);
            Assert.Equal("abcde", File.ReadAllText(Path.Combine(temp, "content_" + key + "_0.OboutUploadTemp")));
            Assert.Equal("a.txt", File.ReadAllText(Path.Combine(temp, "filename_" + key + "_0.OboutUploadTemp")));
            Assert.Single(Directory.GetFiles(temp, "content_*"));
            // the page gets the fields, without the cut-out files
            Assert.Equal("hello", app.Context.Request.Form["f"]);
            Assert.Equal("bye", app.Context.Request.Form["g"]);
            Assert.Empty(app.Context.Request.Files);
            Assert.Null(UploadProgressModule.getKeyValue(key));
        }

        [Fact]
        public void KeysAreIssuedStoredInMemoryOrFilesAndExpire()
        {
            foreach (var files in new[] { true, false })
            {
                Setting("DrameTec.FileUpload.WebGarden", files.ToString());
                string old = "page" + files, key = UploadProgressModule.GetAccessKey(Formats("txt", 10L), true, old);
                string other = UploadProgressModule.GetAccessKey(new AllowedFileFormats(), false, "");
                Assert.NotEqual(key, other);
                var record = UploadProgressModule.getKeyValue(key);
                Assert.True(record.CutAndSave);
                Assert.Equal("txt", record.Afs[0].Ext);
                Assert.Equal(10, record.Afs[0].MaxByteSize);
                Assert.True(UploadProgressModule.checkGuid(old));
                Assert.Equal(files, File.Exists(Path.Combine(temp, key + ".OboutUploadGuid")));

                if (files) File.SetLastWriteTime(Path.Combine(temp, key + ".OboutUploadGuid"), DateTime.Now.AddHours(-2));
                else record.Time = DateTime.Now.AddHours(-3);
                UploadProgressModule.GetAccessKey(new AllowedFileFormats(), false, "");  // a new key sweeps the old ones
                Assert.False(UploadProgressModule.checkGuid(old));
                Assert.NotNull(UploadProgressModule.getKeyValue(other));
            }
        }

        [Fact]
        public void AnErrorHeaderKeptInFilesStaysAsItWasWhenAPollStoresTheRecordAgain()
        {
            Setting("DrameTec.FileUpload.WebGarden", "true");
            string key = UploadProgressModule.GetAccessKey(new AllowedFileFormats(), false, "");
            var record = UploadProgressModule.getKeyValue(key);
            record.CurrentFileHeader = "Server generated the following exception:\n\nC:\\up \"a\"";
            UploadProgressModule.setKeyValue(key, record);
            Poll(key, "&go=1");  // reads the record and stores it again
            Assert.Equal(record.CurrentFileHeader, UploadProgressModule.getKeyValue(key).CurrentFileHeader);
            Assert.Contains("\"CurrentFileHeader\":\"Server generated the following exception:\\n\\nC:\\\\up \\\"a\\\"\",", Poll(key));
        }

        [Fact]
        public void PollAnswersProgressAndItsGoAndCancelReachTheModule()
        {
            // go: the module waits at the end of an upload until the client says go
            string key = UploadProgressModule.GetAccessKey(Formats("txt", -1L), false, "");
            var body = Body(new[] { "f", null, "" }, new[] { "a", "a.txt", "hello" });  // a page's form starts with its hidden fields
            var app = App(new UploadRequest("DrameTecFileUploadSessionId=" + key, body, true));
            Exception failed = null;
            var upload = new Thread(() => { try { new UploadProgressModule().do_request(app); } catch (Exception x) { failed = x; } });
            upload.Start();
            string answer = "";
            for (int i = 0; i < 100 && !answer.Contains("\"UploadedList\":\"a.txt/5\""); i++) { Thread.Sleep(100); answer = Poll(key); }
            Assert.Contains("\"TotalSize\":" + body.Length + ",\"CurrentSize\":" + body.Length, answer);
            Poll(key, "&go=1");
            Assert.True(upload.Join(20000));
            Assert.Null(failed);
            Assert.Equal(5, app.Context.Request.Files["a"].ContentLength);  // not cut: the page reads it from the replayed body
            Assert.Equal("{\"Lost\":true}", Poll(key));

            // cancel: the module stops reading the body and fails the request
            key = UploadProgressModule.GetAccessKey(Formats("txt", -1L), false, "");
            var slow = new UploadRequest("DrameTecFileUploadSessionId=" + key + "&opera=1",
                Body(new[] { "f", null, "" }, new[] { "a", "a.txt", new string('a', 100) }), false);
            slow.OnSecondRead = () => Poll(key, "&cancel=1");
            var e = Assert.Throws<HttpException>(() => new UploadProgressModule().do_request(App(slow)));
            Assert.Equal(413, e.GetHttpCode());
            Assert.Equal("OboutCancel", e.Message);
        }
    }
}
