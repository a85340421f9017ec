/*
 * Holds one user's display preferences in the raw forms they are stored in: integer codes, a "12h"
 * or "24h" string and an integer weekend flag. Typed properties translate these both ways.
 * Internal get and set methods let the scheduler read and write the raw codes directly. After
 * Commit attaches a scheduler and user ID, Save copies every stored value into the user settings
 * data source's update parameters and runs the update.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace DrameTec.Scheduler
{
    [ToolboxItem(false)]
    public class UserSettings
    {
        private Scheduler scheduler;
        private string DataUserID;
        private string DataLanguage = "";
        private float DataTimezone;
        private string DataDateFormat = "";
        private string DataTimeFormat = "";
        private int DataShowWeekend;
        private int DataWeekStart;
        /// <summary>
        /// Starts at 1, the Week code, so an unconfigured user opens in week view.
        /// </summary>
        private int DataDefaultView = 1;
        /// <summary>
        /// Number of days the custom view shows; no range is enforced here.
        /// </summary>
        private int DataCustomViewDayNumber = 4;
        /// <summary>
        /// Both bounds default to the construction time and can be changed only through the
        /// internal setters.
        /// </summary>
        private DateTime DataBoundStartDate = DateTime.Now;
        private DateTime DataBoundEndDate = DateTime.Now;
        private bool DataShowAllEvents;

        public string UserID { get { return this.DataUserID; } set { this.DataUserID = value; } }
        public DefaultViews DefaultView
        {
            get
            {
                // Codes 0 to 5 map in order to the views. Any other stored code reads back as
                // Week, without the stored value being changed.
                switch (this.DataDefaultView)
                {
                    case 0: return DefaultViews.Day;
                    case 1: return DefaultViews.Week;
                    case 2: return DefaultViews.Month;
                    case 3: return DefaultViews.CustomView;
                    case 4: return DefaultViews.Agenda;
                    case 5: return DefaultViews.Settings;
                    default: return DefaultViews.Week;
                }
            }
            set
            {
                switch (value)
                {
                    case DefaultViews.Day: this.DataDefaultView = 0; break;
                    case DefaultViews.Week: this.DataDefaultView = 1; break;
                    case DefaultViews.Month: this.DataDefaultView = 2; break;
                    case DefaultViews.CustomView: this.DataDefaultView = 3; break;
                    case DefaultViews.Agenda: this.DataDefaultView = 4; break;
                    case DefaultViews.Settings: this.DataDefaultView = 5; break;
                    // An enum value outside the six listed leaves the stored code unchanged.
                    default: break;
                }
            }
        }
        public int CustomViewDayNumber { get { return this.DataCustomViewDayNumber; } set { this.DataCustomViewDayNumber = value; } }
        public string Language { get { return this.DataLanguage; } set { this.DataLanguage = value; } }
        public float Timezone { get { return this.DataTimezone; } set { this.DataTimezone = value; } }
        public string DateFormat { get { return this.DataDateFormat; } set { this.DataDateFormat = value; } }
        public TimeFormats TimeFormat
        {
            get
            {
                // The default empty string, like any other unknown text, reads as 24-hour.
                switch (this.DataTimeFormat)
                {
                    case "12h": return TimeFormats.TwelveHours;
                    case "24h": return TimeFormats.TwentyFourHours;
                    default: return TimeFormats.TwentyFourHours;
                }
            }
            set
            {
                switch (value)
                {
                    case TimeFormats.TwelveHours: this.DataTimeFormat = "12h"; break;
                    case TimeFormats.TwentyFourHours: this.DataTimeFormat = "24h"; break;
                    // Unlisted values keep the previous text, so a format that was never set stays
                    // empty and Save writes an empty TimeFormat.
                    default: break;
                }
            }
        }
        public DayOfWeek WeekStart
        {
            get
            {
                // Codes follow DayOfWeek's own numbering, Sunday 0 through Saturday 6;
                // out-of-range codes read as Sunday.
                switch (this.DataWeekStart)
                {
                    case 0: return DayOfWeek.Sunday;
                    case 1: return DayOfWeek.Monday;
                    case 2: return DayOfWeek.Tuesday;
                    case 3: return DayOfWeek.Wednesday;
                    case 4: return DayOfWeek.Thursday;
                    case 5: return DayOfWeek.Friday;
                    case 6: return DayOfWeek.Saturday;
                    default: return DayOfWeek.Sunday;
                }
            }
            set
            {
                switch (value)
                {
                    case DayOfWeek.Sunday: this.DataWeekStart = 0; break;
                    case DayOfWeek.Monday: this.DataWeekStart = 1; break;
                    case DayOfWeek.Tuesday: this.DataWeekStart = 2; break;
                    case DayOfWeek.Wednesday: this.DataWeekStart = 3; break;
                    case DayOfWeek.Thursday: this.DataWeekStart = 4; break;
                    case DayOfWeek.Friday: this.DataWeekStart = 5; break;
                    case DayOfWeek.Saturday: this.DataWeekStart = 6; break;
                    default: break;
                }
            }
        }
        public bool ShowWeekend
        {
            // Stored as 0 or 1; on read, any non-zero integer counts as true.
            get { return Convert.ToBoolean(this.DataShowWeekend); }
            set { this.DataShowWeekend = Convert.ToInt32(value); }
        }
        public DateTime BoundStartDate { get { return this.DataBoundStartDate; } }
        public DateTime BoundEndDate { get { return this.DataBoundEndDate; } }
        public bool ShowAllEvents { get { return this.DataShowAllEvents; } set { this.DataShowAllEvents = value; } }

        /// <summary>
        /// Must run before Save; without it Save returns false.
        /// </summary>
        internal void Commit(Scheduler s, string userid)
        {
            this.scheduler = s;
            this.DataUserID = userid;
        }
        /// <summary>
        /// Writes the raw code unchecked, so a code such as 7 is kept and saved even though
        /// DefaultView reads it as Week.
        /// </summary>
        internal void setDefaultView(int code)
        {
            this.DataDefaultView = code;
        }
        internal int getDefaultView()
        {
            return this.DataDefaultView;
        }
        /// <summary>
        /// Also unchecked: a code of 9 would be saved as 9 and read as Sunday.
        /// </summary>
        internal void setWeekStart(int code)
        {
            this.DataWeekStart = code;
        }
        internal int getWeekStart()
        {
            return this.DataWeekStart;
        }
        internal int getShowWeekend()
        {
            return this.DataShowWeekend;
        }

        internal void setBoundStartDate(DateTime startDate)
        {
            DataBoundStartDate = startDate;
        }

        internal void setBoundEndDate(DateTime endDate)
        {
            DataBoundEndDate = endDate;
        }

        public bool Save()
        {
            if (scheduler != null && scheduler.succeedInitDatabase)
            {
                // All twelve parameters are set on every save, so unchanged fields are written
                // back too.
                scheduler.UserSettingsDataSource.UpdateParameters["UserID"].DefaultValue = this.DataUserID.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["Language"].DefaultValue = this.DataLanguage;
                // Timezone and the two bound dates are turned into text using the current
                // culture's formatting.
                scheduler.UserSettingsDataSource.UpdateParameters["Timezone"].DefaultValue = this.DataTimezone.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["DateFormat"].DefaultValue = this.DataDateFormat;
                scheduler.UserSettingsDataSource.UpdateParameters["TimeFormat"].DefaultValue = this.DataTimeFormat;
                scheduler.UserSettingsDataSource.UpdateParameters["ShowWeekend"].DefaultValue = this.DataShowWeekend.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["WeekStart"].DefaultValue = this.DataWeekStart.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["DefaultView"].DefaultValue = this.DataDefaultView.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["CustomViewDayNumber"].DefaultValue = this.DataCustomViewDayNumber.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["BoundStartDate"].DefaultValue = DataBoundStartDate.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["BoundEndDate"].DefaultValue = DataBoundEndDate.ToString();
                scheduler.UserSettingsDataSource.UpdateParameters["ShowAllEvents"].DefaultValue = DataShowAllEvents.ToString();
                int r = scheduler.UserSettingsDataSource.Update();

                // True only when the data source reports at least one affected row.
                if (r > 0) return true;
                else return false;
            }
            else
                return false;
        }
    }

}
