using System;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using DrameTec.Scheduler;
using Xunit;

namespace Tests
{
    /// <summary>The Scheduler example page, its templates and its callback, over HTTP.</summary>
    [Collection("site")]
    public class SchedulerPageTests
    {
        const string Page = "Scheduler/Default.aspx", Target = "ctl00$ContentPlaceHolder1$Scheduler1";
        readonly Browser b;
        readonly string viewState;
        // a time of its own for each run: the page refuses overlapping events
        readonly DateTime when = new DateTime(2200, 1, 1).AddHours(new Random().Next(1, 500000));

        public SchedulerPageTests(SiteFixture site)
        {
            b = new Browser(site);
            b.Get(Page);
            viewState = b.Hidden()["__VIEWSTATE"];
        }

        string Call(string xml) => b.Callback(Page, Target, xml, "__VIEWSTATE", viewState);

        string Change(string type, string id, string subject) => Call("[request rid=\"1\" type=\"" + type + "\"][event id=\"" + id + "\" Subject=\"" + subject
            + "\" StartTime=\"" + when.ToString("s") + "\" EndTime=\"" + when.AddHours(1).ToString("s") + "\" Place=\"\" Description=\"d\" CategoryID=\"0\"/][/request]");

        string Load() => Call("[request rid=\"2\" type=\"EventsLoad\" start=\"" + when.ToString("s") + "\" end=\"" + when.AddDays(1).ToString("s") + "\" note=\"{1}\"/]");

        string Init() => Call("[request rid=\"3\" type=\"Init\" start=\"2200-01-01T00:00:00\" end=\"2200-02-01T00:00:00\"/]");

        // the scripts a page names (WebResource.axd), each served as JavaScript
        void ScriptsServed(string html, int count)
        {
            var srcs = Regex.Matches(html, "src=['\"]/(WebResource.axd[^'\"]*)['\"]");
            Assert.Equal(count, srcs.Count);
            foreach (Match m in srcs)
            {
                Assert.NotEmpty(b.GetBytes(System.Net.WebUtility.HtmlDecode(m.Groups[1].Value), out var type));
                Assert.Equal("text/javascript", type);
            }
        }

        [Fact]
        public void PageRendersTheIframeAndEveryTemplateServesItsScripts()
        {
            Assert.Contains("<iframe id='Scheduler1'", b.Html);
            Assert.Contains("new Scheduler('Scheduler1','/Scheduler/styles/default'", b.Html);
            ScriptsServed(b.Html, 3); // the page's callback script, then common and scheduler
            Assert.Contains("window.schedulerID='Scheduler1';schedulerHeight=560;", b.Get("Scheduler/styles/default/Main.aspx?id=Scheduler1&height=560"));
            foreach (var name in new[] { "Main", "Header", "Days", "Month", "Agenda", "Settings", "SmallCalendar", "CreateEvent" })
                ScriptsServed(b.Get("Scheduler/styles/default/" + name + ".aspx?height=100"), 2);
        }

        [Fact]
        public void TemplatesWithoutAHeightWriteAWholeScript()
        {
            Assert.Contains("<script type='text/javascript'></script>", b.Get("Scheduler/styles/default/SmallCalendar.aspx"));
            Assert.Contains("window.schedulerID='Scheduler1';</script>", b.Get("Scheduler/styles/default/Main.aspx?id=Scheduler1"));
        }

        [Fact]
        public void CallbackCreatesLoadsUpdatesAndDeletesEvents()
        {
            var subject = "t" + Guid.NewGuid().ToString("N");
            var id = Regex.Match(Change("CreateEvent", "0", subject + " &#91;a&#93; {0}"), "<event id='(\\d+)'").Groups[1].Value;
            Assert.Contains("Subject='" + subject + " [a] {0}'", Load());
            Assert.Contains("Subject='" + subject + "b'", Change("UpdateEvent", id, subject + "b"));
            Assert.Contains("<setting key='DefaultView'", Init());
            Change("DeleteEvent", id, "");
            Assert.DoesNotContain(subject, Load());
        }

        [Fact]
        public void CallbackKeepsCategoriesAndSettings()
        {
            var name = "c" + Guid.NewGuid().ToString("N");
            var id = Regex.Match(Call("[request rid=\"4\" type=\"CreateCategory\"][category id=\"0\" Name=\"" + name + "\" Show=\"true\" Theme=\"red\"/][/request]"), "<category id='(\\d+)'").Groups[1].Value;
            Call("[request rid=\"5\" type=\"UpdateCategories\"][category id=\"" + id + "\" Name=\"" + name + "x\" Show=\"false\" Theme=\"blue\"/][/request]");
            Assert.Contains("<category id='" + id + "' Name='" + name + "x' Show='False' Theme='blue'>", Init());
            Call("[request rid=\"6\" type=\"DeleteCategory\"][category id=\"" + id + "\"/][/request]");
            Assert.DoesNotContain(name, Init());

            var old = Regex.Match(b.Html, "key='CustomViewDayNumber' value='(\\d+)'").Groups[1].Value;
            Call("[request rid=\"7\" type=\"UpdateSettings\"][setting key=\"CustomViewDayNumber\" value=\"9\"/][/request]");
            Assert.Contains("<setting key='CustomViewDayNumber' value='9'/>", Init());
            Call("[request rid=\"8\" type=\"UpdateSettings\"][setting key=\"CustomViewDayNumber\" value=\"" + old + "\"/][/request]");
        }
    }

    /// <summary>The control's server API and callback rules, by calls, each test on a temporary SQLite file.</summary>
    public class SchedulerApiTests : IDisposable
    {
        readonly string db = Path.GetTempFileName();
        readonly Scheduler s = new Scheduler { ID = "S1" };
        readonly HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        static readonly DateTime Ten = new DateTime(2030, 5, 6, 10, 0, 0);

