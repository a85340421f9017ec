/*
 * Renders a scheduler inside an iframe, loads its client scripts, and answers the client's XML
 * callbacks by reading and writing events, categories and per-user settings through SqlDataSource
 * objects built over configurable tables. Page code calls Login or newUser first; these build the
 * data sources and fill the shared settings object, and later calls such as getEvents, addEvent
 * and getCategory rely on both. Render writes the script includes, the iframe and a startup
 * script. That script's CallServer function sends client requests to RaiseCallbackEvent, which
 * parses the request and dispatches on its type attribute. It raises cancellable Before server
 * events followed by their after events, and leaves XML in xmlResponse for GetCallbackResult to
 * return. Event times are shifted by the user's Timezone hours between their stored form and the
 * form the client sees.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Collections.Specialized;
using System.Xml;
using System.Text;

using System.Data;


namespace DrameTec.Scheduler
{
	/// <summary>
	/// Scheduler for ASP.NET - AJAX-enabled Web control for displaying schedules and appointments.
	/// </summary>
	[DefaultProperty("Scheduler")]
	[ToolboxData("<{0}:Scheduler runat=\"server\">[Scheduler]</{0}:Scheduler>")]
	public class Scheduler : Control, INamingContainer, IPostBackDataHandler, ICallbackEventHandler
	{
		/// <summary>
		/// Render creates this helper and initScript then reads its isAjax flag, so initScript
		/// depends on Render having created it first.
		/// </summary>
		ScriptManagerHelper myScriptManager;
		#region Java Script Block
		/// <summary>
		/// Holds the callback text after bracket decoding; it is set at the start of each
		/// RaiseCallbackEvent and copied verbatim into EventsLoad replies.
		/// </summary>
		String xmlRequest = "";
		/// <summary>
		/// Becomes true only when initSqlDataSources reaches its last line; while it is false,
		/// getEvents and getCategory return null and Login and newUser return false.
		/// </summary>
		internal bool succeedInitDatabase = false;

		/// <summary>
		/// In this class only initSqlDataSources assigns this field, and Login and newUser call it;
		/// getEvents and addEvent use it, so one of those two must run earlier in the same request.
		/// </summary>
		internal SqlDataSource EventsDataSource;
		/// <summary>
		/// Holds the select, insert, update and delete commands for the user settings table; Login
		/// reads through it and newUser inserts through it.
		/// </summary>
		internal SqlDataSource UserSettingsDataSource;
		/// <summary>
		/// Holds the category commands; getCategory selects one row by ID and user, and addCategory
		/// inserts through it.
		/// </summary>
		internal SqlDataSource CategoriesDataSource;

		/// <summary>
		/// Settings of the current user. Login fills them from the database and UpdateSettings
		/// callbacks change them; the data methods read their UserID and the callbacks read their
		/// Timezone.
		/// </summary>
		UserSettings settings = new UserSettings();

		#endregion

		/// <summary>
		/// Create any Event
		/// </summary>
		public event SchedulerCreateEventHandler CreateEvent;
		/// <summary>
		/// Create any Event
		/// </summary>
		public event SchedulerBeforeCreateEventHandler BeforeCreateEvent;
		/// <summary>
		/// Update any Event
		/// </summary>
		public event SchedulerUpdateEventHandler UpdateEvent;
		/// <summary>
		/// Update any Event
		/// </summary>
		public event SchedulerBeforeUpdateEventHandler BeforeUpdateEvent;
		/// <summary>
		/// Delete any Event
		/// </summary>
		public event SchedulerDeleteEventHandler DeleteEvent;
		/// <summary>
		/// Delete any Event
		/// </summary>
		public event SchedulerBeforeDeleteEventHandler BeforeDeleteEvent;
		/// <summary>
		/// Create any Category
		/// </summary>
		public event SchedulerCreateCategoryHandler CreateCategory;
		/// <summary>
		/// Create any Category
		/// </summary>
		public event SchedulerBeforeCreateCategoryHandler BeforeCreateCategory;
		/// <summary>
		/// Update any Category
		/// </summary>
		public event SchedulerUpdateCategoriesHandler UpdateCategories;
		/// <summary>
		/// Update any Category
		/// </summary>
		public event SchedulerBeforeUpdateCategoriesHandler BeforeUpdateCategories;
		/// <summary>
		/// Delete any Category
		/// </summary>
		public event SchedulerDeleteCategoryHandler DeleteCategory;
		/// <summary>
		/// Delete any Category
		/// </summary>
		public event SchedulerBeforeDeleteCategoryHandler BeforeDeleteCategory;
		#region Events Invoker
		/// <summary>
		/// Event invoker of BeforeUpdateEvent
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeUpdateEvent(SchedulerBeforeUpdateEventArg e)
		{
			// Handlers run synchronously, so any cancel flag or replaced event they set on e is
			// visible to RaiseCallbackEvent as soon as this returns; with no subscribers nothing
			// happens.
			if (this.BeforeUpdateEvent != null)
			{
				this.BeforeUpdateEvent(this, e);
			}
		}
		/// <summary>
		/// Event invoker of UpdateEvent
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnUpdateEvent(SchedulerUpdateEventArg e)
		{
			// In the UpdateEvent callback this is raised whenever the original event was found,
			// after success, failure, cancellation or an overlap; the argument's success flag
			// tells these cases apart.
			if (this.UpdateEvent != null)
			{
				this.UpdateEvent(this, e);
			}
		}
		/// <summary>
		/// Event invoker of BeforeCreateEvent
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeCreateEvent(SchedulerBeforeCreateEventArg e)
		{
			// Handlers may set the cancel flag or change CreatedEvent; the overlap check and the
			// insert then use whatever object they leave.
			if (this.BeforeCreateEvent != null)
			{
				this.BeforeCreateEvent(this, e);
			}
		}
		/// <summary>
		/// Event invoker of CreateEvent
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCreateEvent(SchedulerCreateEventArg e)
		{
			// Raised at the end of every CreateEvent callback, including cancelled and overlapping
			// attempts.
			if (this.CreateEvent != null)
			{
				this.CreateEvent(this, e);
			}
		}
		/// <summary>
		/// Event invoker of OnBeforeDeleteEvent
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeDeleteEvent(SchedulerBeforeDeleteEventArg e)
		{
			// Runs after the event has been looked up and cloned, so handler changes to the before
			// object do not reach the after-event copy.
			if (this.BeforeDeleteEvent != null)
			{
				this.BeforeDeleteEvent(this, e);
			}
		}
		/// <summary>
		/// Event invoker of DeleteEvent
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDeleteEvent(SchedulerDeleteEventArg e)
		{
			// Raised only when the event to delete was found for the current user.
			if (this.DeleteEvent != null)
			{
				this.DeleteEvent(this, e);
			}
		}
		/// <summary>
		/// Event invoker of OnBeforeUpdateCategories
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeUpdateCategories(SchedulerBeforeUpdateCategoriesArg e)
		{
			// Handlers see both the requested and the stored versions of each category and can
			// cancel the whole batch.
			if (this.BeforeUpdateCategories != null)
			{
				this.BeforeUpdateCategories(this, e);
			}
		}
		/// <summary>
		/// Event invoker of OnUpdateCategories
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnUpdateCategories(SchedulerUpdateCategoriesArg e)
		{
			// The argument carries the updated array on success and the original array on
			// cancellation.
			if (this.UpdateCategories != null)
			{
				this.UpdateCategories(this, e);
			}
		}
		/// <summary>
		/// Event invoker of OnBeforeCreateCategories
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeCreateCategory(SchedulerBeforeCreateCategoryArg e)
		{
			// Handlers may cancel or swap CreatedCategory; the object left there afterwards is the
			// one inserted.
			if (this.BeforeCreateCategory != null)
			{
				this.BeforeCreateCategory(this, e);
			}
		}
		/// <summary>
		/// Event invoker of OnCreateCategory
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCreateCategory(SchedulerCreateCategoryArg e)
		{
			// Raised in every CreateCategory callback; on cancellation this code does not set the
			// success flag.
			if (this.CreateCategory != null)
			{
				this.CreateCategory(this, e);
			}
		}
		/// <summary>
		/// Event invoker of OnBeforeDeleteCategory
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnBeforeDeleteCategory(SchedulerBeforeDeleteCategoryArg e)
		{
			// The category being deleted has already been read from the database when this runs.
			if (this.BeforeDeleteCategory != null)
			{
				this.BeforeDeleteCategory(this, e);
			}
		}
		/// <summary>
		/// Event invoker of OnDeleteCategory
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDeleteCategory(SchedulerDeleteCategoryArg e)
		{
			// Raised after every DeleteCategory callback, whether the delete succeeded, failed or
			// was cancelled.
			if (this.DeleteCategory != null)
			{
				this.DeleteCategory(this, e);
			}
		}
		#endregion

		#region Load State Manager
		/// <summary>
		/// The default is en-Us when view state holds no culture.
		/// </summary>
		[Category("Advanced"), DefaultValue((String)null), Description("Set culture which will be used to regionalize the calendar."), Bindable(true)]
		private CultureInfo Culture
		{
			get
			{
				Object o = ViewState["Culture"];
				// With nothing stored, a new culture object is created on each read; it is not
				// cached.
				return (o == null) ? new CultureInfo("en-Us") : (CultureInfo)o;
			}
			set
			{
				ViewState["Culture"] = value;
			}
		}
		[Description("Set culture name which will be used to regionalize the calendar."), Category("Advanced"), Bindable(true), DefaultValue((String)null)]
		private String CultureName
		{
			get
			{
				return Culture.Name;
			}
			set
			{
				// The false argument makes the culture ignore the machine user's regional
				// overrides, so formatting follows the culture's built-in defaults.
				Culture = new CultureInfo(value, false);
			}
		}
		#endregion

		#region Constructor

		public Scheduler()
		{
			// These defaults are assigned on every construction; values from markup or loaded view
			// state replace them later in the page life cycle.
			ViewState["width"] = "640px";
			ViewState["height"] = "320px";

			// With the default true, create and update callbacks never run the overlap query.
			ViewState["allowoverlappingevents"] = true;

			ViewState["stylefolder"] = "";

			// Any provider name other than System.Data.OleDB makes CheckIfOverlappingEvent use
			// named @ parameters.
			ViewState["ProviderName"] = "System.Data.SqlClient";
			ViewState["ConnectionString"] = "";
			ViewState["UserSettingsTableName"] = "";
			ViewState["EventsTableName"] = "";
			ViewState["CategoriesTableName"] = "";

			// An empty handler name means initScript emits no registerEvent call for that client
			// event.
			ViewState["OnClientLoad"] = "";
			ViewState["OnClientBeforeCreateEvent"] = "";
			ViewState["OnClientCreateEvent"] = "";
			ViewState["OnClientBeforeUpdateEvent"] = "";
			ViewState["OnClientUpdateEvent"] = "";
			ViewState["OnClientBeforeDeleteEvent"] = "";
			ViewState["OnClientDeleteEvent"] = "";
			ViewState["OnClientChangeView"] = "";
			ViewState["OnClientMessage"] = "";

			// Compared with each event's owner in callbacks to decide isEditable, and used as the
			// owner of created and updated events; Login replaces it with the logged-in id.
			ViewState["SchedulerUserID"] = 2000;

			ViewState["OnClientBeforeCreateCategory"] = "";
			ViewState["OnClientCreateCategory"] = "";
			ViewState["OnClientBeforeUpdateCategories"] = "";
			ViewState["OnClientUpdateCategories"] = "";
			ViewState["OnClientBeforeDeleteCategory"] = "";
			ViewState["OnClientDeleteCategory"] = "";
		}
		#endregion

		#region Scheduler Properties

		#region Common properties

		/// <summary>
		/// Gets or sets width of Scheduler
		/// </summary>
		[Description("Gets or sets width of Scheduler"), Category("Size")]
		public virtual String Width
		{
			get
			{
				return (String)ViewState["width"];
			}
			set
			{
				// A value containing px or % anywhere is stored unchanged and anything else gets
				// px appended, so 300 becomes 300px while 50% stays as is; a null value throws at
				// IndexOf.
				if (value.IndexOf("px") >= 0 || value.IndexOf("%") >= 0)
				{
					ViewState["width"] = value;
				}
				else
				{
					ViewState["width"] = value + "px";
				}
			}
		}

		/// <summary>
		/// Gets or sets height of Scheduler
		/// </summary>
		[Description("Gets or sets height of Scheduler"), Category("Size")]
		public virtual String Height
		{
			get
			{
				return (String)ViewState["height"];
			}
			set
			{
				// Follows the same rule as Width: 200 becomes 200px and 80% is kept.
				if (value.IndexOf("px") >= 0 || value.IndexOf("%") >= 0)
				{
					ViewState["height"] = value;
				}
				else
				{
					ViewState["height"] = value + "px";
				}
			}
		}

		/// <summary>
		/// Gets or sets Overlapping Event
		/// </summary>
		[Description("Gets or sets Overlapping Event"), Category("Data")]
		public virtual Boolean AllowOverLappingEvents
		{
			get
			{
				// The constructor always stores a boolean, so the unboxing cast does not meet a
				// missing key.
				return (Boolean)ViewState["allowoverlappingevents"];
			}
			set
			{
				ViewState["allowoverlappingevents"] = value;
			}
		}

		/// <summary>
		/// Gets or sets Folder that contain style for Scheduler.
		/// </summary>
		[Description("Gets or sets Folder that contain style for Scheduler."), Category("Displays")]
		public virtual String StyleFolder
		{
			get
			{
				return (String)ViewState["stylefolder"];
			}
			set
			{
				// Backslashes become forward slashes before ResolveUrl, so ~\styles becomes
				// ~/styles and is then resolved against the application path; initScript passes
				// the resolved URL to the client.
				String tempvalue = value.Replace("\\", "/");
				tempvalue = ResolveUrl(tempvalue);
				ViewState["stylefolder"] = tempvalue;
			}
		}

		#endregion

		#region Data

		[Description("Gets or sets the invariant name of the data provider."), Category("Data")]
		public virtual String ProviderName
		{
			// Passed to every SqlDataSource this class creates, and compared as exact text in
			// CheckIfOverlappingEvent.
			get { return (String)ViewState["ProviderName"]; }
			set { ViewState["ProviderName"] = value; }
		}
		/// <summary>
		/// Gets or sets UserSettingsDataSourceID.
		/// </summary>
		[Description("Gets or sets UserSettingsDataSourceID."), Category("Data")]
		public virtual String ConnectionString
		{
			// Used together with ProviderName for every data source, including the ad hoc ones
			// built in getEvent, getCategories, addEvent and addCategory.
			get { return (String)ViewState["ConnectionString"]; }
			set { ViewState["ConnectionString"] = value; }
		}

		/// <summary>
		/// Gets or sets UserSettingsDataSourceID.
		/// </summary>
		[Description("Gets or sets UserSettingsDataSourceID."), Category("Data")]
		public virtual String UserSettingsTableName
		{
			// Spliced into SQL text with String.Format, so it must be a table name the provider
			// accepts as written.
			get { return (String)ViewState["UserSettingsTableName"]; }
			set { ViewState["UserSettingsTableName"] = value; }
		}

		/// <summary>
		/// Gets or sets EventsTableName.
		/// </summary>
		[Description("Gets or sets EventsTableName."), Category("Data")]
		public virtual String EventsTableName
		{
			// Used by the events data source, the overlap query and the max ID query in addEvent.
			get { return (String)ViewState["EventsTableName"]; }
			set { ViewState["EventsTableName"] = value; }
		}

		/// <summary>
		/// Gets or sets CategoriesTableName.
		/// </summary>
		[Description("Gets or sets CategoriesTableName."), Category("Data")]
		public virtual String CategoriesTableName
		{
			// Used by the category data source, getCategories and addCategory.
			get { return (String)ViewState["CategoriesTableName"]; }
			set { ViewState["CategoriesTableName"] = value; }
		}
		#endregion
		#region Events
		/// <summary>
		/// Gets or sets name of handle function for OnClientLoad.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientLoad."), Category("ClientEvent")]
		public virtual String OnClientLoad
		{
			get
			{
				// Emitted unquoted as the second argument of registerEvent, so it must be a
				// JavaScript expression such as a function name, not a string literal.
				return (String)ViewState["OnClientLoad"];
			}
			set
			{
				ViewState["OnClientLoad"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientBeforeCreateEvent.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientBeforeCreateEvent."), Category("ClientEvent")]
		public virtual String OnClientBeforeCreateEvent
		{
			get
			{
				// Like every client event property, an empty value suppresses registration and any
				// other value is written into the script as is.
				return (String)ViewState["OnClientBeforeCreateEvent"];
			}
			set
			{
				ViewState["OnClientBeforeCreateEvent"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientCreateEvent.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientCreateEvent."), Category("ClientEvent")]
		public virtual String OnClientCreateEvent
		{
			get
			{
				return (String)ViewState["OnClientCreateEvent"];
			}
			set
			{
				ViewState["OnClientCreateEvent"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientBeforeUpdateEvent.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientBeforeUpdateEvent."), Category("ClientEvent")]
		public virtual String OnClientBeforeUpdateEvent
		{
			get
			{
				return (String)ViewState["OnClientBeforeUpdateEvent"];
			}
			set
			{
				ViewState["OnClientBeforeUpdateEvent"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientUpdateEvent.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientUpdateEvent."), Category("ClientEvent")]
		public virtual String OnClientUpdateEvent
		{
			get
			{
				return (String)ViewState["OnClientUpdateEvent"];
			}
			set
			{
				ViewState["OnClientUpdateEvent"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientBeforeDeleteEvent.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientBeforeDeleteEvent."), Category("ClientEvent")]
		public virtual String OnClientBeforeDeleteEvent
		{
			get
			{
				return (String)ViewState["OnClientBeforeDeleteEvent"];
			}
			set
			{
				ViewState["OnClientBeforeDeleteEvent"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientDeleteEvent.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientDeleteEvent."), Category("ClientEvent")]
		public virtual String OnClientDeleteEvent
		{
			get
			{
				return (String)ViewState["OnClientDeleteEvent"];
			}
			set
			{
				ViewState["OnClientDeleteEvent"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientChangeView.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientChangeView."), Category("ClientEvent")]
		public virtual String OnClientChangeView
		{
			get
			{
				return (String)ViewState["OnClientChangeView"];
			}
			set
			{
				ViewState["OnClientChangeView"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientMessage.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientMessage."), Category("ClientEvent")]
		public virtual String OnClientMessage
		{
			get
			{
				return (String)ViewState["OnClientMessage"];
			}
			set
			{
				ViewState["OnClientMessage"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientBeforeCreateCategory.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientBeforeCreateCategory."), Category("ClientEvent")]
		public virtual String OnClientBeforeCreateCategory
		{
			get
			{
				return (String)ViewState["OnClientBeforeCreateCategory"];
			}
			set
			{
				ViewState["OnClientBeforeCreateCategory"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientCreateCategory.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientCreateCategory."), Category("ClientEvent")]
		public virtual String OnClientCreateCategory
		{
			get
			{
				return (String)ViewState["OnClientCreateCategory"];
			}
			set
			{
				ViewState["OnClientCreateCategory"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientBeforeUpdateCategories.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientBeforeUpdateCategories."), Category("ClientEvent")]
		public virtual String OnClientBeforeUpdateCategories
		{
			get
			{
				return (String)ViewState["OnClientBeforeUpdateCategories"];
			}
			set
			{
				ViewState["OnClientBeforeUpdateCategories"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientUpdateCategories.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientUpdateCategories."), Category("ClientEvent")]
		public virtual String OnClientUpdateCategories
		{
			get
			{
				return (String)ViewState["OnClientUpdateCategories"];
			}
			set
			{
				ViewState["OnClientUpdateCategories"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientBeforeDeleteCategory.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientBeforeDeleteCategory."), Category("ClientEvent")]
		public virtual String OnClientBeforeDeleteCategory
		{
			get
			{
				return (String)ViewState["OnClientBeforeDeleteCategory"];
			}
			set
			{
				ViewState["OnClientBeforeDeleteCategory"] = value;
			}
		}
		/// <summary>
		/// Gets or sets name of handle function for OnClientDeleteCategory.
		/// </summary>
		[Description("Gets or sets name of handle function for OnClientDeleteCategory."), Category("ClientEvent")]
		public virtual String OnClientDeleteCategory
		{
			get
			{
				return (String)ViewState["OnClientDeleteCategory"];
			}
			set
			{
				ViewState["OnClientDeleteCategory"] = value;
			}
		}




		#endregion


		#endregion

		#region Methods


		/// <summary>
		/// Login for logging User e.
		/// </summary>
		public Boolean Login(String userid)
		{
			// Data sources are rebuilt on each login, so the table, provider and connection
			// properties must already be set before this call.
			initSqlDataSources();
			if (!succeedInitDatabase)
			{
				return false;
			}

			// The id becomes the text default of the UserID select parameter, which
			// initSqlDataSources declares with the String type code.
			UserSettingsDataSource.SelectParameters["UserID"].DefaultValue = userid.ToString();
			// In its default DataSet mode SqlDataSource returns a DataView; only the first row is
			// read below.
			DataView dv = (DataView)(UserSettingsDataSource.Select(DataSourceSelectArguments.Empty));

			if (dv.Count > 0)
			{
				settings.Language = (String)dv.Table.Rows[0]["Language"];
				// Timezone is parsed from the column's text form, so a stored 5.5 later shifts
				// event times by five and a half hours.
				settings.Timezone = float.Parse(((dv.Table.Rows[0]["Timezone"]).ToString()));
				// ShowWeekend is cast to int before conversion, so the column must hold an int; 0
				// gives false and any other value true.
				settings.ShowWeekend = Convert.ToBoolean((int)dv.Table.Rows[0]["ShowWeekend"]);
				settings.DateFormat = (String)dv.Table.Rows[0]["DateFormat"];
				// Only the exact text 12h selects the twelve-hour format and any other stored
				// value means twenty-four hours; newUser writes the same two strings.
				settings.TimeFormat = (String)dv.Table.Rows[0]["TimeFormat"] == "12h" ? TimeFormats.TwelveHours : TimeFormats.TwentyFourHours;
				settings.setWeekStart((int)dv.Table.Rows[0]["WeekStart"]);
				settings.setDefaultView((int)dv.Table.Rows[0]["DefaultView"]);
				settings.CustomViewDayNumber = (int)dv.Table.Rows[0]["CustomViewDayNumber"];
				settings.setBoundStartDate((DateTime)dv.Table.Rows[0]["BoundStartDate"]);
				settings.setBoundEndDate((DateTime)dv.Table.Rows[0]["BoundEndDate"]);
				settings.ShowAllEvents = (Boolean)dv.Table.Rows[0]["ShowAllEvents"];

				// With ShowAllEvents set, the events select is replaced by one with no user
				// filter, so getEvents returns every user's events; the callbacks then mark events
				// owned by others with isEditable 0.
				if (settings.ShowAllEvents)
				{
					EventsDataSource.SelectCommand = String.Format(
							"SELECT * FROM {0}", EventsTableName
					);
				}

				// The id is handed to the settings object before it is remembered in session and
				// view state.
				settings.Commit(this, userid);

				// The callbacks use the view state copy to compare event owners and to assign the
				// owner of created or updated events.
				Page.Session["SchedulerUserID"] = userid;
				ViewState["SchedulerUserID"] = userid;
				return true;
			}
			else
			{
				return false;
			}

		}
		/// <summary>
		/// Create new User and identify as the User.
		/// </summary>
		public Boolean newUser(UserSettings st)
		{
			// Builds fresh data sources first, so the table and connection properties must already
			// be set, as for Login.
			initSqlDataSources();
			if (!succeedInitDatabase)
			{
				return false;
			}
			// Each insert parameter is filled from st in the textual forms Login reads back: 12h
			// or 24h for TimeFormat, and 1 or 0 for ShowWeekend.
			UserSettingsDataSource.InsertParameters["UserID"].DefaultValue = st.UserID;
			UserSettingsDataSource.InsertParameters["Language"].DefaultValue = st.Language;
			UserSettingsDataSource.InsertParameters["Timezone"].DefaultValue = st.Timezone.ToString();
			UserSettingsDataSource.InsertParameters["DateFormat"].DefaultValue = st.DateFormat;
			UserSettingsDataSource.InsertParameters["TimeFormat"].DefaultValue = st.TimeFormat == TimeFormats.TwelveHours ? "12h" : "24h";
			UserSettingsDataSource.InsertParameters["ShowWeekend"].DefaultValue = Convert.ToInt32(st.ShowWeekend).ToString();
			UserSettingsDataSource.InsertParameters["WeekStart"].DefaultValue = st.getWeekStart().ToString();
			UserSettingsDataSource.InsertParameters["DefaultView"].DefaultValue = st.getDefaultView().ToString();
			UserSettingsDataSource.InsertParameters["CustomViewDayNumber"].DefaultValue = st.CustomViewDayNumber.ToString();
			// Dates travel as text in the current culture's format and are converted back by the
			// DateTime-typed parameters.
			UserSettingsDataSource.InsertParameters["BoundStartDate"].DefaultValue = st.BoundStartDate.ToString();
			UserSettingsDataSource.InsertParameters["BoundEndDate"].DefaultValue = st.BoundEndDate.ToString();
			UserSettingsDataSource.InsertParameters["ShowAllEvents"].DefaultValue = st.ShowAllEvents.ToString();
			UserSettingsDataSource.Insert();

			// The new user's id is read back as the largest UserID in the settings table and then
			// committed to st.
			SqlDataSource sdsMaxUserID = new SqlDataSource(ProviderName, ConnectionString,
				String.Format(
							"SELECT max(UserID) FROM {0}", UserSettingsTableName
					)
				);
			DataView dv = (DataView)(sdsMaxUserID.Select(DataSourceSelectArguments.Empty));
			if (dv.Count > 0)
			{
				st.Commit(this, dv.Table.Rows[0][0].ToString());
			}
			return true;
		}

		/// <summary>
		/// Expand BoundStartDate to user date .
		/// </summary>
		/// <param name="toDate"></param>
		/// <returns></returns>
		public Boolean expandBoundStartDate(DateTime toDate)
		{
			// This only widens the range. A date earlier than the current start is stored and
			// saved, and Save's result is returned; an equal or later date returns false. With the
			// start on day 10, day 5 moves it and day 12 does not.
			if (DateTime.Compare(toDate, settings.BoundStartDate) < 0)
			{
				settings.setBoundStartDate(toDate);
				return settings.Save();
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Expand BoundEndDate to user date.
		/// </summary>
		/// <param name="toDate"></param>
		/// <returns></returns>
		public Boolean expandBoundEndDate(DateTime toDate)
		{
			// The mirror of expandBoundStartDate: only a date later than the current end moves it,
			// so with the end on day 20, day 25 is saved and day 18 returns false.
			if (DateTime.Compare(toDate, settings.BoundEndDate) > 0)
			{
				settings.setBoundEndDate(toDate);
				return settings.Save();
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// get a set of events within a timespan for a user.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		///
		public Event[] getEvents(DateTime start, DateTime end)
		{
			// Returns null rather than an empty array when the data sources were never built.
			if (succeedInitDatabase)
			{
				// Period and user parameters are set before each select; the command text comes
				// from initSqlDataSources, or from Login when ShowAllEvents replaced it.
				EventsDataSource.SelectParameters["StartPeriod"].DefaultValue = start.ToString();
				EventsDataSource.SelectParameters["EndPeriod"].DefaultValue = end.ToString();
				EventsDataSource.SelectParameters["UserID"].DefaultValue = settings.UserID.ToString();

				DataView dv = (DataView)(EventsDataSource.Select(DataSourceSelectArguments.Empty));
				// One Event is made per row, in the order the provider returns them; an empty
				// result gives a zero-length array.
				Event[] returnevents = new Event[dv.Count];
				for (int i = 0; i < dv.Count; i++)
				{
					// Subject, Place and Description are cast to String and CategoryID to int, so
					// those columns must hold values of these types; UserId is converted with
					// ToString instead.
					returnevents[i] = new Event(
							(String)dv.Table.Rows[i]["Subject"],
							(DateTime)dv.Table.Rows[i]["StartTime"],
							(DateTime)dv.Table.Rows[i]["EndTime"],
							(String)dv.Table.Rows[i]["Place"],
							(String)dv.Table.Rows[i]["Description"],
							(int)dv.Table.Rows[i]["CategoryID"],
							dv.Table.Rows[i]["UserId"].ToString()
					);
					// The row's ID is passed to Commit along with this control, after the event is
					// built.
					returnevents[i].Commit(this, Convert.ToInt32(dv.Table.Rows[i]["ID"]));
				}

				return returnevents;
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// get current user setting.
		/// </summary>
		/// <returns></returns>
		public UserSettings getUserSettings()
		{
			return settings;
		}
		/// <summary>
		/// Check the new event if it is overlapping with current existing events.
		/// </summary>
		/// <param name="newEvent"></param>
		/// <returns></returns>
		private Boolean CheckIfOverlappingEvent(Event newEvent)
		{
			// Builds its own data source, so this query does not depend on initSqlDataSources.
			SqlDataSource sds = new SqlDataSource();
			sds.ProviderName = ProviderName;
			sds.ConnectionString = ConnectionString;

			// In the OleDB branch the times are written into the SQL text between # marks, the
			// date literal form of Access SQL, and the ID as a bare number; every other provider
			// gets named @ parameters.
			if (ProviderName == "System.Data.OleDB")
				sds.SelectCommand = String.Format("SELECT ID FROM {0} "
				+ " WHERE ID <> {3} AND "
				+ " ("
				+ "   (#{1}#<> EndTime) AND (#{2}#<> StartTime) AND "
				+ "   ("
				+ "      (#{1}# BETWEEN StartTime "
				+ "       AND EndTime) OR (#{2}# BETWEEN StartTime "
				+ "       AND EndTime) OR (StartTime BETWEEN #{1}# AND #{2}#)"
				+ "   )"
				+ ")", EventsTableName, newEvent.StartTime, newEvent.EndTime, newEvent.ID);
			else
			{
				// A row conflicts when its ID differs and the intervals overlap. The two <> tests
				// let events that only touch pass: an existing 9:00 to 10:00 and a new 10:00 to
				// 11:00 do not conflict, but a new 9:30 to 10:30 does, because 9:30 lies between
				// 9:00 and 10:00.
				sds.SelectCommand = String.Format("SELECT ID FROM {0} "
				+ " WHERE ID <> @ID AND "
				+ " ("
				+ "   (@StartTime <> EndTime) AND (@EndTime <> StartTime) AND ("
				+ "      (@StartTime BETWEEN StartTime "
				+ "       AND EndTime) OR (@EndTime BETWEEN StartTime "
				+ "       AND EndTime) OR (StartTime BETWEEN @StartTime AND @EndTime)"
				+ "   )"
				+ ")", EventsTableName);
				// Excluding the event's own ID keeps an update from conflicting with the stored
				// version of the same event.
				sds.SelectParameters.Add("ID", TypeCode.Int32, newEvent.ID.ToString());
				sds.SelectParameters.Add("StartTime", TypeCode.DateTime, newEvent.StartTime.ToString());
				sds.SelectParameters.Add("EndTime", TypeCode.DateTime, newEvent.EndTime.ToString());
			}

			DataView dv = (DataView)(sds.Select(DataSourceSelectArguments.Empty));

			// True when at least one other event overlaps.
			return (dv.Count > 0);
		}

		/// <summary>
		/// Add Ne Event.
		/// </summary>
		/// <param name="newEvent"></param>
		/// <returns></returns>
		public Event addEvent(Event newEvent)
		{
			// Uses the insert command prepared by initSqlDataSources; RecurrenceRule and
			// RecurrenceParentID keep their declared defaults of empty text and 0.
			EventsDataSource.InsertParameters["UserID"].DefaultValue = settings.UserID.ToString();
			EventsDataSource.InsertParameters["Subject"].DefaultValue = newEvent.Subject;
			EventsDataSource.InsertParameters["StartTime"].DefaultValue = newEvent.StartTime.ToString();
			EventsDataSource.InsertParameters["EndTime"].DefaultValue = newEvent.EndTime.ToString();
			EventsDataSource.InsertParameters["Place"].DefaultValue = newEvent.Place;
			EventsDataSource.InsertParameters["Description"].DefaultValue = newEvent.Description;
			EventsDataSource.InsertParameters["CategoryID"].DefaultValue = newEvent.CategoryID.ToString();
			EventsDataSource.Insert();

			Event retv;

			// The new row's ID is taken as the largest ID in the table after the insert and
			// committed to newEvent with the current user id; the method returns its argument.
			SqlDataSource sdsMaxEventID = new SqlDataSource(ProviderName, ConnectionString,
				String.Format(
							"SELECT max(ID) FROM {0}", EventsTableName
					)
				);
			DataView dv = (DataView)(sdsMaxEventID.Select(DataSourceSelectArguments.Empty));
			if (dv.Count > 0)
			{
				newEvent.Commit(this, Convert.ToInt32(dv.Table.Rows[0][0]), settings.UserID);
			}
			retv = newEvent;
			return retv;
		}
		/// <summary>
		/// get Event from ID.
		/// </summary>
		/// <param name="EventID"></param>
		/// <returns></returns>
		public Event getEvent(int EventID)
		{
			// Builds its own data source. Because it filters by both ID and UserID, an event owned
			// by another user is not found and null is returned.
			SqlDataSource sds = new SqlDataSource(ProviderName, ConnectionString,
				String.Format(
							"SELECT * FROM {0} WHERE [ID]=@ID and [UserID]=@UserID", EventsTableName
					)
				);
			// The parameters are added with placeholder values and then overwritten with the real
			// ID and user.
			sds.SelectParameters.Add("ID", TypeCode.Int32, "0");
			sds.SelectParameters.Add("UserID", TypeCode.Int32, "0");
			sds.SelectParameters["ID"].DefaultValue = EventID.ToString();
			sds.SelectParameters["UserID"].DefaultValue = settings.UserID.ToString();
			Event returnevent = null;
			DataView dv = (DataView)(sds.Select(DataSourceSelectArguments.Empty));
			if (dv.Count > 0)
			{
				// Maps the row the same way as getEvents, except that Commit also receives the
				// current user id here.
				returnevent = new Event(
							(String)dv.Table.Rows[0]["Subject"],
							(DateTime)dv.Table.Rows[0]["StartTime"],
							(DateTime)dv.Table.Rows[0]["EndTime"],
							(String)dv.Table.Rows[0]["Place"],
							(String)dv.Table.Rows[0]["Description"],
							(int)dv.Table.Rows[0]["CategoryID"],
							dv.Table.Rows[0]["UserId"].ToString());
				returnevent.Commit(this, Convert.ToInt32(dv.Table.Rows[0]["ID"]), settings.UserID);
			}
			return returnevent;
		}
		/// <summary>
		/// get category from ID.
		/// </summary>
		/// <param name="CategoryID"></param>
		/// <returns></returns>
		public Category getCategory(int CategoryID)
		{
			// Returns null both when the data sources were never built and when no category
			// matches the ID for the current user.
			if (succeedInitDatabase)
			{

				CategoriesDataSource.SelectParameters["ID"].DefaultValue = CategoryID.ToString();
				CategoriesDataSource.SelectParameters["UserID"].DefaultValue = settings.UserID.ToString();
				DataView dv = (DataView)(CategoriesDataSource.Select(DataSourceSelectArguments.Empty));

				Category returnCategory = null;

				if (dv.Count > 0)
				{
					// Name and Theme must be text columns and Show a boolean column, because the
					// values are cast directly.
					returnCategory = new Category((String)dv.Table.Rows[0]["Name"], (Boolean)dv.Table.Rows[0]["Show"], (String)dv.Table.Rows[0]["Theme"]);
					returnCategory.Commit(this, Convert.ToInt32(dv.Table.Rows[0]["ID"]), settings.UserID);
				}
				return returnCategory;
			}
			else
			{
				return null;
			}

		}
		/// <summary>
		/// get list of categories currently
		/// </summary>
		/// <returns></returns>
		public Category[] getCategories()
		{
			// Uses its own data source, so it works even when initSqlDataSources has not run; with
			// no rows it returns an empty array.
			SqlDataSource sds = new SqlDataSource(ProviderName, ConnectionString,
				String.Format(
							"SELECT * FROM {0} WHERE [UserID]=@UserID", CategoriesTableName
					)
				);
			sds.SelectParameters.Add("UserID", TypeCode.Int32, "0");
			sds.SelectParameters["UserID"].DefaultValue = settings.UserID.ToString();
			DataView dv = (DataView)(sds.Select(DataSourceSelectArguments.Empty));

			Category[] returnCategories;
			returnCategories = new Category[dv.Count];
			for (int i = 0; i < dv.Count; i++)
			{
				returnCategories[i] = new Category((String)dv.Table.Rows[i]["Name"], (Boolean)dv.Table.Rows[i]["Show"], (String)dv.Table.Rows[i]["Theme"]);
				returnCategories[i].Commit(this, Convert.ToInt32(dv.Table.Rows[i]["ID"]), settings.UserID);
			}

			return returnCategories;

		}
		/// <summary>
		/// Add new category
		/// </summary>
		/// <param name="newCategory"></param>
		/// <returns></returns>
		public Category addCategory(Category newCategory)
		{
			// Uses the insert command from initSqlDataSources, so Login or newUser must have run
			// earlier in the request.
			CategoriesDataSource.InsertParameters["UserID"].DefaultValue = settings.UserID.ToString();
			CategoriesDataSource.InsertParameters["Name"].DefaultValue = newCategory.Name;
			CategoriesDataSource.InsertParameters["Show"].DefaultValue = newCategory.Show.ToString();
			CategoriesDataSource.InsertParameters["Theme"].DefaultValue = newCategory.Theme;
			CategoriesDataSource.Insert();

			Category retv;

			// As in addEvent, the new ID is taken as the largest ID in the categories table after
			// the insert.
			SqlDataSource sdsMaxCategoryID = new SqlDataSource(ProviderName, ConnectionString,
				String.Format(
							"SELECT max(ID) FROM {0}", CategoriesTableName
					)
				);
			DataView dv = (DataView)(sdsMaxCategoryID.Select(DataSourceSelectArguments.Empty));
			if (dv.Count > 0)
			{
				newCategory.Commit(this, Convert.ToInt32(dv.Table.Rows[0][0]), settings.UserID);
			}
			retv = newCategory;

			return retv;
		}
		#endregion

		#region Render Event
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			String outstr = "";
			// Starts true and is cleared only when the page refuses to render this control, which
			// means the control is outside a server form.
			bool isAjax = true;
			myScriptManager = new ScriptManagerHelper(this);

			try
			{
				// Throws when the control is not inside a form with runat=server; in that case the
				// scripts are written inline below.
				Page.VerifyRenderingInServerForm(this);
			}
			catch
			{
				isAjax = false;
			}

			outstr = "";
			// Both scripts are embedded resources of this assembly; GetWebResourceUrl turns their
			// manifest names into URLs served by the resource handler.
			String schedulerCommonWebResource = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DrameTec.Scheduler.scripts.common.min.js");
			outstr += "<script type=\"text/javascript\" src=\"" + schedulerCommonWebResource + "\"></script>";
			String schedulerWebResource = Page.ClientScript.GetWebResourceUrl(this.GetType(), "DrameTec.Scheduler.scripts.scheduler.min.js");
			outstr += "<script type=\"text/javascript\" src=\"" + schedulerWebResource + "\"></script>";

			// load all client scripts

			if (!isAjax || CheckAjaxPageInheritance())
			{
				// Written straight into the output when there is no server form or the page
				// derives from DrameTec.alriLia; otherwise the helper registers it as a startup
				// script under the key scheduler_scripts.
				writer.Write(outstr);
			}
			else
			{
				myScriptManager.RegisterStartupScript(this, "scheduler_scripts", outstr, false);
			}



			// The iframe takes the control ID, which the client Scheduler also receives, and is
			// sized from Width and Height; the hidden input carries UniqueID as its name, the key
			// ASP.NET uses for post data.
			writer.Write("<iframe id='{0}' frameborder='0' scrolling='no' style='width:{1};height:{2};'></iframe>", ID, Width, Height);
			writer.Write("<input type='hidden' name='{0}'/>", UniqueID);


			// The init script follows the same inline-or-register choice and is keyed by the
			// control ID, so several schedulers on one page register separately.
			if (!isAjax || CheckAjaxPageInheritance())
			{
				writer.Write(initScript());
			}
			else
			{
				myScriptManager.RegisterStartupScript(this, ID, initScript(), false);
			}

		}
		/// <summary>
		/// Builds one script block. It requires Render to have set myScriptManager, because the
		/// final branch reads that helper's isAjax flag.
		/// </summary>
		private string initScript()
		{
			StringBuilder script = new StringBuilder();
			script.Append("<script type='text/javascript' >");

			// With ID sched1 this emits sched1CallServer(data,context), whose body is the
			// framework callback call; the reply is handed to sched1GetServerData.
			script.AppendFormat("function {0}CallServer(data,context)", ID);
			script.Append("{");
			// The data argument arrives on the server as RaiseCallbackEvent's eventArgument; no
			// client error callback is given, and the last argument passes false for useAsync.
			script.Append(Page.ClientScript.GetCallbackEventReference(this, "data", ID + "GetServerData", "context", "null", false));
			script.Append("}");

			script.AppendFormat("function {0}GetServerData(data,context)", ID);
			script.Append("{");
			// Replies go to the client object that SchedulerManager.findScheduler finds under this
			// ID.
			script.AppendFormat("SchedulerManager.findScheduler('{0}').OnDataArrived(data,context);", ID);
			script.Append("}");

			// A page-level variable named after the control ID holds the client object, so the ID
			// must be a valid JavaScript identifier.
			script.AppendFormat("var {0};", ID);
			script.AppendFormat("function init{0}()", ID);
			script.Append("{");

			script.AppendFormat("{0} = new Scheduler(", ID);
			script.AppendFormat("'{0}'", ID);
			script.Append(",");
			// The style folder URL and the server's current time, formatted by the current
			// culture, go in as single-quoted strings.
			script.AppendFormat("'{0}'", StyleFolder);
			script.Append(",");
			// The client Scheduler receives the server's clock time through this argument.
			script.AppendFormat("'{0}'", DateTime.Now.ToString());
			script.Append(",");
			script.AppendFormat("{0}CallServer", ID);
			script.Append(");");
			// Each handler is registered only when its property is non-empty, and its value is
			// emitted as raw script.
			if (OnClientLoad != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientLoad',{1});", ID, OnClientLoad);
			}
			if (OnClientBeforeCreateEvent != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientBeforeCreateEvent',{1});", ID, OnClientBeforeCreateEvent);
			}
			if (OnClientCreateEvent != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientCreateEvent',{1});", ID, OnClientCreateEvent);
			}
			if (OnClientBeforeUpdateEvent != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientBeforeUpdateEvent',{1});", ID, OnClientBeforeUpdateEvent);
			}
			if (OnClientUpdateEvent != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientUpdateEvent',{1});", ID, OnClientUpdateEvent);
			}
			if (OnClientBeforeDeleteEvent != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientBeforeDeleteEvent',{1});", ID, OnClientBeforeDeleteEvent);
			}
			if (OnClientDeleteEvent != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientDeleteEvent',{1});", ID, OnClientDeleteEvent);
			}
			if (OnClientChangeView != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientChangeView',{1});", ID, OnClientChangeView);
			}
			if (OnClientMessage != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientMessage',{1});", ID, OnClientMessage);
			}
			if (OnClientBeforeCreateCategory != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientBeforeCreateCategory',{1});", ID, OnClientBeforeCreateCategory);
			}
			if (OnClientCreateCategory != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientCreateCategory',{1});", ID, OnClientCreateCategory);
			}
			if (OnClientBeforeUpdateCategories != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientBeforeUpdateCategories',{1});", ID, OnClientBeforeUpdateCategories);
			}
			if (OnClientUpdateCategories != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientUpdateCategories',{1});", ID, OnClientUpdateCategories);
			}
			if (OnClientBeforeDeleteCategory != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientBeforeDeleteCategory',{1});", ID, OnClientBeforeDeleteCategory);
			}
			if (OnClientDeleteCategory != "")
			{
				script.AppendFormat("{0}.registerEvent('OnClientDeleteCategory',{1});", ID, OnClientDeleteCategory);
			}
			script.Append("}");

			// With the helper reporting AJAX, the init function runs as soon as the script runs.
			// Otherwise it is chained onto window.onload, and any handler that was already there
			// is called first.
			if (myScriptManager.isAjax)
			{
				script.AppendFormat("init{0}();", ID);
			}
			else
			{
				// old{ID}load is an implicit global that keeps the previous onload handler.
				script.AppendFormat("old{0}load = window.onload;", ID);
				script.Append("window.onload=function(evt)");
				script.Append("{");
				script.AppendFormat("if (old{0}load!=null) old{0}load();", ID);
				script.AppendFormat("init{0}();", ID);
				script.Append("};");
			}
			script.Append("</script> ");

			return script.ToString();
		}
		#endregion

		#region Other blocks


		/// <summary>
		/// Walks up from the base type of the page's runtime type and compares each full type name
		/// with DrameTec.alriLia.
		/// </summary>
		private bool CheckAjaxPageInheritance()
		{
			Type basetype = Page.GetType().BaseType;
			while (basetype != null)
			{
				if (basetype.ToString() == "DrameTec.alriLia")
				{
					return true;
				}
				else
				{
					try
					{
						// It moves up by creating an instance of the current type and reading that
						// instance's BaseType. If the type cannot be created, for example when it
						// is abstract or has no public parameterless constructor, the search ends
						// with false.
						basetype = Activator.CreateInstance(basetype).GetType().BaseType;
					}
					catch
					{
						return false;
					}
				}
			}
			// When the chain reaches the top without a match, the result is false.
			return false;
		}

		/// <summary>
		/// Each call replaces all three data sources with fresh objects, so parameters are added to
		/// empty collections and never duplicated.
		/// </summary>
		private void initSqlDataSources()
		{
			EventsDataSource = new SqlDataSource();
			EventsDataSource.ProviderName = ProviderName;
			EventsDataSource.ConnectionString = ConnectionString;

			// Table names are spliced in with String.Format while values travel as @ parameters;
			// square brackets quote the column names.
			EventsDataSource.SelectCommand = String.Format(
				"SELECT * FROM {0} WHERE [UserID]=@UserID", EventsTableName
			);
			EventsDataSource.InsertCommand = String.Format(
				"INSERT INTO {0} ([Subject], [StartTime], [EndTime], [Place], [UserID], [RecurrenceRule], [RecurrenceParentID],[Description],[CategoryID] ) "
				+ "VALUES (@Subject, @StartTime, @EndTime "
				+ ", @Place, @UserID, @RecurrenceRule, @RecurrenceParentID, @Description, @CategoryID)", EventsTableName
			);
			EventsDataSource.UpdateCommand = String.Format(
				"UPDATE {0} SET [Subject] = @Subject, [StartTime] = @StartTime, [EndTime] = @EndTime, [Place] = @Place, [RecurrenceRule] = @RecurrenceRule, "
				+ "[RecurrenceParentID] = @RecurrenceParentID,[Description] = @Description,[CategoryID] = @CategoryID WHERE (ID = @ID) and ([UserID] = @UserID)", EventsTableName
			);
			EventsDataSource.DeleteCommand = String.Format("DELETE FROM {0} WHERE ([ID] = @ID) and ( [UserID] = @UserID)", EventsTableName);

			// Parameter types come from TypeCode values: new DateTime().GetTypeCode() is
			// TypeCode.DateTime and "".GetTypeCode() is TypeCode.String.
			EventsDataSource.SelectParameters.Add("UserID", TypeCode.Int32, "0");
			EventsDataSource.SelectParameters.Add("StartPeriod", new DateTime().GetTypeCode(), "");
			EventsDataSource.SelectParameters.Add("EndPeriod", new DateTime().GetTypeCode(), "");


			// These defaults are placeholders; addEvent overwrites UserID, Subject, the times,
			// Place, Description and CategoryID before each insert.
			EventsDataSource.InsertParameters.Add("Subject", "".GetTypeCode(), "");
			EventsDataSource.InsertParameters.Add("StartTime", new DateTime().GetTypeCode(), "");
			EventsDataSource.InsertParameters.Add("EndTime", new DateTime().GetTypeCode(), "");
			EventsDataSource.InsertParameters.Add("Place", "".GetTypeCode(), "");
			EventsDataSource.InsertParameters.Add("UserID", TypeCode.Int32, "0");
			EventsDataSource.InsertParameters.Add("RecurrenceRule", "".GetTypeCode(), "");
			EventsDataSource.InsertParameters.Add("RecurrenceParentID", TypeCode.Int32, "0");
			EventsDataSource.InsertParameters.Add("Description", "".GetTypeCode(), "");
			EventsDataSource.InsertParameters.Add("CategoryID", TypeCode.Int32, "0");

			// The update and delete parameters carry ID and UserID, matching the WHERE clauses of
			// their commands.
			EventsDataSource.UpdateParameters.Add("Subject", TypeCode.String, "");
			EventsDataSource.UpdateParameters.Add("StartTime", new DateTime().GetTypeCode(), "");
			EventsDataSource.UpdateParameters.Add("EndTime", new DateTime().GetTypeCode(), "");
			EventsDataSource.UpdateParameters.Add("Place", "".GetTypeCode(), "");
			EventsDataSource.UpdateParameters.Add("RecurrenceRule", "".GetTypeCode(), "");
			EventsDataSource.UpdateParameters.Add("RecurrenceParentID", TypeCode.Int32, "0");
			EventsDataSource.UpdateParameters.Add("Description", "".GetTypeCode(), "");
			EventsDataSource.UpdateParameters.Add("CategoryID", TypeCode.Int32, "0");
			EventsDataSource.UpdateParameters.Add("ID", TypeCode.Int32, "0");
			EventsDataSource.UpdateParameters.Add("UserID", TypeCode.Int32, "0");

			EventsDataSource.DeleteParameters.Add("ID", TypeCode.Int32, "0");
			EventsDataSource.DeleteParameters.Add("UserID", TypeCode.Int32, "0");

			UserSettingsDataSource = new SqlDataSource();
			UserSettingsDataSource.ProviderName = ProviderName;
			UserSettingsDataSource.ConnectionString = ConnectionString;

			// Selects exactly the columns Login reads by name.
			UserSettingsDataSource.SelectCommand = String.Format(
				"SELECT [Language], [Timezone], [DateFormat], [ShowWeekend],[WeekStart] "
				+ ",[TimeFormat], [DefaultView], [CustomViewDayNumber],[BoundStartDate],[BoundEndDate],[ShowAllEvents] "
				+ "FROM {0} WHERE [UserID]=@UserID", UserSettingsTableName
			);
			UserSettingsDataSource.InsertCommand = String.Format(
				"INSERT INTO {0} ([UserID],[Language], [Timezone], [DateFormat], [ShowWeekend],[WeekStart] "
				+ ",[TimeFormat], [DefaultView], [CustomViewDayNumber], [BoundStartDate], [BoundEndDate],[ShowAllEvents]) "
				+ "VALUES (@UserID,@Language, @Timezone, @DateFormat, @ShowWeekend, @WeekStart, @TimeFormat, @DefaultView, @CustomViewDayNumber, @BoundStartDate, @BoundEndDate,@ShowAllEvents)",
				UserSettingsTableName
			);
			UserSettingsDataSource.UpdateCommand = String.Format(
				"UPDATE {0} SET [UserID] = @UserID, [Language] = @Language, [Timezone] = @Timezone, [DateFormat] = @DateFormat, [TimeFormat] = @TimeFormat,"
				+ "[ShowWeekend] = @ShowWeekend,[WeekStart] = @WeekStart, [DefaultView] = @DefaultView, [CustomViewDayNumber] = @CustomViewDayNumber,"
				+ "[BoundStartDate] = @BoundStartDate, [BoundEndDate] = @BoundEndDate,[ShowAllEvents]=@ShowAllEvents WHERE (UserID = @UserID)",
				UserSettingsTableName
			);
			UserSettingsDataSource.DeleteCommand = String.Format(
				"DELETE FROM {0} WHERE [UserID] = @UserID",
				UserSettingsTableName
			);

			// UserID is declared as String for the settings table but as Int32 for the events and
			// categories tables.
			UserSettingsDataSource.SelectParameters.Add("UserID", "".GetTypeCode(), "0");

			UserSettingsDataSource.InsertParameters.Add("UserID", "".GetTypeCode(), "0");
			UserSettingsDataSource.InsertParameters.Add("Language", "".GetTypeCode(), "");
			// float.MinValue.GetTypeCode() yields TypeCode.Single for Timezone.
			UserSettingsDataSource.InsertParameters.Add("Timezone", float.MinValue.GetTypeCode(), "0");
			UserSettingsDataSource.InsertParameters.Add("DateFormat", "".GetTypeCode(), "");
			UserSettingsDataSource.InsertParameters.Add("ShowWeekend", TypeCode.Int32, "0");
			UserSettingsDataSource.InsertParameters.Add("WeekStart", TypeCode.Int32, "0");
			UserSettingsDataSource.InsertParameters.Add("TimeFormat", "".GetTypeCode(), "");
			UserSettingsDataSource.InsertParameters.Add("DefaultView", TypeCode.Int32, "0");
			UserSettingsDataSource.InsertParameters.Add("CustomViewDayNumber", TypeCode.Int32, "0");
			// The default bound dates are the time at which the data sources were built, stored as
			// text.
			UserSettingsDataSource.InsertParameters.Add("BoundStartDate", new DateTime().GetTypeCode(), DateTime.Now.ToString());
			UserSettingsDataSource.InsertParameters.Add("BoundEndDate", new DateTime().GetTypeCode(), DateTime.Now.ToString());
			// false.GetTypeCode() yields TypeCode.Boolean.
			UserSettingsDataSource.InsertParameters.Add("ShowAllEvents", false.GetTypeCode(), "false");

			UserSettingsDataSource.UpdateParameters.Add("UserID", "".GetTypeCode(), "0");
			UserSettingsDataSource.UpdateParameters.Add("Language", "".GetTypeCode(), "");
			UserSettingsDataSource.UpdateParameters.Add("Timezone", float.MinValue.GetTypeCode(), "0");
			UserSettingsDataSource.UpdateParameters.Add("DateFormat", "".GetTypeCode(), "");
			UserSettingsDataSource.UpdateParameters.Add("TimeFormat", "".GetTypeCode(), "");
			UserSettingsDataSource.UpdateParameters.Add("ShowWeekend", TypeCode.Int32, "0");
			UserSettingsDataSource.UpdateParameters.Add("WeekStart", TypeCode.Int32, "0");
			UserSettingsDataSource.UpdateParameters.Add("DefaultView", TypeCode.Int32, "0");
			UserSettingsDataSource.UpdateParameters.Add("CustomViewDayNumber", TypeCode.Int32, "0");
			UserSettingsDataSource.UpdateParameters.Add("BoundStartDate", new DateTime().GetTypeCode(), DateTime.Now.ToString());
			UserSettingsDataSource.UpdateParameters.Add("BoundEndDate", new DateTime().GetTypeCode(), DateTime.Now.ToString());
			UserSettingsDataSource.UpdateParameters.Add("ShowAllEvents", false.GetTypeCode(), "false");

			UserSettingsDataSource.DeleteParameters.Add("UserID", "".GetTypeCode(), "0");


			CategoriesDataSource = new SqlDataSource();
			CategoriesDataSource.ProviderName = ProviderName;
			CategoriesDataSource.ConnectionString = ConnectionString;

			// Selects a single category by both user and ID; getCategory sets these two
			// parameters.
			CategoriesDataSource.SelectCommand = String.Format(
				"SELECT [ID], [Name], [Show], [Theme] FROM {0} WHERE ([UserID]=@UserID) and ([ID] = @ID)",
				CategoriesTableName
			);
			CategoriesDataSource.InsertCommand = String.Format(
				"INSERT INTO {0} ([Name], [UserID], [Show], [Theme]) VALUES (@Name, @UserID, @Show, @Theme)",
				CategoriesTableName
			);
			CategoriesDataSource.UpdateCommand = String.Format(
				"UPDATE {0} SET [Name] = @Name, [Show] = @Show, [Theme] = @Theme WHERE ([UserID] = @UserID) and ([ID] = @ID)",
				CategoriesTableName
			);
			CategoriesDataSource.DeleteCommand = String.Format(
				"DELETE FROM {0} WHERE [ID] = @ID",
				CategoriesTableName
			);

			// getCategory overwrites these placeholder values before each select.
			CategoriesDataSource.SelectParameters.Add("UserID", TypeCode.Int32, "0");
			CategoriesDataSource.SelectParameters.Add("ID", TypeCode.Int32, "0");

			CategoriesDataSource.InsertParameters.Add("Name", "".GetTypeCode(), "");
			CategoriesDataSource.InsertParameters.Add("UserID", TypeCode.Int32, "0");
			CategoriesDataSource.InsertParameters.Add("Show", false.GetTypeCode(), "false");
			CategoriesDataSource.InsertParameters.Add("Theme", "".GetTypeCode(), "");
			CategoriesDataSource.UpdateParameters.Add("Name", "".GetTypeCode(), "");
			CategoriesDataSource.UpdateParameters.Add("Show", false.GetTypeCode(), "false");
			CategoriesDataSource.UpdateParameters.Add("Theme", "".GetTypeCode(), "");
			CategoriesDataSource.UpdateParameters.Add("UserID", TypeCode.Int32, "0");
			CategoriesDataSource.UpdateParameters.Add("ID", TypeCode.Int32, "0");

			CategoriesDataSource.DeleteParameters.Add("ID", TypeCode.Int32, "0");

			// This is set last, so an exception during the first build leaves it false.
			succeedInitDatabase = true;
		}
		/// <summary>
		/// Method for converting object to string.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private String specialToString(Object obj)
		{
			// A null object turns into the text null instead of throwing.
			if (obj == null)
			{
				return "null";
			}
			return obj.ToString();
		}
		/// <summary>
		/// Method for writing a value as XML attribute text.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private static String xmlAttr(Object obj)
		{
			// Returns empty text for null. Otherwise it escapes &, <, >, quotes and apostrophes,
			// so Tom's & Co becomes Tom&apos;s &amp; Co and cannot end the single-quoted
			// attributes used in replies.
			if (obj == null)
			{
				return "";
			}
			return System.Security.SecurityElement.Escape(obj.ToString());
		}
		#endregion

		#region PostBack Methods
		/// <summary>
		/// Raise PostBackData Changed
		/// </summary>
		public void RaisePostDataChangedEvent()
		{

		}

		/// <summary>
		/// Because this returns false, ASP.NET never calls RaisePostDataChangedEvent for this
		/// control.
		/// </summary>
		public Boolean LoadPostData(String postDataKey, NameValueCollection postCollection)
		{
			return false;
		}

		#endregion

		#region CallBacks

		/// <summary>
		/// Raise Call Back Event
		/// </summary>
		/// <param name="eventArgument"></param>
		public void RaiseCallbackEvent(String eventArgument)
		{
			// The client sends XML with square brackets in place of angle brackets, so [r rid='1'
			// type='Init'/] becomes <r rid='1' type='Init'/>; every [ or ] in the text is
			// converted, including any inside values.
			xmlRequest = eventArgument.Replace("[", "<").Replace("]", ">");
			// A fresh builder is made for each callback; ASP.NET calls GetCallbackResult after
			// this method, and that call returns the builder's text.
			xmlResponse = new StringBuilder();
			XmlDocument parser = new XmlDocument();
			// With a null resolver the parser does not fetch external resources named in the
			// request.
			parser.XmlResolver = null;
			parser.LoadXml(xmlRequest);

			// rid is echoed in the result element so the client can pair replies with requests; a
			// missing rid or type attribute throws when Value is read.
			String rid = parser.FirstChild.Attributes["rid"].Value;
			String type = parser.FirstChild.Attributes["type"].Value;

			switch (type)
			{
				case "EventsLoad":
					// The decoded request is copied inside the result element, right after its
					// opening tag.
					xmlResponse.AppendFormat("<result rid='{0}' type='EventsLoad'>", rid).Append(xmlRequest);
					DateTime start = Convert.ToDateTime(parser.FirstChild.Attributes["start"].Value);
					DateTime end = Convert.ToDateTime(parser.FirstChild.Attributes["end"].Value);
					Event[] events = getEvents(start, end);

					for (int i = 0; i < events.Length; i++)
					{
						String IsEditable = "1";
						// Stored times are shifted by Timezone hours for display: with Timezone 2,
						// a stored 08:00 is sent as 10:00.
						events[i].StartTime = events[i].StartTime.AddHours(settings.Timezone);
						events[i].EndTime = events[i].EndTime.AddHours(settings.Timezone);

						// An event is editable only when its owner matches the id kept in view
						// state; with ShowAllEvents, other users' events come back with isEditable
						// 0.
						if (events[i].UserID.ToString() != ViewState["SchedulerUserID"].ToString())
						{
							IsEditable = "0";
						}

						// EventsLoad sends Subject and Place but not Description or CategoryID;
						// times use the server culture's default format.
						xmlResponse.AppendFormat(
						   "<event id='{0}' Subject='{1}' StartTime='{2}' EndTime='{3}' Place='{4}'  isEditable='{5}'></event>",
							events[i].ID, xmlAttr(events[i].Subject), events[i].StartTime.ToString(), events[i].EndTime.ToString(), xmlAttr(events[i].Place), IsEditable
					   );
					}

					break;

				case "Init":
					// Init replies with the settings first, then the events of the requested
					// range, then all categories of the user.
					xmlResponse.AppendFormat("<result rid='{0}' type='Init'>", rid);

					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "Language", xmlAttr(settings.Language));
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "Timezone", settings.Timezone);
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "DateFormat", xmlAttr(settings.DateFormat));
					// TimeFormat is written as the enum member name, which is the same TwelveHours
					// text that UpdateSettings recognises.
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "TimeFormat", settings.TimeFormat);
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "ShowWeekend", settings.getShowWeekend());
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "WeekStart", settings.getWeekStart());
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "DefaultView", settings.getDefaultView());
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "CustomViewDayNumber", settings.CustomViewDayNumber);
					// ShowAllEvents is sent as lower-case true or false.
					xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "ShowAllEvents", settings.ShowAllEvents.ToString().ToLower());

					start = Convert.ToDateTime(parser.FirstChild.Attributes["start"].Value);
					end = Convert.ToDateTime(parser.FirstChild.Attributes["end"].Value);
					// Events and their editability are built exactly as in EventsLoad, with
					// Description and CategoryID added to each element.
					events = getEvents(start, end);

					for (int i = 0; i < events.Length; i++)
					{
						String IsEditable = "1";
						events[i].StartTime = events[i].StartTime.AddHours(settings.Timezone);
						events[i].EndTime = events[i].EndTime.AddHours(settings.Timezone);

						if (events[i].UserID.ToString() != ViewState["SchedulerUserID"].ToString())
						{
							IsEditable = "0";
						}

						xmlResponse.AppendFormat(
							"<event id='{0}' Subject='{1}' StartTime='{2}' EndTime='{3}' Place='{4}' Description='{5}' CategoryID='{6}' isEditable='{7}'></event>",
							events[i].ID, xmlAttr(events[i].Subject), events[i].StartTime.ToString(), events[i].EndTime.ToString(), xmlAttr(events[i].Place), xmlAttr(events[i].Description), events[i].CategoryID, IsEditable
						);
					}

					Category[] categories = getCategories();

					for (int i = 0; i < categories.Length; i++)
					{
						xmlResponse.AppendFormat(
							"<category id='{0}' Name='{1}' Show='{2}' Theme='{3}'></category>",
							categories[i].ID, xmlAttr(categories[i].Name), categories[i].Show, xmlAttr(categories[i].Theme)
						);
					}

					break;
				case "CreateCategory":
					xmlResponse.AppendFormat("<result rid='{0}' type='CreateCategory'>", rid);

					// The category is read from the first child element of the request root.
					XmlNode catNode = parser.FirstChild.FirstChild;

					SchedulerCreateCategoryArg catArgs = new SchedulerCreateCategoryArg();
					SchedulerBeforeCreateCategoryArg beforeCatArgs = new
					SchedulerBeforeCreateCategoryArg();

					beforeCatArgs.CreatedCategory = new Category(
						catNode.Attributes["Name"].Value,
						Convert.ToBoolean(catNode.Attributes["Show"].Value),
						catNode.Attributes["Theme"].Value);

					OnBeforeCreateCategory(beforeCatArgs);

					if (!beforeCatArgs.CreateCategoryCancel)
					{
						// addCategory returns the object it was given, with its new ID committed.
						catArgs.CreatedCategory = addCategory(beforeCatArgs.CreatedCategory);
						if (catArgs.CreatedCategory != null)
						{
							xmlResponse.AppendFormat(
							   "<category id='{0}' Name='{1}' Show='{2}' Theme='{3}'></category>",
								catArgs.CreatedCategory.ID, xmlAttr(catArgs.CreatedCategory.Name), catArgs.CreatedCategory.Show, xmlAttr(catArgs.CreatedCategory.Theme)
						   );
							catArgs.setCreateSucceed(true);
						}
						else
						{
							// This branch runs only if addCategory returns null.
							xmlResponse.AppendFormat("<message type='error' content='Unable to create your category.' />");
							catArgs.setCreateSucceed(false);
						}
					}
					else
					{
						xmlResponse.AppendFormat("<message type='info' action='CreateCategory' content='Create Category is canceled'/>");
					}

					OnCreateCategory(catArgs);

					break;
				case "DeleteCategory":
					xmlResponse.AppendFormat("<result rid='{0}' type='DeleteCategory'>", rid);

					XmlNode catNode1 = parser.FirstChild.FirstChild;
					SchedulerDeleteCategoryArg catArgs1 = new SchedulerDeleteCategoryArg();
					SchedulerBeforeDeleteCategoryArg beforeCatArgs1 = new
					SchedulerBeforeDeleteCategoryArg();

					// The lookup filters by the request id and the current user.
					beforeCatArgs1.DeletedCategory = getCategory(Convert.ToInt32(catNode1.Attributes["id"].Value));

					// A separate copy with the same name, flag, theme, ID and owner goes to the
					// after-event, so changes handlers make to the before object do not reach it.
					catArgs1.DeletedCategory = new Category(beforeCatArgs1.DeletedCategory.Name, beforeCatArgs1.DeletedCategory.Show, beforeCatArgs1.DeletedCategory.Theme);
					catArgs1.DeletedCategory.Commit(this, beforeCatArgs1.DeletedCategory.ID, beforeCatArgs1.DeletedCategory.UserID);

					OnBeforeDeleteCategory(beforeCatArgs1);

					if (!beforeCatArgs1.DeleteCategoryCancel)
					{
						// Delete is called on the object the before-handlers saw; its boolean
						// result picks the reply.
						if (beforeCatArgs1.DeletedCategory.Delete())
						{
							// Every outcome returns the category id, preceded by a message element
							// when the delete failed or was cancelled.
							xmlResponse.AppendFormat(
							   "<category id='{0}' ></category>",
								beforeCatArgs1.DeletedCategory.ID
						   );
							catArgs1.setDeleteSucceed(true);
						}
						else
						{
							xmlResponse.AppendFormat("<message type='error' content='Unable to delete this category'/>");
							xmlResponse.AppendFormat(
							   "<category id='{0}' ></category>",
								beforeCatArgs1.DeletedCategory.ID
						   );
							catArgs1.setDeleteSucceed(false);
						}
					}
					else
					{
						xmlResponse.AppendFormat("<message type='info' content='Category delete cancel'/>");
						xmlResponse.AppendFormat(
								"<category id='{0}' ></category>",
								beforeCatArgs1.DeletedCategory.ID
						);
						catArgs1.setDeleteSucceed(false);
					}

					OnDeleteCategory(catArgs1);

					break;
				case "UpdateCategories":
					xmlResponse.AppendFormat("<result rid='{0}' type='UpdateCategories'>", rid);

					// Here the root element itself is the container: each child is one category
					// with id, Name, Show and Theme attributes.
					XmlNode catNode2 = parser.FirstChild;
					SchedulerUpdateCategoriesArg catArgs2 = new SchedulerUpdateCategoriesArg();
					SchedulerBeforeUpdateCategoriesArg beforeCatArgs2 = new
					SchedulerBeforeUpdateCategoriesArg();

					beforeCatArgs2.UpdatedCategories = new Category[catNode2.ChildNodes.Count];
					beforeCatArgs2.OriginalCategories = new Category[catNode2.ChildNodes.Count];

					for (int i = 0; i < catNode2.ChildNodes.Count; i++)
					{
						XmlNode curNode = catNode2.ChildNodes[i];

						beforeCatArgs2.UpdatedCategories[i] = new Category(
							curNode.Attributes["Name"].Value,
							Convert.ToBoolean(curNode.Attributes["Show"].Value),
							curNode.Attributes["Theme"].Value
						);

						// Each updated category takes the request's id and the current user id
						// through Commit.
						beforeCatArgs2.UpdatedCategories[i].Commit(this, Convert.ToInt32(curNode.Attributes["id"].Value), settings.UserID);

						// The originals are fetched before any save, so on cancellation they hold
						// the stored state.
						beforeCatArgs2.OriginalCategories[i] = getCategory(Convert.ToInt32(curNode.Attributes["id"].Value));
					}
					OnBeforeUpdateCategories(beforeCatArgs2);

					if (!beforeCatArgs2.UpdateCategoriesCancel)
					{
						for (int i = 0; i < beforeCatArgs2.UpdatedCategories.Length; i++)
						{
							// Only categories whose Save returns true are echoed; the success flag
							// below is set once for the whole batch.
							if (beforeCatArgs2.UpdatedCategories[i].Save())
							{
								xmlResponse.AppendFormat(
									"<category id='{0}' Name='{1}' Show='{2}' Theme='{3}'></category>",
									beforeCatArgs2.UpdatedCategories[i].ID, xmlAttr(beforeCatArgs2.UpdatedCategories[i].Name), beforeCatArgs2.UpdatedCategories[i].Show, xmlAttr(beforeCatArgs2.UpdatedCategories[i].Theme)
								);
							}
						}
						catArgs2.setUpdateSucceed(true);
						catArgs2.UpdatedCategories = beforeCatArgs2.UpdatedCategories;
					}
					else
					{
						xmlResponse.AppendFormat("<message type='info' action='CategoryUpdate' content='Updating Category is canceled.'/>");
						// On cancellation the stored versions are sent back so the client can show
						// them again.
						for (int i = 0; i < beforeCatArgs2.OriginalCategories.Length; i++)
						{
							xmlResponse.AppendFormat(
								"<category id='{0}' Name='{1}' Show='{2}' Theme='{3}'></category>",
								beforeCatArgs2.OriginalCategories[i].ID, xmlAttr(beforeCatArgs2.OriginalCategories[i].Name), beforeCatArgs2.OriginalCategories[i].Show, xmlAttr(beforeCatArgs2.OriginalCategories[i].Theme)
							);
						}
						catArgs2.setUpdateSucceed(false);
						catArgs2.UpdatedCategories = beforeCatArgs2.OriginalCategories;
					}

					OnUpdateCategories(catArgs2);
					break;

				case "UpdateEvent":
					xmlResponse.AppendFormat("<result rid='{0}' type='UpdateEvent'>", rid);
					// The event is read from the first child element of the request root.
					XmlNode eventNode = parser.FirstChild.FirstChild;
					Boolean bOverlap = false;
					SchedulerUpdateEventArg eventArgs = new SchedulerUpdateEventArg();
					SchedulerBeforeUpdateEventArg beforeEventArgs = new
					SchedulerBeforeUpdateEventArg();

					// The stored event must exist for this user. Otherwise only an error message
					// is returned and no update events are raised.
					beforeEventArgs.OriginalEvent = getEvent(Convert.ToInt32(eventNode.Attributes["id"].Value));

					if (beforeEventArgs.OriginalEvent != null)
					{
						// Built from the request attributes, with the view state user as owner.
						beforeEventArgs.UpdatedEvent = new Event(
						  eventNode.Attributes["Subject"].Value,
						  Convert.ToDateTime(eventNode.Attributes["StartTime"].Value),
						  Convert.ToDateTime(eventNode.Attributes["EndTime"].Value),
						  eventNode.Attributes["Place"].Value,
						  eventNode.Attributes["Description"].Value,
						  Convert.ToInt32(eventNode.Attributes["CategoryID"].Value),
						  ViewState["SchedulerUserID"].ToString()
						);

						beforeEventArgs.UpdatedEvent.Commit(this, Convert.ToInt32(eventNode.Attributes["id"].Value), settings.UserID);
						// Client times are shifted back by Timezone before saving: with Timezone
						// 2, a client 10:00 is stored as 08:00, the inverse of the shift in
						// EventsLoad.
						beforeEventArgs.UpdatedEvent.StartTime = beforeEventArgs.UpdatedEvent.StartTime.AddHours((-1) * this.settings.Timezone);
						beforeEventArgs.UpdatedEvent.EndTime = beforeEventArgs.UpdatedEvent.EndTime.AddHours((-1) * this.settings.Timezone);

						// The before-handler runs ahead of the overlap test, so any change it
						// makes to UpdatedEvent is what gets checked and saved.
						OnBeforeUpdateEvent(beforeEventArgs);

						if (!this.AllowOverLappingEvents)
						{
							// The overlap query runs only when overlapping events are disallowed.
							bOverlap = CheckIfOverlappingEvent(beforeEventArgs.UpdatedEvent);
						}
						if (!bOverlap)
						{
							if (!beforeEventArgs.UpdateEventCancel)
							{
								if (beforeEventArgs.UpdatedEvent.Save())
								{
									// After a successful save the times are shifted forward again,
									// so the reply matches what the client shows.
									beforeEventArgs.UpdatedEvent.StartTime = beforeEventArgs.UpdatedEvent.StartTime.AddHours(settings.Timezone);
									beforeEventArgs.UpdatedEvent.EndTime = beforeEventArgs.UpdatedEvent.EndTime.AddHours(settings.Timezone);

									xmlResponse.AppendFormat(
										"<event id='{0}' Subject='{1}' StartTime='{2}' EndTime='{3}' Place='{4}' Description='{5}' CategoryID='{6}' IsEditable='1'></event>",
										beforeEventArgs.UpdatedEvent.ID, xmlAttr(beforeEventArgs.UpdatedEvent.Subject), beforeEventArgs.UpdatedEvent.StartTime, beforeEventArgs.UpdatedEvent.EndTime, xmlAttr(beforeEventArgs.UpdatedEvent.Place), xmlAttr(beforeEventArgs.UpdatedEvent.Description), beforeEventArgs.UpdatedEvent.CategoryID
									);
									eventArgs.setUpdateSucceed(true);
								}
								else
								{
									// After a failed save the stored event is read again and sent
									// back beside the error.
									Event theOriginalEvent = getEvent(Convert.ToInt32(eventNode.Attributes["id"].Value));

									xmlResponse.AppendFormat("<message type='error' action='none' content='Unable to update your event' />");

									xmlResponse.AppendFormat(
										"<event id='{0}' Subject='{1}' StartTime='{2}' EndTime='{3}' Place='{4}' Description='{5}' CategoryID='{6}' IsEditable='1'></event>",
										theOriginalEvent.ID, xmlAttr(theOriginalEvent.Subject), theOriginalEvent.StartTime, theOriginalEvent.EndTime, xmlAttr(theOriginalEvent.Place), xmlAttr(theOriginalEvent.Description), theOriginalEvent.CategoryID
									);

									eventArgs.setUpdateSucceed(false);
								}
							}
							else
							{
								// A cancelled update sends back the stored event with an info
								// message.
								Event theOriginalEvent = getEvent(Convert.ToInt32(eventNode.Attributes["id"].Value));

								xmlResponse.AppendFormat("<message type='info' action='UpdateEventCancel' content='Update Event is canceled'/>");

								xmlResponse.AppendFormat(
									"<event id='{0}' Subject='{1}' StartTime='{2}' EndTime='{3}' Place='{4}' Description='{5}' CategoryID='{6}' IsEditable='1'></event>",
									theOriginalEvent.ID, xmlAttr(theOriginalEvent.Subject), theOriginalEvent.StartTime, theOriginalEvent.EndTime, xmlAttr(theOriginalEvent.Place), xmlAttr(theOriginalEvent.Description), theOriginalEvent.CategoryID
								);
								eventArgs.setUpdateSucceed(false);
							}
						}
						else
						{
							// A detected overlap sends back the stored event with an info message.
							Event theOriginalEvent = getEvent(Convert.ToInt32(eventNode.Attributes["id"].Value));

							xmlResponse.AppendFormat("<message type='info' action='UpdateEventCancel' content='Overlapping events are prohibited.  Please add your event in an empty time slot.'/>");

							xmlResponse.AppendFormat(
								"<event id='{0}' Subject='{1}' StartTime='{2}' EndTime='{3}' Place='{4}' Description='{5}' CategoryID='{6}' IsEditable='1'></event>",
								theOriginalEvent.ID, xmlAttr(theOriginalEvent.Subject), theOriginalEvent.StartTime, theOriginalEvent.EndTime, xmlAttr(theOriginalEvent.Place), xmlAttr(theOriginalEvent.Description), theOriginalEvent.CategoryID
							);

							eventArgs.setUpdateSucceed(false);
						}
						// The after-event receives a fresh copy read from the database, reflecting
						// what was actually stored.
						eventArgs.UpdatedEvent = getEvent(Convert.ToInt32(eventNode.Attributes["id"].Value));
						OnUpdateEvent(eventArgs);
					}
					else
					{
						Event retrievedEvent = getEvent(Convert.ToInt32(eventNode.Attributes["id"].Value));
						xmlResponse.AppendFormat("<message type='error' action='none' content='Unable to update your event' />");
						eventArgs.setUpdateSucceed(false);
					}
					break;

				case "DeleteEvent":
					xmlResponse.AppendFormat("<result rid='{0}' type='DeleteEvent'>", rid);
					XmlNode delEventNode = parser.FirstChild.FirstChild;
					SchedulerDeleteEventArg delEventArgs = new SchedulerDeleteEventArg();
					SchedulerBeforeDeleteEventArg beforeDelEventArgs = new
					SchedulerBeforeDeleteEventArg();

					// The lookup filters by the request id and the current user.
					beforeDelEventArgs.DeletedEvent = getEvent(Convert.ToInt32(delEventNode.Attributes["id"].Value));

					if (beforeDelEventArgs.DeletedEvent != null)
					{
						// The after-event gets the result of Clone, taken before the
						// before-handlers run.
						delEventArgs.DeletedEvent = beforeDelEventArgs.DeletedEvent.Clone();

						OnBeforeDeleteEvent(beforeDelEventArgs);

						if (!beforeDelEventArgs.DeleteEventCancel)
						{
							// Delete's boolean result picks between the plain id reply and the
							// reply with an error message.
							if (beforeDelEventArgs.DeletedEvent.Delete())
							{
								xmlResponse.AppendFormat(
									"<event id='{0}' ></event>",
									beforeDelEventArgs.DeletedEvent.ID
								);
								delEventArgs.setDeleteSucceed(true);
							}
							else
							{
								xmlResponse.AppendFormat("<message type='error' content='Unable to delete this event'/>");
								xmlResponse.AppendFormat(
								   "<event id='{0}' ></event>",
									beforeDelEventArgs.DeletedEvent.ID
							   );
								delEventArgs.setDeleteSucceed(false);
							}
						}
						else
						{
							xmlResponse.AppendFormat("<message type='info' content='Event delete cancel'/>");
							xmlResponse.AppendFormat(
									"<event id='{0}' ></event>",
									beforeDelEventArgs.DeletedEvent.ID
							);
							delEventArgs.setDeleteSucceed(false);
						}
						OnDeleteEvent(delEventArgs);
					}
					else
					{
						// When no event matched, the id from the request is echoed and no delete
						// events are raised.
						xmlResponse.AppendFormat("<message type='error' content='Unable to delete this event'/>");
						xmlResponse.AppendFormat(
								"<event id='{0}' ></event>",
								delEventNode.Attributes["id"].Value
						);
						delEventArgs.setDeleteSucceed(false);
					}
					break;

				case "CreateEvent":
					xmlResponse.AppendFormat("<result rid='{0}' type='CreateEvent'>", rid);

					XmlNode eventNode2 = parser.FirstChild.FirstChild;
					Boolean bOverlap2 = false;
					SchedulerCreateEventArg eventArgs2 = new SchedulerCreateEventArg();
					SchedulerBeforeCreateEventArg beforeEventArgs2 = new
					SchedulerBeforeCreateEventArg();

					// Built from the request attributes with the view state user as owner; the
					// request carries no id for a new event.
					beforeEventArgs2.CreatedEvent = new Event(
						eventNode2.Attributes["Subject"].Value,
						Convert.ToDateTime(eventNode2.Attributes["StartTime"].Value),
						Convert.ToDateTime(eventNode2.Attributes["EndTime"].Value),
						eventNode2.Attributes["Place"].Value,
						eventNode2.Attributes["Description"].Value,
						Convert.ToInt32(eventNode2.Attributes["CategoryID"].Value),
						ViewState["SchedulerUserID"].ToString()
					);

					// Client times are converted to stored times the same way as in UpdateEvent,
					// by subtracting Timezone hours.
					beforeEventArgs2.CreatedEvent.StartTime = beforeEventArgs2.CreatedEvent.StartTime.AddHours((-1) * this.settings.Timezone);
					beforeEventArgs2.CreatedEvent.EndTime = beforeEventArgs2.CreatedEvent.EndTime.AddHours((-1) * this.settings.Timezone);

					// The before-handler runs ahead of the overlap test, so its changes are what
					// gets checked and inserted.
					OnBeforeCreateEvent(beforeEventArgs2);
					if (!this.AllowOverLappingEvents)
					{
						bOverlap2 = CheckIfOverlappingEvent(beforeEventArgs2.CreatedEvent);
					}
					if (!bOverlap2)
					{
						if (!beforeEventArgs2.CreateEventCancel)
						{
							// addEvent inserts the event and returns the same object with its new
							// ID; the times are then shifted forward for the reply.
							eventArgs2.CreatedEvent = addEvent(beforeEventArgs2.CreatedEvent);
							if (eventArgs2.CreatedEvent != null)
							{
								eventArgs2.CreatedEvent.StartTime = eventArgs2.CreatedEvent.StartTime.AddHours(settings.Timezone);
								eventArgs2.CreatedEvent.EndTime = eventArgs2.CreatedEvent.EndTime.AddHours(settings.Timezone);

								xmlResponse.AppendFormat(
									"<event id='{0}' Subject='{1}' StartTime='{2}' EndTime='{3}' Place='{4}' Description='{5}' CategoryID='{6}' IsEditable='1'></event>",
									eventArgs2.CreatedEvent.ID, xmlAttr(eventArgs2.CreatedEvent.Subject), eventArgs2.CreatedEvent.StartTime, eventArgs2.CreatedEvent.EndTime, xmlAttr(eventArgs2.CreatedEvent.Place), xmlAttr(eventArgs2.CreatedEvent.Description), eventArgs2.CreatedEvent.CategoryID
								);
								eventArgs2.setCreateSucceed(true);
							}
							else
							{
								xmlResponse.AppendFormat("<message type='error' content='Unable to create your event.' />");
								eventArgs2.setCreateSucceed(false);
							}
						}
						else
						{
							xmlResponse.AppendFormat("<message type='info' action='CreateEventCancel' content='Create Event cancel' />");
							eventArgs2.setCreateSucceed(false);
						}
					}
					else
					{
						xmlResponse.AppendFormat("<message type='info' action='CreateEventCancel' content='Overlapping events are prohibited.  Please add your event in an empty time slot.' />");
						eventArgs2.setCreateSucceed(false);
					}

					// Raised in every CreateEvent outcome, with the success flag set by the branch
					// taken.
					OnCreateEvent(eventArgs2);
					break;
				case "UpdateSettings":
					// Each child of the root carries one key and one value attribute.
					XmlNode settingsNode = parser.FirstChild;
					xmlResponse.AppendFormat("<result rid='{0}' type='UpdateSettings'>", rid);
					for (int i = 0; i < settingsNode.ChildNodes.Count; i++)
					{
						XmlNode curNode = settingsNode.ChildNodes[i];
						String key = curNode.Attributes["key"].Value;
						// Keys not listed are ignored, and each known key overwrites one field of
						// the shared settings.
						switch (key)
						{
							case "Language":
								settings.Language = curNode.Attributes["value"].Value;
								break;
							case "Timezone":
								settings.Timezone = float.Parse(curNode.Attributes["value"].Value);
								break;
							case "DateFormat":
								settings.DateFormat = curNode.Attributes["value"].Value;
								break;
							case "TimeFormat":
								// Only the exact text TwelveHours selects the twelve-hour format;
								// anything else gives twenty-four hours.
								settings.TimeFormat = curNode.Attributes["value"].Value == "TwelveHours" ? TimeFormats.TwelveHours : TimeFormats.TwentyFourHours;
								break;
							case "ShowWeekend":
								// The value is parsed as an integer first, so 1 gives true and 0
								// gives false, while text such as true fails to parse.
								settings.ShowWeekend = Convert.ToBoolean(Convert.ToInt32(curNode.Attributes["value"].Value));
								break;
							case "WeekStart":
								settings.setWeekStart(Convert.ToInt32(curNode.Attributes["value"].Value));
								break;
							case "DefaultView":
								settings.setDefaultView(Convert.ToInt32(curNode.Attributes["value"].Value));
								break;
							case "CustomViewDayNumber":
								settings.CustomViewDayNumber = Convert.ToInt32(curNode.Attributes["value"].Value);
								break;
							case "ShowAllEvents":
								// Parsed as boolean text, so true or false in any letter case is
								// accepted.
								settings.ShowAllEvents = Convert.ToBoolean(curNode.Attributes["value"].Value);
								break;
						}
					}
					// Settings are echoed in the same form as in Init, and only when Save
					// succeeds.
					if (settings.Save())
					{
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "Language", xmlAttr(settings.Language));
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "Timezone", settings.Timezone);
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "DateFormat", xmlAttr(settings.DateFormat));
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "TimeFormat", settings.TimeFormat);
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "ShowWeekend", settings.getShowWeekend());
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "WeekStart", settings.getWeekStart());
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "DefaultView", settings.getDefaultView());
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "CustomViewDayNumber", settings.CustomViewDayNumber);
						xmlResponse.AppendFormat("<setting key='{0}' value='{1}'/>", "ShowAllEvents", settings.ShowAllEvents.ToString().ToLower());
					}
					break;

			}
			// Closes the result element opened by the branch taken.
			xmlResponse.Append("</result>");
		}

		/// <summary>
		/// Get XmlResponse
		/// </summary>
		/// <returns></returns>
		public string GetCallbackResult()
		{
			// Returns what the preceding RaiseCallbackEvent built.
			return xmlResponse.ToString();
		}
		/// <summary>
		/// Set by RaiseCallbackEvent and read by GetCallbackResult within the same callback
		/// request.
		/// </summary>
		StringBuilder xmlResponse;
		#endregion
	}
}
