/*
 * Holds one category's name, visibility flag and theme, and writes changes back through the
 * scheduler's categories data source. A category built with a constructor has no scheduler, so
 * Save and Delete return false until the scheduler calls Commit. Commit also supplies the stored
 * ID and user ID. Save copies every field into the update parameters before calling Update, while
 * Delete needs only the ID.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace DrameTec.Scheduler
{
    [ToolboxItem(false)]
    public class Category
    {
        private Scheduler scheduler;
        private int DataID;
        private string DataUserID;
        private string DataName = "";
        private bool DataShow;
        private string DataTheme = "";

        public Category() { }

        public Category(string name, bool show, string theme)
        {
            this.Name = name;
            this.Show = show;
            this.Theme = theme;
        }

        /// <summary>
        /// ID and UserID have no public setters; they stay at 0 and null until Commit assigns them.
        /// </summary>
        public int ID { get { return this.DataID; } }
        public string UserID { get { return this.DataUserID; } }
        public string Name
        {
            get { return this.DataName; }
            set { this.DataName = value; }
        }
        public bool Show
        {
            get { return this.DataShow; }
            set { this.DataShow = value; }
        }
        public string Theme
        {
            get { return this.DataTheme; }
            set { this.DataTheme = value; }
        }

        /// <summary>
        /// Binds this category to the scheduler whose data sources Save and Delete use, and records
        /// the key values that the update and delete parameters need.
        /// </summary>
        internal void Commit(Scheduler s, int id, string userid)
        {
            this.scheduler = s;
            this.DataUserID = userid;
            this.DataID = id;
        }

        /// <summary>
        /// Fills all five update parameters from the fields and runs the update. True means the
        /// data source reported at least one affected row. False covers both a row count of zero
        /// and a scheduler that is unbound or whose database setup did not succeed.
        /// </summary>
        public bool Save()
        {
            if (scheduler != null && scheduler.succeedInitDatabase)
            {
                scheduler.CategoriesDataSource.UpdateParameters["Name"].DefaultValue = this.DataName;
                scheduler.CategoriesDataSource.UpdateParameters["Show"].DefaultValue = this.DataShow.ToString();
                scheduler.CategoriesDataSource.UpdateParameters["Theme"].DefaultValue = this.DataTheme;
                scheduler.CategoriesDataSource.UpdateParameters["UserID"].DefaultValue = this.DataUserID.ToString();
                scheduler.CategoriesDataSource.UpdateParameters["ID"].DefaultValue = this.DataID.ToString();

                int s = scheduler.CategoriesDataSource.Update();
                if (s > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        public bool Delete()
        {
            if (scheduler != null && scheduler.succeedInitDatabase)
            {
                // The delete is keyed by ID alone; success again means more than zero affected
                // rows.
                scheduler.CategoriesDataSource.DeleteParameters["ID"].DefaultValue = this.ID.ToString();
                return scheduler.CategoriesDataSource.Delete() > 0;
            }
            else
                return false;
        }
    }
}