        public SchedulerApiTests()
        {
            using (var c = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            {
                c.ConnectionString = "Data Source=" + db;
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = File.ReadAllText(Path.Combine(SiteFixture.Repo, "001_WebApplication1/App_Data/Scheduler.sql"));
                cmd.ExecuteNonQuery();
            }
            new Page().Controls.Add(s); // before any HttpContext.Current: Mono's Page reads a site's config then
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            s.ProviderName = "Mono.Data.Sqlite";
            s.ConnectionString = "Data Source=" + db;
            s.EventsTableName = "Events";
            s.CategoriesTableName = "Categories";
            s.UserSettingsTableName = "UserSettings";
            s.newUser(new UserSettings { UserID = "5" });
            Assert.True(Login());
        }

        public void Dispose() => File.Delete(db);

        // Login keeps the user in the page's session, so it needs a request of its own
        bool Login()
        {
            HttpContext.Current = context;
            try { return s.Login("5"); }
            finally { HttpContext.Current = null; }
        }

        string Call(string xml)
        {
            s.RaiseCallbackEvent(xml);
            return s.GetCallbackResult();
        }

        string Create(DateTime start, int hours = 1) => Call("[r rid='1' type='CreateEvent'][event Subject='new' StartTime='" + start.ToString("s") + "' EndTime='"
            + start.AddHours(hours).ToString("s") + "' Place='' Description='' CategoryID='0'/][/r]");

        [Fact]
        public void ServerApiStoresWhatTheCallbackReads()
        {
            var ev = s.addEvent(new Event("Lunch", Ten, Ten.AddHours(1), "Hall", "with Ann", 0, "5"));
            var cat = s.addCategory(new Category("Work", true, "red"));
            ev.Subject = "Late lunch";
            Assert.True(ev.Save());
            cat.Name = "Job";
            Assert.True(cat.Save());
            s.getUserSettings().CustomViewDayNumber = 6;
            Assert.True(s.getUserSettings().Save());

            Assert.Equal("Late lunch", s.getEvent(ev.ID).Subject);
            Assert.Equal(new[] { "Late lunch" }, Array.ConvertAll(s.getEvents(Ten.Date, Ten.Date.AddDays(1)), e => e.Subject));
            Assert.Equal("Job", s.getCategory(cat.ID).Name);
            Assert.True(Login());
            var init = Call("[r rid='1' type='Init' start='2030-05-01T00:00:00' end='2030-06-01T00:00:00'/]");
            Assert.Contains("<setting key='CustomViewDayNumber' value='6'/>", init);
            Assert.Contains("<event id='" + ev.ID + "' Subject='Late lunch' StartTime='" + Ten + "'", init);
            Assert.Contains("<category id='" + cat.ID + "' Name='Job' Show='True' Theme='red'>", init);

            Assert.True(ev.Delete() && cat.Delete());
            Assert.Empty(s.getEvents(Ten.Date, Ten.Date.AddDays(1)));
            Assert.Empty(s.getCategories());
        }

        [Fact]
        public void SaveAndDeleteReportFailureWhenNothingWasStored()
        {
            var cat = s.addCategory(new Category("Work", true, "red"));
            Assert.True(cat.Delete());
            Assert.False(cat.Delete()); // its row is gone
            var ev = s.addEvent(new Event("Lunch", Ten, Ten.AddHours(1), "", "", 0, "5"));
            ev.UserID = "6"; // another user's event: not updated
            Assert.False(ev.Save());
        }

        [Fact]
        public void BeforeHandlersCancelAndOverlapsAreRefused()
        {
            s.BeforeCreateEvent += (o, e) => e.CreateEventCancel = e.CreatedEvent.StartTime.Hour == 8;
            Assert.Contains("Create Event cancel", Create(Ten.AddHours(-2)));
            var id = s.addEvent(new Event("kept", Ten, Ten.AddHours(1), "", "", 0, "5")).ID;

            s.AllowOverLappingEvents = false;
            Assert.Contains("Overlapping events are prohibited", Create(Ten.AddMinutes(30)));
            Assert.Contains("Overlapping events are prohibited", Create(Ten.AddHours(-1), 3)); // around it
            Assert.Contains("<event id=", Create(Ten.AddHours(1)));

            s.BeforeUpdateEvent += (o, e) => e.UpdateEventCancel = true;
            Assert.Contains("Subject='kept'", Call("[r rid='2' type='UpdateEvent'][event id='" + id + "' Subject='changed' StartTime='" + Ten.ToString("s")
                + "' EndTime='" + Ten.AddMinutes(10).ToString("s") + "' Place='' Description='' CategoryID='0'/][/r]"));
            s.BeforeDeleteEvent += (o, e) => e.DeleteEventCancel = true;
            Assert.Contains("Event delete cancel", Call("[r rid='3' type='DeleteEvent'][event id='" + id + "'/][/r]"));
            Assert.Equal(new[] { "kept", "new" }, Array.ConvertAll(s.getEvents(Ten.Date, Ten.Date.AddDays(1)), e => e.Subject));
        }

        [Fact]
        public void DeleteCategoryEventCarriesTheDeletedCategory()
        {
            var id = s.addCategory(new Category("Home", true, "")).ID;
            Category deleted = null;
            s.DeleteCategory += (o, e) => deleted = e.DeletedCategory;
            Assert.Contains("<category id='" + id + "' >", Call("[r rid='1' type='DeleteCategory'][category id='" + id + "'/][/r]"));
            Assert.Equal(id, deleted.ID);
            Assert.Equal("Home", deleted.Name);
            Assert.Empty(s.getCategories());
        }
    }
}
