/*
 * Holds one scheduled event and saves or deletes it through the scheduler's events data source.
 * The text setters turn null into an empty string, so Subject, Place and Description are never
 * null. The scheduler attaches itself and the stored ID through one of the Commit overloads; until
 * then Save and Delete return false. Save writes every field into the update parameters, but runs
 * the update only when the event's UserID matches the user ID set on the user settings data
 * source's select parameters.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace DrameTec.Scheduler
{
    [ToolboxItem(false)]
    public class Event
    {
        private Scheduler scheduler;
        private int DataID;
        private string DataUserID;
        private string DataSubject = "";
        private string DataPlace = "";
        private DateTime DataStartTime;
        private DateTime DataEndTime;
        private string DataDescription = "";
        private int DataCategoryID;
        private bool DataIsEditable = true;

        public Event() { }
        
        /// <summary>
        /// Goes through the property setters, so null text arguments become empty strings here too.
        /// </summary>
        public Event(string subject, DateTime start, DateTime end, string place, string description, int categoryid, string userId)
        {
            this.Subject = subject;
            this.StartTime = start;
            this.EndTime = end;
            this.Place = place;
            this.Description = description;
            this.CategoryID = categoryid;
            this.UserID = userId;
        }

        public int ID { get { return this.DataID; } }
        public string UserID { get { return this.DataUserID; } set { this.DataUserID = value; } }
        public string Subject
        {
            get { return this.DataSubject; }
            // Null is stored as an empty string, so later string use such as the update parameters
            // always sees text.
            set { this.DataSubject = (value == null ? "" : value); }
        }
        public string Place
        {
            get { return this.DataPlace; }
            set { this.DataPlace = (value == null ? "" : value); }
        }
        public DateTime StartTime
        {
            get { return this.DataStartTime; }
            set { this.DataStartTime = value; }
        }
        public DateTime EndTime
        {
            get { return this.DataEndTime; }
            set { this.DataEndTime = value; }
        }
        public string Description
        {
            get { return this.DataDescription; }
            set { this.DataDescription = (value == null ? "" : value); }
        }
        public int CategoryID
        {
            get { return this.DataCategoryID; }
            set { this.DataCategoryID = value; }
        }
        public bool IsEditable
        {
            get { return this.DataIsEditable; }
            set { this.DataIsEditable = value; }
        }

        /// <summary>
        /// Copies the editable data only. The copy has ID 0, no scheduler and IsEditable back at
        /// true, so it cannot be saved or deleted until it is committed.
        /// </summary>
        public Event Clone()
        {
            return new Event(this.Subject,this.StartTime,this.EndTime,
                this.Place,this.Description,this.CategoryID,this.UserID);
        }
        /// <summary>
        /// Keeps the existing UserID, for events whose owner was set when they were built; the
        /// other overload replaces it as well.
        /// </summary>
        internal void Commit(Scheduler s, int id)
        {
            this.scheduler = s;
            this.DataID = id;
        }
        internal void Commit(Scheduler s, int id, string userid)
        {
            this.scheduler = s;
            this.DataID = id;
            this.DataUserID = userid;
        }

        public bool Save()
        {
            if (scheduler != null && scheduler.succeedInitDatabase)
            {
                // All eight parameters are filled before the owner check, so they remain set on
                // the data source even when the update is skipped. The dates go through
                // DateTime.ToString, which follows the current culture.
                scheduler.EventsDataSource.UpdateParameters["ID"].DefaultValue = this.ID.ToString();
                scheduler.EventsDataSource.UpdateParameters["UserID"].DefaultValue = this.UserID.ToString();
                scheduler.EventsDataSource.UpdateParameters["Subject"].DefaultValue = this.Subject;
                scheduler.EventsDataSource.UpdateParameters["StartTime"].DefaultValue = this.StartTime.ToString();
                scheduler.EventsDataSource.UpdateParameters["EndTime"].DefaultValue = this.EndTime.ToString();
                scheduler.EventsDataSource.UpdateParameters["Place"].DefaultValue = this.Place;
                scheduler.EventsDataSource.UpdateParameters["Description"].DefaultValue = this.Description;
                scheduler.EventsDataSource.UpdateParameters["CategoryID"].DefaultValue = this.CategoryID.ToString();
                // Only the user named in the settings data source's UserID select parameter may
                // update. For any other owner nothing is written and false is returned. When the
                // update does run, true is returned whatever row count Update gives.
                if (this.UserID.ToString().Equals(scheduler.UserSettingsDataSource.SelectParameters["UserID"].DefaultValue))
                {
                    scheduler.EventsDataSource.Update();
                    return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Passes both ID and UserID to the delete, and returns true whenever Delete has been
        /// called, whatever its row count.
        /// </summary>
        public bool Delete()
        {
            if (scheduler != null && scheduler.succeedInitDatabase)
            {
                scheduler.EventsDataSource.DeleteParameters["ID"].DefaultValue = this.ID.ToString();
                scheduler.EventsDataSource.DeleteParameters["UserID"].DefaultValue = this.UserID.ToString();
                scheduler.EventsDataSource.Delete();
                return true;
            }
            else
                return false;
        }      
    }
}
