using System.Web.UI;

[assembly: WebResource("DrameTec.Scheduler.scripts.common.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.scheduler.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.main.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.header.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.days.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.month.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.agenda.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.settings.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.smallcalendar.min.js", "text/javascript")]
[assembly: WebResource("DrameTec.Scheduler.scripts.createevent.min.js", "text/javascript")]
