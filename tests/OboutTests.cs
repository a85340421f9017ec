using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The launcher (011) as its user starts it (README): mono on a copy of the built site root, on the test
    /// run's X display (xvfb-run), with the stand-ins of stubs/; its window is driven with xdotool.
    /// </summary>
    public class OboutTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "launcher." + Guid.NewGuid().ToString("N"));
        readonly string site, home;
        readonly StringBuilder output = new StringBuilder();
        Process app;

        public OboutTests()
        {
            site = Path.Combine(dir, "site");
            home = Path.Combine(dir, "home");
            Directory.CreateDirectory(Path.Combine(home, "Visual Studio 2010"));
            Run("cp", "-r \"" + Path.Combine(SiteFixture.Repo, "001_WebApplication1") + "\" \"" + site + "\"");
        }

        void Start(bool visualStudio = true)
        {
            Assert.False(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")), "the launcher tests need an X display: run them under xvfb-run");
            var stubs = Path.Combine(SiteFixture.Repo, "stubs");
            var si = new ProcessStartInfo("setsid", "mono obout_Utility.exe")
            { WorkingDirectory = site, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            si.EnvironmentVariables["HOME"] = home;
            si.EnvironmentVariables["MONO_IOMAP"] = "all";
            si.EnvironmentVariables["CommonProgramFiles"] = stubs;
            si.EnvironmentVariables["PATH"] = Path.Combine(stubs, "browser") + ":" + Environment.GetEnvironmentVariable("PATH");
            si.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.Combine(stubs, "VisualStudio", "bin");
            if (visualStudio) si.EnvironmentVariables["MONO_PATH"] = Path.Combine(stubs, "VisualStudio", "bin");
            else si.EnvironmentVariables.Remove("MONO_PATH");
            app = new Process { StartInfo = si };
            app.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            app.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            app.Start();
            app.BeginOutputReadLine();
            app.BeginErrorReadLine();
        }

        static string Run(string file, string args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true });
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text.Trim();
        }

        string Output() { lock (output) return output.ToString(); }

        void WaitUntil(Func<bool> done, string what, int seconds = 60)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(200))
                if (DateTime.Now > end) throw new TimeoutException("waited for " + what + "; the launcher wrote:\n" + Output());
        }

        /// <summary>The X window named by the pattern (Mono names each control's window after its text).</summary>
        string Window(string name)
        {
            string id = "";
            WaitUntil(() => (id = Run("xdotool", "search --onlyvisible --name \"" + name + "\"")) != "", "a window " + name);
            return id.Split('\n')[0];
        }

        void Click(string name) => Run("xdotool", "mousemove --window " + Window(name) + " 10 6 click 1");

        string ExamplesXml() => File.ReadAllText(Path.Combine(site, "examples.xml"));

        [Fact]
        public void StartTakesTheTitleFromExamplesXmlAndWritesItsFolderThere()
        {
            Start();
            Window("^Control examples$");
            Assert.Contains(">" + site + "<", ExamplesXml());
        }

        [Fact]
        public void RunExamplesServesItsFolderOnTheChosenPortAndOpensDefaultAspx()
        {
            Start();
            Click("^Run examples");
            WaitUntil(() => Output().Contains("xdg-open "), "the browser");
            var url = Regex.Match(Output(), @"xdg-open (http://localhost:(\d+)/Default\.aspx)");
            Assert.True(url.Success, Output());
            Assert.Contains("serving " + site + " on http://127.0.0.1:" + url.Groups[2].Value + "/", Output());
            Assert.Equal("<path>" + site + "</path>", ExamplesXml().Substring(ExamplesXml().IndexOf("<path>")));
            var http = new HttpClient();
            string page = "";
            WaitUntil(() => { try { page = http.GetStringAsync(url.Groups[1].Value).Result; } catch (Exception) { } return page.Contains("form1"); }, "the site", 120);
        }

        [Fact]
        public void ToolboxInstallCopiesTheDllsAndReplacesTheTabInVisualStudio()
        {
            Start();
            Click("^Install controls");
            Window("^Obout Software Inc$");
            Click("^OK$");
            WaitUntil(() => Output().Contains("Quit()"), "the install");
            Window("^Obout Software Inc$");
            Assert.Equal("", Run("xdotool", "search --name \"^Installation Aborted$\""));
            Assert.Contains("Item(Control examples)\nVisualStudio.DTE.10.0: Activate()\nVisualStudio.DTE.10.0: Activate()\nVisualStudio.DTE.10.0: ExecuteCommand(Tools.DeleteTab, )\nVisualStudio.DTE.10.0: ExecuteCommand(Tools.InstallCommunityControls, )", Output());
            var copied = Directory.GetFiles(Path.Combine(home, "Visual Studio 2010", "Controls", "Control examples"));
            var dlls = Directory.GetFiles(Path.Combine(site, "bin"), "obout*.dll");
            Assert.NotEmpty(dlls);
            Assert.Equal(dlls.Select(Path.GetFileName).OrderBy(n => n), copied.Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void ToolboxInstallReportsWhenNoVisualStudioCanBeCreated()
        {
            Start(visualStudio: false);
            Click("^Install controls");
            Window("^Obout Software Inc$");
            Click("^OK$");
            Window("^Installation Aborted$");
            Assert.DoesNotContain("VisualStudio.DTE", Output());
            Assert.False(Directory.Exists(Path.Combine(home, "Visual Studio 2010", "Controls")));
        }

        [Fact]
        public void LinkHandsItsUrlToXdgOpen()
        {
            Start();
            Click("^obout\\.example$");
            WaitUntil(() => Output().Contains("xdg-open http://www.obout.example"), "the browser");
        }

        public void Dispose()
        {
            try { Process.Start("kill", "-s TERM -- -" + app.Id).WaitForExit(); app.WaitForExit(10000); } catch (Exception) { }
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }
    }
}
