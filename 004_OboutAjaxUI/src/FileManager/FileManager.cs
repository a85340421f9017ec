/*
 * A server control that stores the URL of a file chosen in a gallery-manager popup in a hidden
 * input, with separate hidden fields for the file's title, width, height, info, a picked flag and
 * an auto-posted flag. OnPreRender writes the current values into these fields and registers the
 * control for postback. On the next request LoadPostData copies the posted values back into view
 * state. CreateChildControls finds the PopupHolder named by PopupHolderID and registers the
 * gallery manager and all its nested popups in it. The server PostBack event fires at most once
 * per request, guarded by a flag shared by its two raising paths.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Obout.Ajax.UI.HTMLEditor;
using Obout.Ajax.UI.HTMLEditor.Popups;

namespace Obout.Ajax.UI.FileManager
{
	[ParseChildren(true)] 

	// specifies the designer to be used for the control
	[Designer(typeof(FileManagerDesigner))]

	[PersistChildren(false)]

	[RequiredScript(typeof(CommonToolkitScripts))]    

	[ClientScriptResource("Obout.Ajax.UI.FileManager.FileManager", "Obout.Ajax.UI.FileManager.FileManager.js")]

	public class FileManager : ScriptControlBase, IPostBackEventHandler
	{
		/// <summary>
		/// Renders as an input tag, which OnPreRender turns into a hidden field carrying FileUrl.
		/// </summary>
		public FileManager() : base(true, HtmlTextWriterTag.Input)
		{
		}

		/// <summary>
		/// Resets every selection value in view state; OnPreRender writes them into the hidden
		/// fields, so the cleared state reaches the client on the next render.
		/// </summary>
		public void Clear()
		{
			FileUrl = "";
			FileWidth = "";
			FileHeight = "";
			FileTitle = "";
			FileInfo = "";
			FilePicked = false;
		}

        /// <summary>
        /// Shared by RaisePostDataChangedEvent and RaisePostBackEvent so that PostBack fires at
        /// most once per request, even when both run.
        /// </summary>
        private bool _needRaiseEvent = true;

		protected override void RaisePostDataChangedEvent()
		{
			if (_needRaiseEvent)
			{
				this.RaisePostBack(new EventArgs());

				_needRaiseEvent = false;
			}
		}

		/// <summary>
		/// A field is overwritten only when its key is present in the post; a missing key keeps the
		/// value already in view state.
		/// </summary>
		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			base.LoadPostData(postDataKey, postCollection);

			// OnPreRender names the hidden input with UniqueID, so its posted value is the
			// selected URL.
			string url = postCollection[UniqueID];
			if (url != null)
				FileUrl = url;

			string title = postCollection[TitleInputID];
			if (title != null)
				FileTitle = title;

			string width = postCollection[WidthInputID];
			if (width != null)
				FileWidth = width;

			string height = postCollection[HeightInputID];
			if (height != null)
				FileHeight = height;

			string info = postCollection[InfoInputID];
			if (info != null)
				FileInfo = info;

			// Any non-empty posted value counts as picked, e.g. "1" gives true and "" gives false.
			string picked = postCollection[PickedInputID];
			if (picked != null)
                FilePicked = picked.Length > 0;

            // Returning false for an auto-posted request queues no data-changed call, leaving the
            // event to RaisePostBackEvent. Every other postback returns true whether or not a
            // value changed, so RaisePostDataChangedEvent runs each time.
            string autoPosted = postCollection[AutoPostedInputID];
            if (autoPosted != null && autoPosted.Length > 0)
                return false;
            else
                return true;
		}

		/// <summary>
		/// Each hidden field ID is ClientID plus a suffix, e.g. ClientID "fm1" gives "fm1_title".
		/// The same ID names the registered hidden field, is the key read in LoadPostData, and is
		/// handed to client script in DescribeComponent.
		/// </summary>
		private string TitleInputID
		{
			get
			{
				return ClientID + "_title";
			}
		}

		private string WidthInputID
		{
			get
			{
				return ClientID + "_width";
			}
		}

		private string HeightInputID
		{
			get
			{
				return ClientID + "_height";
			}
		}

		private string InfoInputID
		{
			get
			{
				return ClientID + "_info";
			}
		}

		private string PickedInputID
		{
			get
			{
				return ClientID + "_picked";
			}
		}

        private string AutoPostedInputID
        {
            get
            {
                return ClientID + "_autoposted";
            }
        }

		/// <summary>
		/// Throws if PopupHolderID is empty or FindControl does not resolve it to a PopupHolder, so
		/// a holder must be configured before child controls are built.
		/// </summary>
		protected override void CreateChildControls()
		{
			base.CreateChildControls();

			PopupHolder popupHolder = null;
			if (PopupHolderID.Length > 0)
				popupHolder = this.FindControl(PopupHolderID) as PopupHolder;

			if (popupHolder == null)
				throw new Exception("PopupHolder is not defined for the FileManager");

			this.GalleryManager.PopupHolder = popupHolder;

			divePopup(GalleryManager, GalleryManager.PopupHolder);
		}

		[ClientPropertyName("popupHolderID")]
		[Browsable(false), DefaultValue("")]
		[ExtenderControlProperty]
		protected string PopupHolderClientID
		{
			get
			{
				PopupHolder popupHolder = null;
				if (PopupHolderID.Length > 0)
					popupHolder = this.FindControl(PopupHolderID) as PopupHolder;

				return (popupHolder == null) ? "" : popupHolder.ClientID;
			}
		}

		/// <summary>
		/// Depth-first walk: each popup is added to the holder and has its children built before
		/// its inner popups are visited the same way.
		/// </summary>
		private void divePopup(Popup popup, PopupHolder popupHolder)
		{
			popupHolder.AddPopup(popup);

			popup.EnsureChildControls(this.Page);

			foreach (Popup innerPopup in popup.InnerPopups)
				divePopup(innerPopup, popupHolder);
		}

		private HTMLEditor.Popups.GalleryManager _galleryManager;

		/// <summary>
		/// Gets the FileBrowser popup
		/// </summary>
		[Description("Related popup (Gallery Manager)")]
		public virtual HTMLEditor.Popups.GalleryManager GalleryManager
		{
			get
			{
				// Creates a FileBrowser lazily unless the GalleryManagerClassName setter has
				// already stored another instance.
				if (_galleryManager == null)
					_galleryManager = new HTMLEditor.Popups.FileBrowser();

				return _galleryManager;
			}
		}

		#region PostBack event

		/// <summary>
		/// Key under which PostBack handlers are stored in the control's Events list.
		/// </summary>
		public static readonly object EventPostBack = new object();
		
		public event PostBackEventHandler PostBack
		{
			add
			{
				Events.AddHandler(EventPostBack, value);
			}
			remove
			{
				Events.RemoveHandler(EventPostBack, value);
			}
		}

		/// <summary>
		/// Looks up the combined delegate in Events and does nothing when no handler is attached.
		/// </summary>
		protected virtual void RaisePostBack(EventArgs e)
		{
			PostBackEventHandler handler = (PostBackEventHandler)(Events[EventPostBack]);

			if (handler != null)
				handler(this, e);
		}
		
		/// <summary>
		/// Called when the page posts back with this control as the event target; the argument is
		/// ignored.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			if (_needRaiseEvent)
			{
				this.RaisePostBack(new EventArgs());

				_needRaiseEvent = false;
			}
		}

		#endregion

		#region Events

		[DefaultValue("")]
		[ExtenderControlEvent]
		[ClientPropertyName("filePicked")]
		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[Description("Client-side function called when a file is picked in the manager popup")]
		public virtual string OnClientFilePicked
		{
			// A missing view-state entry reads as an empty string. The value is passed to client
			// script as the filePicked event handler.
			get { return (string)(ViewState["OnClientFilePicked"] ?? string.Empty); }
			set { ViewState["OnClientFilePicked"] = value; }
		}

		[DefaultValue("")]
		[ExtenderControlEvent]
		[ClientPropertyName("beforeOpened")]
		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[Description("Client-side function called just before the manager popup is opened")]
		public virtual string OnClientBeforeOpened
		{
			get { return (string)(ViewState["OnClientBeforeOpened"] ?? string.Empty); }
			set { ViewState["OnClientBeforeOpened"] = value; }
		}

		[DefaultValue("")]
		[ExtenderControlEvent]
		[ClientPropertyName("afterClosed")]
		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[Description("Client-side function called after the manager popup is closed")]
		public virtual string OnClientAfterClosed
		{
			get { return (string)(ViewState["OnClientAfterClosed"] ?? string.Empty); }
			set { ViewState["OnClientAfterClosed"] = value; }
		}

		#endregion

		#region Client File props

		/// <summary>
		/// URL of the selected file
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("")]
		[Description("URL of the selected file or sets its initial URL for browsing")]
		public virtual string FileUrl
		{
			get
			{
				// Unlike the other File properties, this one has a public setter, so it can supply
				// an initial URL. The posted value replaces it in LoadPostData.
				return GetPropertyValue<string>("FileUrl", ""); 
			}
			set
			{
				SetPropertyValue<string>("FileUrl", value);
			}
		}

		/// <summary>
		/// Title of the selected file
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("")]
		[Description("'Title' property of the selected file")]
		public virtual string FileTitle
		{
			get
			{
				return GetPropertyValue<string>("FileTitle", ""); 
			}
			protected set
			{
				SetPropertyValue<string>("FileTitle", value);
			}
		}

		/// <summary>
		/// Width of the selected file
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("")]
		[Description("'Width' property of the selected file")]
		public virtual string FileWidth
		{
			get
			{
				return GetPropertyValue<string>("FileWidth", "");
			}
			protected set
			{
				SetPropertyValue<string>("FileWidth", value);
			}
		}

		/// <summary>
		/// Height of the selected file
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("")]
		[Description("'Height' property of the selected file")]
		public virtual string FileHeight
		{
			get
			{
				return GetPropertyValue<string>("FileHeight", "");
			}
			protected set
			{
				SetPropertyValue<string>("FileHeight", value);
			}
		}

		/// <summary>
		/// Info of the selected file
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("")]
		[Description("'Info' property of the selected file")]
		public virtual string FileInfo
		{
			get
			{
				return GetPropertyValue<string>("FileInfo", ""); 
			}
			protected set
			{
				SetPropertyValue<string>("FileInfo", value);
			}
		}

		/// <summary>
		/// Get/Set the value that defines whether a file was picked from FileBrower after postback
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("Whether a file was picked from the File Browser before postback")]
		public virtual bool FilePicked
		{
			get
			{
				return GetPropertyValue<bool>("FilePicked", false);
			}
			protected set
			{
				SetPropertyValue<bool>("FilePicked", value);
			}
		}

		#endregion

		#region Server side properties

		/// <summary>
		/// Get/Set PopupHolderID
		/// </summary>
		[IDReferenceProperty(typeof(PopupHolder))]
		[DefaultValue("")]
		[Description("Popup Holder ID")]
		public virtual string PopupHolderID
		{
			get
			{
				return GetPropertyValue<string>("PopupHolderID", string.Empty);
			}
			set
			{
				SetPropertyValue<string>("PopupHolderID", value);
			}
		}

		/// <summary>
		/// Get/Set type of the Gallery Manager
		/// </summary>
		[DefaultValue("Obout.Ajax.UI.HTMLEditor.Popups.FileBrowser")]
		[Description("Type of the Gallery Manager")]
		[Category("Behavior")]
		public string GalleryManagerClassName
		{
			get
			{
				return GetPropertyValue<string>("GalleryManagerClassName", "Obout.Ajax.UI.HTMLEditor.Popups.FileBrowser");
			}
			set
			{
				// The name is resolved with Type.GetType, so a name without an assembly qualifier
				// is found only in the calling assembly or mscorlib. Load errors and a null type
				// become exceptions. CreateInstance needs a public parameterless constructor. The
				// `as` cast yields null for a type that does not derive from GalleryManager. The
				// name is stored only after an instance is created, so an invalid value leaves the
				// previous manager and name unchanged.
				Type galleryType = null;
				try
				{
					galleryType = Type.GetType(value);
				}
				catch (Exception ex)
				{
					throw new Exception("'" + value + "' type: " + ex.Message);
				}
				if (galleryType == null)
					throw new Exception("'" + value + "' type is not found");

				HTMLEditor.Popups.GalleryManager gallery = null;
				try
				{
					gallery = Activator.CreateInstance(galleryType) as HTMLEditor.Popups.GalleryManager;
				}
				catch (Exception ex)
				{
					throw new Exception("'" + value + "' type: " + ex.Message);
				}
				if (gallery == null)
					throw new Exception("'" + value + "' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.GalleryManager'");

				this._galleryManager = gallery;

				SetPropertyValue<string>("GalleryManagerClassName", value);
			}
		}

		/// <summary>
		/// Get/Set Gallery Manager Identity
		/// </summary>
		[ClientPropertyName("popupIdentity")]
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("Iidentity of the Gallery Manager")]
		public string GalleryManagerIdentity
		{
			get
			{
				// Stored under the view-state key "RelatedPopupIdentity", not under the property's
				// own name.
				return GetPropertyValue<string>("RelatedPopupIdentity", string.Empty);
			}
			set
			{
				SetPropertyValue<string>("RelatedPopupIdentity", value);
			}
		}

		/// <summary>
		/// Whether to retain the Gallery Manager popup position before its closing and then restore it on the popup reopened
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("retainPopupPosition")]
		[DefaultValue(true)]
		[Description("Whether to retain the Gallery Manager popup's position before its closing and restore it on the popup reopened")]
		public bool RetainPopupPosition
		{
			get
			{
				return GetPropertyValue<bool>("RetainPopupPosition", true);
			}
			set
			{
				SetPropertyValue<bool>("RetainPopupPosition", value);
			}
		}

		/// <summary>
		/// AutoPostBack on file selected.
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("autoPostBack")]
		[Category("Behavior")]
		[DefaultValue(false)]
		[Description("AutoPostBack on file selected")]
		public bool AutoPostBack
		{
			get
			{
                return GetPropertyValue<bool>("AutoPostBack", false);
			}
			set
			{
                SetPropertyValue<bool>("AutoPostBack", value);
			}
		}

		#endregion

		/// <summary>
		/// A null entry, whether never set or set to null, returns nullValue. Otherwise the value
		/// is cast directly, which throws if the stored type differs from T.
		/// </summary>
		protected T GetPropertyValue<T>(string propertyName, T nullValue)
		{
			if (this.ViewState[propertyName] == null)
				return nullValue;
			else
				return (T)this.ViewState[propertyName];
		}

		protected void SetPropertyValue<T>(string propertyName, T value)
		{
			this.ViewState[propertyName] = value;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The returned reference is discarded; the call is made for its side effect of making
			// the page emit its postback script, which the client needs to post back
			// automatically.
			if (!IsDesign && AutoPostBack)
				Page.ClientScript.GetPostBackEventReference(this, "");
		}

		protected override void OnPreRender(EventArgs e)
        {
            // The value, type and name attributes make the input a hidden field named UniqueID
            // that carries FileUrl.
            if (!IsDesign)
            {
                Attributes["value"] = FileUrl;

                Attributes["type"] = "hidden";

                Attributes["name"] = UniqueID;
            }
			
			base.OnPreRender(e);

			if (!IsDesign)
			{
				ScriptManager.RegisterHiddenField(this, TitleInputID, FileTitle);
				ScriptManager.RegisterHiddenField(this, WidthInputID, FileWidth);
				ScriptManager.RegisterHiddenField(this, HeightInputID, FileHeight);
				ScriptManager.RegisterHiddenField(this, InfoInputID, FileInfo);
                // The picked and auto-posted fields are always rendered empty, so they are
                // non-empty on postback only if client script filled them during this page view.
                // FilePicked therefore reflects only the latest pick.
                ScriptManager.RegisterHiddenField(this, PickedInputID, "");
                ScriptManager.RegisterHiddenField(this, AutoPostedInputID, "");
				
				// Ensures LoadPostData is called on the next postback.
				this.Page.RegisterRequiresPostBack(this);
			}
		}

		/// <summary>
		/// Element properties give client script the IDs of the hidden fields it fills. The
		/// uniqueID is sent only when AutoPostBack is on, so the client can post back with this
		/// control as the event target.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{	
			descriptor.AddElementProperty("fieldTooltip", TitleInputID);
			descriptor.AddElementProperty("fieldWidth", WidthInputID);
			descriptor.AddElementProperty("fieldHeight", HeightInputID);
			descriptor.AddElementProperty("fieldInfo", InfoInputID);
			descriptor.AddElementProperty("fieldPicked", PickedInputID);
            descriptor.AddElementProperty("fieldAutoPosted", AutoPostedInputID);

			descriptor.AddProperty("popupHolderID", PopupHolderClientID);
			descriptor.AddProperty("relatedPopupClassName", this.GalleryManagerClassName);

            if (this.AutoPostBack)
            {
                descriptor.AddProperty("uniqueID", this.UniqueID);
            }

			base.DescribeComponent(descriptor);
		}
	}
}
