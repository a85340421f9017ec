/*
 * Renders a server-side list box as nested divs, a text box and two hidden fields, and emits a
 * script that builds a matching client object. Child controls are built once per request by
 * CreateControlHierarchy, either from the declared Items or from a data source through the
 * data-bound base class. While items are built, each item's Selected flag is folded into
 * SelectedIndex or the comma-separated SelectedIndexes. Render copies the selection into the
 * hidden fields, and on postback LoadPostData reads them back, resyncs item flags and decides
 * whether SelectedIndexChanged fires. Load-on-demand requests arrive as callbacks that raise
 * LoadingItems and return rendered item markup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web.UI;
using System.Web;
using System.ComponentModel;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;
using Obout.Interface;
using Obout.Interface.Interfaces;
using Obout.Ajax.UI.HtmlControls;
using System.Globalization;
using System.Web.Script.Serialization;


namespace Obout.ListBox
{
	[ValidationProperty("SelectedText"),
	 PersistChildren(false),
	 ParseChildren(DefaultProperty="Items", ChildrenAsProperties=true)]
	public class ListBox : CompositeDataBoundControl, IOboutControl, IPostBackDataHandler, IPostBackEventHandler, ICallbackEventHandler, INamingContainer
	{

		#region IOboutControl

		/// <summary>
		/// Created lazily by the interface getter below, so it stays null until something asks for
		/// it.
		/// </summary>
		List<HtmlLink> htmlLinksAddedToHead;

		internal ScriptManagerHelper scriptManager;

		/// <summary>
		/// Static, so all instances share one table, but each constructor call replaces it with a
		/// new empty table.
		/// </summary>
		private static Hashtable availableClientIds;

		Hashtable IOboutControl.AvailableClientIds
		{
			get
			{
				return availableClientIds;
			}
		}

		List<HtmlLink> IOboutControl.HtmlLinksAddedToHead
		{
			get
			{
				// Lazy creation means callers always get a list and never null, even before any
				// link is added.
				if (htmlLinksAddedToHead == null)
				{
					htmlLinksAddedToHead = new List<HtmlLink>();
				}

				return htmlLinksAddedToHead;
			}
		}

		string IOboutControl.LinkToEmbeddedStyleSheet
		{
			get
			{
				return "Obout.ListBox.resources.styles.black_glass.style.css";
			}
		}

		bool IOboutControl.StyleSheetReferenceAdded
		{
			get
			{
				// Kept in HttpContext.Current.Items, so the flag lasts one request and is shared
				// by every instance rendered in that request. Setting it to true twice in one
				// request would make Items.Add throw on the duplicate key.
				return HttpContext.Current.Items.Contains("calriTra_StyleSheetAdded");
			}
			set
			{
				if (value)
				{
					HttpContext.Current.Items.Add("calriTra_StyleSheetAdded", true);
				}
				else
				{
					HttpContext.Current.Items.Remove("calriTra_StyleSheetAdded");
				}
			}
		}

		OboutDiv IOboutControl.Container
		{
			get
			{
				return mainContainer;
			}
		}

		/// <summary>
		/// Maps an item's Value to the position of its first occurrence in Items.
		/// GetSortedItemsInJSON fills it, and because it is a field, entries from an earlier call
		/// stay in it.
		/// </summary>
		protected Dictionary<string, int> valueIndexedItems;

		private string clientObjectID;

		/// <summary>
		/// Prefix for most generated CSS class names in the items container, such as prefix + "ICB"
		/// for the body.
		/// </summary>
		protected string cssClassPrefix = "ob_iLbo";

		protected string ClientObjectID
		{
			get
			{
				// Computed once and then cached. Setting an empty value makes the next read
				// compute it again.
				if (String.IsNullOrEmpty(this.clientObjectID))
				{
					this.clientObjectID = OboutControlFactory.GetClientObjectID(this);
				}

				return this.clientObjectID;
			}
			set
			{
				this.clientObjectID = value;
			}
		}

		/// <summary>
		/// These ID helpers all build on ClientObjectID, so changing that value after the controls
		/// exist makes later lookups disagree with the rendered IDs.
		/// </summary>
		protected virtual string GetMainContainerID()
		{
			return "ob_Cbo" + this.ClientObjectID + "MainContainer";
		}

		protected virtual string GetItemsContainerID()
		{
			return "ob_Cbo" + this.ClientObjectID + "ItemsContainer";
		}

		protected virtual string GetTextBoxID()
		{
			return "ob_Cbo" + this.ClientObjectID + "TB";
		}

		protected virtual string GetItemsInnerTableID()
		{
			return "ob_iDdl" + this.ClientObjectID + "ItemsInCont";
		}

		protected virtual string GetSelectedValueStorageID()
		{
			// The hidden value field takes the control's UniqueID as its own ID. LoadPostData then
			// reads it back under that field's own UniqueID.
			return this.UniqueID;
		}

		protected virtual string GetSelectedIndexStorageID()
		{
			return "ob_Cbo" + this.ClientObjectID + "SIS";
		}


		/// <summary>
		/// Set by RaiseCallbackEvent and read by GetCallbackResult, so a callback must raise before
		/// it renders its result.
		/// </summary>
		private ListBoxLoadingItemsEventArgs callbackEventArgument;

		/// <summary>
		/// Becomes true once items are built, so EnsureControlHierarchy does not build them a
		/// second time.
		/// </summary>
		bool controlHierarchyCreated;

		#region Controls

		protected TextBox textBox;
		private OboutDiv mainContainer;
		private OboutDiv itemsContainer;
		private OboutUl containerBodyContent;
		private Literal scriptContainerContent;

		private OboutDiv topLeft;
		private OboutDiv topRight;
		private OboutDiv content;

		private HtmlInputHidden selectedValueStorage;
		private HtmlInputHidden selectedIndexStorage;
		#endregion

		Literal IOboutControl.ScriptContainerContent
		{
			get
			{
				return this.scriptContainerContent;
			}
			set
			{
				this.scriptContainerContent = value;
			}
		}

		ScriptManagerHelper IOboutControl.ScriptManager
		{
			get
			{
				return this.scriptManager;
			}
			set
			{
				this.scriptManager = value;
			}
		}

		bool IOboutControl.HasChildControlsCreated
		{
			get
			{
				return ChildControlsCreated;
			}
		}

		void IOboutControl.ForceCreateChildControls()
		{
			// Calls the parameterless override, which builds the hierarchy from the declared Items
			// unless that has already happened.
			CreateChildControls();
		}

		#endregion

		ListBoxCssSettings cssSettings;
		ListBoxClientSideEvents clientSideEvents;

		/// <summary>
		/// When false, no markup or client script is produced; only an empty main container is
		/// created.
		/// </summary>
		bool displayHtmlMarkup = true;

		protected bool IsPostBack;
		protected bool IsDetail;
		protected ListBox detail;

		private ListBoxFooterTemlateContainer _footerTemplateContainer;
		/// <summary>
		/// Holds values captured when the hierarchy is built (currently only Enabled) so Render can
		/// tell whether they changed later in the page cycle.
		/// </summary>
		private Dictionary<string, object> previousViewState;
		private bool isTrackingPreviousViewState;

		private bool evaluationExpired;

		#region constructor

		public ListBox()
		{
			// valueIndexedItems must exist before GetSortedItemsInJSON runs during client-script
			// rendering.
			valueIndexedItems = new Dictionary<string, int>();

			availableClientIds = new Hashtable();

			cssSettings = new ListBoxCssSettings();

			clientSideEvents = new ListBoxClientSideEvents();

			controlHierarchyCreated = false;

			IsPostBack = false;
			IsDetail = false;

			previousViewState = new Dictionary<string, object>();
			// With tracking on, StoreCurrentViewState records Enabled the first time the hierarchy
			// is built.
			isTrackingPreviousViewState = true;
		}

		protected override void OnInit(EventArgs e)
		{
			// The helper must exist before PreRender, which registers script includes through it.
			this.scriptManager = new ScriptManagerHelper(this);

			base.OnInit(e);
		}


		protected override void CreateChildControls()
		{
			// The base call runs first, and EnsureControlHierarchy then builds items only if data
			// binding has not already done so in this request.
			base.CreateChildControls();
			EnsureControlHierarchy();
		}

		protected override Int32 CreateChildControls(System.Collections.IEnumerable dataSource, bool dataBinding)
		{
			// Data binding (for example PerformSelect) comes through here with the bound rows; the
			// returned count is the number of items created.
			return CreateControlHierarchy(dataSource, dataBinding);
		}

		#endregion

		#region events

		internal virtual void OnItemCreated(ListBoxItemEventArgs e)
		{
			// All four raisers follow the Events-list pattern: the handler stored under a static
			// key is fetched and called only if one was added.
			ListBoxItemCreatedEventHandler handler = (ListBoxItemCreatedEventHandler)this.Events[ItemCreatedKey];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		internal virtual void OnItemDataBound(ListBoxItemEventArgs e)
		{
			ListBoxItemDataBoundEventHandler handler = (ListBoxItemDataBoundEventHandler)this.Events[ItemDataBoundKey];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		internal virtual void OnLoadingItems(ListBoxLoadingItemsEventArgs e)
		{
			ListBoxLoadingItemsEventHandler handler = (ListBoxLoadingItemsEventHandler)this.Events[LoadingItemsKey];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		internal virtual void OnSelectedIndexChanged(ListBoxItemEventArgs e)
		{
			ListBoxSelectedIndexChangedEventHandler handler = (ListBoxSelectedIndexChangedEventHandler)this.Events[SelectedIndexChangedKey];
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected static readonly object ItemCreatedKey = new object();

		public virtual event ListBoxItemCreatedEventHandler ItemCreated
		{
			add
			{
				this.Events.AddHandler(ItemCreatedKey, value);
			}
			remove
			{
				this.Events.RemoveHandler(ItemCreatedKey, value);
			}
		}


		protected static readonly object ItemDataBoundKey = new object();

		public virtual event ListBoxItemDataBoundEventHandler ItemDataBound
		{
			add
			{
				this.Events.AddHandler(ItemDataBoundKey, value);
			}
			remove
			{
				this.Events.RemoveHandler(ItemDataBoundKey, value);
			}
		}

		protected static readonly object LoadingItemsKey = new object();

		public virtual event ListBoxLoadingItemsEventHandler LoadingItems
		{
			add
			{
				this.Events.AddHandler(LoadingItemsKey, value);
			}
			remove
			{
				this.Events.RemoveHandler(LoadingItemsKey, value);
			}
		}

		protected static readonly object SelectedIndexChangedKey = new object();

		public virtual event ListBoxSelectedIndexChangedEventHandler SelectedIndexChanged
		{
			add
			{
				this.Events.AddHandler(SelectedIndexChangedKey, value);
			}
			remove
			{
				this.Events.RemoveHandler(SelectedIndexChangedKey, value);
			}
		}

		#endregion events

		#region control hierarchy

		/// <summary>
		/// Records Enabled only once, so a later change of Enabled can be compared against the
		/// value seen at build time.
		/// </summary>
		protected virtual void StoreCurrentViewState()
		{
			if (this.isTrackingPreviousViewState && !this.previousViewState.ContainsKey("Enabled"))
			{
				this.previousViewState.Add("Enabled", this.Enabled);
			}
		}

		private int CreateControlHierarchy(IEnumerable dataSource, bool dataBinding)
		{
			// Enabled is captured before the structure is built, because CreateControlStructure
			// picks the container CSS class from it.
			StoreCurrentViewState();

			CreateControlStructure();

			int i = 0;

			// At design time only the empty frame is built. No items are created and
			// controlHierarchyCreated stays false.
			if (displayHtmlMarkup && !OboutControlFactory.IsDesignTimeRender(this))
			{
				i = CreateAllItems(dataSource, dataBinding);

				// Only the first entry of Details is used; see CreateDetails.
				if (Details.Count > 0)
				{
					CreateDetails();
				}

				this.controlHierarchyCreated = true;

				// Binding comes after all items exist, so the footer template sees the final
				// Items.Count.
				BindControlHierarchy();
			}

			return i;
		}

		private void BindControlHierarchy()
		{
			if (this._footerTemplateContainer != null)
			{
				// Both counts are the full item count because every item is already loaded at this
				// point; a callback passes its own numbers instead.
				this.BindFooterTemplateContainer(this.Items.Count, this.Items.Count);
			}

			if (!String.IsNullOrEmpty(this.EmptyText))
			{
				// Puts EmptyText into the text box whenever it is set, whatever the selection is.
				this.textBox.Text = this.EmptyText;
			}
		}

		private void BindFooterTemplateContainer(int itemsLoadedCount, int itemsCount)
		{
			this._footerTemplateContainer.ItemsLoadedCount = itemsLoadedCount;
			this._footerTemplateContainer.ItemsCount = itemsCount;

			// DataBind runs after both counts are set so the template's binding expressions can
			// read them.
			this._footerTemplateContainer.DataBind();
		}

		private void EnsureControlHierarchy()
		{
			if (!this.controlHierarchyCreated)
			{
				CreateControlHierarchy(null, false);
			}
		}

		private int CreateAllItems(IEnumerable data, bool useDataSource)
		{
			int itemsCount = 0;

			// Declared items are rebuilt when there is no data, or when bound rows are to be added
			// after them. Example: 2 declared items plus 3 rows with AppendDataBoundItems true
			// gives 5 items, indexes 0 to 4.
			if (data == null || (useDataSource && this.AppendDataBoundItems == true))
			{
				foreach (ListBoxItem item in this.Items)
				{
					CreateListBoxItem(null, false, item, itemsCount);

					++itemsCount;
				}
			}

			if (data != null)
			{
				// With AppendDataBoundItems false the collection is dropped and the Items getter
				// creates a new empty one, so in the same example only the 3 bound rows remain, as
				// indexes 0 to 2.
				if (useDataSource && this.AppendDataBoundItems == false)
				{
					this.itemsCollection = null;
				}

				foreach (object dataItem in data)
				{
					ListBoxItem item = CreateListBoxItem(dataItem, useDataSource, null, itemsCount);

					// The new item is added to Items here, while the declared-item loop above
					// reuses items already in the collection.
					Items.Add(item);

					++itemsCount;
				}
			}

			return itemsCount;
		}

		private ListBoxItem CreateListBoxItem(object dataItem, bool useDataSource, ListBoxItem item, int itemIndex)
		{
			// True when an existing (declared) item is passed in; false when a new item is made
			// for a data row.
			bool IsBuiltInItem = true;

			if (item == null)
			{
				item = new ListBoxItem();

				IsBuiltInItem = false;
			}

			// add item to controls collection before raising item events
			containerBodyContent.Controls.Add(item);

			// The owner must be set before CreateControlHierarchy, because item rendering and
			// binding read settings from the list box.
			item._owner = this;
			item.CreateControlHierarchy();

			// Saved so that, for an item that is neither declared nor data-bound, a change made to
			// ImageUrl by an ItemCreated handler still causes a rebind.
			string oldImageUrl = item.ImageUrl;

			OnItemCreated(new ListBoxItemEventArgs(item));

			if (useDataSource == true || IsBuiltInItem == true)
			{
				if (IsBuiltInItem == false)
				{
					// With no DataTextField the row itself is turned into a string. Because
					// DataValueField falls back to DataTextField, Value comes from the same field
					// unless a value field is set, and Text is used when both are empty.
					item.Text = String.IsNullOrEmpty(this.DataTextField) ? Convert.ToString(dataItem) : DataBinder.GetPropertyValue(dataItem, this.DataTextField, null);
					item.Value = String.IsNullOrEmpty(this.DataValueField) ? item.Text : DataBinder.GetPropertyValue(dataItem, this.DataValueField, null);
					item.DataItem = dataItem;
				}

				OnItemDataBound(new ListBoxItemEventArgs(item));

				item.BindControlHierarchy();
			}
			else if (item.ImageUrl != oldImageUrl)
			{
				item.BindControlHierarchy();
			}

			if (item.Selected)
			{
				if (this.SelectionMode == ListSelectionMode.Single)
				{
					// The SelectedIndex setter also resets SelectedIndexes to the same number and
					// marks the index as specified.
					SelectedIndex = itemIndex;

					// On a postback the posted value and text are kept instead of being
					// overwritten by declared item state.
					if (Page.IsPostBack == false)
					{
						SelectedValue = item.Value;
						SelectedText = item.Text;
					}

					// Clears the flag the setter just raised, so LoadPostData treats this index as
					// coming from item state and not from code.
					_isSpecifiedSelectedIndex = false;
				}
				else
				{
					// Builds the list in item order. Example: items 1 and 3 selected turns the
					// default "-1" into "1" and then "1,3".
					if (SelectedIndexes == "-1")
					{
						SelectedIndexes = "";
					}
					else
					{
						SelectedIndexes += ",";
					}

					SelectedIndexes += itemIndex.ToString();
				}
			}

			return item;
		}

		protected virtual void CreateDetails()
		{
			// The detail list is marked as a detail before it is added, because its own
			// CreateTopContainer hides its top section when IsDetail is set.
			this.detail = this.Details[0];
			this.detail.IsDetail = true;
			mainContainer.Controls.Add(this.detail);
		}

		#endregion

		#region create control structure
		protected virtual void CreateControlStructure()
		{
			// The call happens before any control is created; its body is empty.
			CheckExpiration();

			this.mainContainer = new OboutDiv();

			if (displayHtmlMarkup)
			{
				this.mainContainer.ID = GetMainContainerID();

				if (this.Details.Count == 0)
				{
					// Unit.Empty turns into an empty string, so an unset Width gives 150px. A list
					// with details keeps the container width unset.
					this.mainContainer.Width = string.IsNullOrEmpty(this.Width.ToString()) ? Unit.Pixel(150) : this.Width;
				}

				this.mainContainer.CssClass = (this.Enabled) ? this.CssSettings.TopContainer_Normal : this.CssSettings.TopContainer_Disabled;
				this.mainContainer.Style["height"] = "auto";

				if (this.IsDetail)
				{
					this.mainContainer.Style["vertical-align"] = "top";
				}

				this.Controls.Add(this.mainContainer);

				CreateTopContainer();
				CreateItemsContainer();

				// The hidden storage fields exist only outside design time, and Render and
				// RenderClientScript read them only in that case.
				if (OboutControlFactory.IsDesignTimeRender(this) == false)
				{
					CreateSelectedValueStorage();
					CreateSelectedIndexStorage();
				}

				// Runs after the main container and its children exist.
				OboutControlFactory.CreateChildControls(this);

				// The designer preview floats the box, sets background images only when no
				// FolderStyle is given, and hides the text box.
				if (OboutControlFactory.IsDesignTimeRender(this) == true)
				{
					mainContainer.Style["float"] = "left";

					if (String.IsNullOrEmpty(FolderStyle) == true)
					{
						topLeft.Style["background-image"] = GetEmbeddedImageUrl("horizontal-textbox.png");
						topRight.Style["background-image"] = GetEmbeddedImageUrl("horizontal-textbox.png");
						content.Style["background-image"] = GetEmbeddedImageUrl("vertical.png");
					}

					textBox.Style["display"] = "none";
				}
			}

			if (evaluationExpired)
			{
				this.mainContainer.Controls.Add(CreateExpirationMessage());
			}
		}


		public string GetEmbeddedImageUrl(string imageName)
		{
			// The image name is appended to a fixed resource path inside this assembly, so only
			// images embedded under that path resolve.
			return Page.ClientScript.GetWebResourceUrl(this.GetType(), "Obout.ListBox.resources.styles.black_glass.images." + imageName);
		}



		internal virtual OboutDiv CreateDiv(Control container, string cssClass)
		{
			OboutDiv div = new OboutDiv();
			div.CssClass = cssClass;
			container.Controls.Add(div);

			return div;
		}

		protected virtual void CreateTopContainer()
		{
			OboutDiv topDiv = CreateDiv(mainContainer, "");
			topDiv.CssClass = this.cssClassPrefix + "HTCont";

			topLeft = CreateDiv(topDiv, this.CssSettings.TopContainer_LeftSide);
			topRight = CreateDiv(topDiv, this.CssSettings.TopContainer_RightSide);
			// content is kept in a field because CreateSelectedIndexStorage later puts the hidden
			// index field inside it.
			content = CreateDiv(topDiv, this.CssSettings.TopContainer_Content);

			OboutDiv sizeControl = CreateDiv(content, "");

			this.textBox = new TextBox();
			textBox.ID = GetTextBoxID();
			// Read-only unless AllowEdit. LoadPostData copies the posted text into it only in that
			// read-only case.
			textBox.ReadOnly = !this.AllowEdit;
			textBox.CssClass = this.CssSettings.InputElement;
			textBox.TabIndex = this.TabIndex;

			if (!String.IsNullOrEmpty(EmptyText))
			{
				textBox.CssClass += " " + this.CssSettings.InputElement_EmptyText;
			}

			// Turns off browser autocomplete so the browser does not offer suggestions over the
			// list.
			textBox.Attributes["autocomplete"] = "off";

			// A detail list hides its top section.
			if (this.IsDetail)
			{
				topLeft.Style["display"] = "none";
				topRight.Style["display"] = "none";
				content.Style["display"] = "none";
			}

			sizeControl.Controls.Add(textBox);
		}

		protected virtual void CreateItemsContainer()
		{
			this.itemsContainer = new OboutDiv();

			this.itemsContainer.ID = GetItemsContainerID();
			this.itemsContainer.CssClass = this.CssSettings.ItemsContainer;
			this.itemsContainer.ToolTip = this.ToolTip;

			// A fixed MenuWidth is used as is; any percentage becomes 100%. Example: "200px" stays
			// 200px, while "50%" becomes 100%.
			if (this.MenuWidth.ToString().IndexOf("%") == -1)
				this.itemsContainer.Width = this.MenuWidth;
			else
				this.itemsContainer.Width = Unit.Percentage(100);

			itemsContainer.Style["visibility"] = "visible";
			itemsContainer.CssClass += " " + this.CssSettings.ItemsContainer_ListBox;

			// Header, body and footer are added in this order, and the loading indicator, when
			// enabled, follows them.
			CreateItemsContainerHeader();
			CreateItemsContainerBody();
			CreateItemsContainerFooter();

			if (EnableLoadOnDemand == true)
			{
				CreateLoadingIndicator();
			}

			mainContainer.Controls.Add(itemsContainer);
		}

		protected virtual void CreateItemsContainerHeader()
		{
			// The "WT" class variant is chosen when a header template exists.
			OboutDiv div = CreateDiv(itemsContainer, cssClassPrefix + (HeaderTemplate == null ? "ICH" : "ICHWT"));

			CreateDiv(div, cssClassPrefix + "ICHCL");
			OboutDiv content = CreateDiv(div, cssClassPrefix + "ICHCM");
			CreateDiv(div, cssClassPrefix + "ICHCR");

			if (HeaderTemplate != null)
			{
				ListBoxHeaderTemlateContainer c = new ListBoxHeaderTemlateContainer(this);

				HeaderTemplate.InstantiateIn(c);
				content.Controls.Add(c);
			}
		}

		protected virtual void CreateItemsContainerBody()
		{
			OboutDiv div = CreateDiv(itemsContainer, cssClassPrefix + "ICB");
			OboutDiv leftSpace = CreateDiv(div, cssClassPrefix + "ICBL");
			CreateDiv(leftSpace, cssClassPrefix + "ICBLI");

			// The list that CreateListBoxItem fills with item controls, so it must exist before
			// any item is created.
			this.containerBodyContent = new OboutUl();

			div.Controls.Add(this.containerBodyContent);
			this.containerBodyContent.CssClass = cssClassPrefix + "ICBC";
			this.containerBodyContent.Height = this.Height;
			// Height sets both height and min-height. At design time both are forced to 150px
			// below.
			this.containerBodyContent.Style["min-height"] = this.Height.ToString();

			if (OboutControlFactory.IsDesignTimeRender(this))
			{
				this.containerBodyContent.Height = Unit.Pixel(150);
				this.containerBodyContent.Style["min-height"] = Unit.Pixel(150).ToString();
			}

			OboutDiv rightSpace = CreateDiv(div, cssClassPrefix + "ICBR");
			CreateDiv(rightSpace, cssClassPrefix + "ICBRI");
		}

		protected virtual void CreateItemsContainerFooter()
		{
			OboutDiv div = CreateDiv(this.itemsContainer, cssClassPrefix + (FooterTemplate == null ? "ICF" : "ICFWT"));

			CreateDiv(div, cssClassPrefix + "ICFCL");
			OboutDiv content = CreateDiv(div, cssClassPrefix + "ICFCM");
			CreateDiv(div, cssClassPrefix + "ICFCR");

			if (FooterTemplate != null)
			{
				// Both counts are Items.Count at this point, which is usually zero because items
				// are created after the structure.
				InstantiateFooterTemplate(content, this.Items.Count, this.Items.Count);
			}
		}

		private void InstantiateFooterTemplate(OboutDiv container, int itemsLoadedCount, int itemsCount)
		{
			// The container is kept so BindFooterTemplateContainer can set counts and bind it
			// later. The container parameter only receives it.
			this._footerTemplateContainer = new ListBoxFooterTemlateContainer(this);

			FooterTemplate.InstantiateIn(this._footerTemplateContainer);
			container.Controls.Add(this._footerTemplateContainer);
		}

		protected virtual void CreateSelectedValueStorage()
		{
			this.selectedValueStorage = new HtmlInputHidden();

			this.selectedValueStorage.ID = this.GetSelectedValueStorageID();
			// Placed in mainContainer, while the index field below goes into the top content div.
			// Both IDs are passed to the client script.
			mainContainer.Controls.Add(this.selectedValueStorage);
		}

		protected virtual void CreateSelectedIndexStorage()
		{
			this.selectedIndexStorage = new HtmlInputHidden();

			this.selectedIndexStorage.ID = this.GetSelectedIndexStorageID();
			this.content.Controls.Add(this.selectedIndexStorage);
		}

		protected virtual void CreateLoadingIndicator()
		{
			OboutDiv mainDiv = new OboutDiv();
			this.itemsContainer.Controls.Add(mainDiv);
			// Hidden at first; the markup holds LoadingText between left and right edge divs.
			mainDiv.Style["display"] = "none";

			OboutDiv left = new OboutDiv();
			OboutDiv center = new OboutDiv();
			OboutDiv right = new OboutDiv();

			mainDiv.CssClass = this.cssClassPrefix + "LI";
			left.CssClass = this.cssClassPrefix + "LI_L";
			center.CssClass = this.cssClassPrefix + "LI_M";
			right.CssClass = this.cssClassPrefix + "LI_R";

			Literal label = new Literal();
			label.Text = this.LoadingText;

			center.Controls.Add(label);

			mainDiv.Controls.Add(left);
			mainDiv.Controls.Add(center);
			mainDiv.Controls.Add(right);
		}


		#endregion


		#region client side script

		string IOboutControl.CreateClientScript(bool createOnlyClientObject)
		{
			// Without markup there is no client object either, so an empty script is returned.
			if (displayHtmlMarkup)
			{
				return this.RenderClientScript(createOnlyClientObject);
			}

			return "";
		}

		protected virtual string RenderClientScript(bool createOnlyClientObject)
		{
			StringBuilder sb = new StringBuilder();

			// Destroys an existing client object with the same name first, so one emitted again
			// (for example after a partial update) does not leave the old one active.
			sb.Append(" if(typeof(" + this.ClientObjectID + ")!='undefined'){if(typeof(" + this.ClientObjectID + ".destruct)=='function'){" + this.ClientObjectID + ".destruct();}}");

			if (createOnlyClientObject == false)
			{
				sb.Append("var " + this.ClientObjectID + ";");

				sb.Append("function initCalriTra__" + this.ClientObjectID + "(attempts){ ");
				// If the client scripts are not loaded yet, initialisation is retried every 500
				// ms. After 30 failed attempts, about 15 seconds, it stops and shows an alert.
				sb.Append("if(typeof(calriTraJSLoaded) == \"undefined\" || typeof(Obout.ListBox) == \"undefined\") {if(attempts<30){window.setTimeout(\"initCalriTra__" + this.ClientObjectID + "(\" + (attempts+1) + \")\", 500);}else{alert(\"There was a problem referencing obout ListBox javascript files.  Please contact support@vendor.example for support.\");}return;}");
				sb.Append("try{");
			}

			// The arguments are positional and must stay in this order, because the client
			// constructor receives them by position.
			sb.Append(this.ClientObjectID + " = new Obout.ListBox(");
			sb.Append("\"" + this.UniqueID + "\",");
			sb.Append("\"" + this.ClientObjectID + "\",");

			sb.Append("\"" + this.mainContainer.ClientID + "\",");
			sb.Append("\"" + this.itemsContainer.ClientID + "\",");
			sb.Append("\"" + this.textBox.ClientID + "\",");

			sb.Append("\"" + this.selectedValueStorage.ClientID + "\",");
			sb.Append("\"" + this.selectedIndexStorage.ClientID + "\",");

			// Single mode passes the number unquoted; multiple mode passes the index list as a
			// quoted string such as "1,3".
			sb.Append((this.SelectionMode == ListSelectionMode.Single ? this.SelectedIndex.ToString() : "\"" + this.SelectedIndexes + "\"") + ",");

			// Width, height, Menu Width
			sb.Append("\"" + this.Width.ToString() + "\",");
			sb.Append("\"" + this.Height.ToString() + "\",");
			sb.Append("\"" + this.MenuWidth.ToString() + "\",");

			sb.Append(this.Enabled.ToString().ToLower() + ",");
			sb.Append(this.Focused.ToString().ToLower() + ",");

			sb.Append(this.ClientSideEvents.SerializeToJSON() + ",");
			sb.Append(this.AutoClose.ToString().ToLower() + ",");
			sb.Append(this.AutoPostBack.ToString().ToLower() + ",");

			if (!this.AutoPostBack)
			{
				sb.Append("null,");
			}
			else
			{
				// With AutoPostBack the client gets a function that posts back using the hidden
				// value field as the event target.
				sb.Append("function() {" + Page.ClientScript.GetPostBackEventReference(this.selectedValueStorage, this.selectedValueStorage.UniqueID) + "},");
			}

			sb.Append(this.CssSettings.SerializeToJSON() + ",");

			sb.Append(this.AllowCustomText.ToString().ToLower() + ",");

			sb.Append((this.SelectionMode == ListSelectionMode.Multiple).ToString().ToLower() + ",");

			sb.Append(this.AutoValidate.ToString().ToLower() + ",");

			// Double quotes and CRLF pairs in EmptyText are escaped so the text fits inside the
			// quoted script string.
			sb.Append("\"" + EmptyText.Replace("\"", "\\\"").Replace("\r\n", "\\r\\n") + "\",");

			sb.Append("\"\",");

			sb.Append(this.EnableLoadOnDemand.ToString().ToLower() + ",");

			sb.Append(this.EnableVirtualScrolling.ToString().ToLower() + ",");
			sb.Append(((int)this.FilterType).ToString() + ",");
			sb.Append((this.FooterTemplate != null).ToString().ToLower() + ",");
			sb.Append("\"" + MultiSelectionSeparator + "\",");
			sb.Append(this.OpenOnFocus.ToString().ToLower() + ",");
			sb.Append(this.ShowSelectedImage.ToString().ToLower() + ",");

			// Passes an index array that gives the item order after sorting (see
			// GetSortedItemsInJSON).
			sb.Append(GetSortedItemsInJSON() + ",");

			sb.Append(this.IsDetail.ToString().ToLower() + ",");
			// A detail list is linked to the client object name of the parent's first detail, or
			// an empty string when there is none.
			sb.Append("\"" + ((this.detail == null) ? "" : this.detail.ClientObjectID) + "\",");
			sb.Append(createOnlyClientObject.ToString().ToLower());


			sb.Append(");");

			if (createOnlyClientObject == false)
			{
				// Returns the object from the init function; errors thrown during construction are
				// caught and shown in an alert.
				sb.Append("return " + this.ClientObjectID + ";");
				sb.Append("}catch(e){alert(\"There was an error initializing obout ListBox with ID " + this.ClientObjectID + ".\\n\\n\" + e.message + \"\\n\\nPlease contact support@vendor.example for help.\");}}");
				sb.Append(" initCalriTra__" + this.ClientObjectID + "(0); ");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns a JSON array of positions in Items, listed in the order ListBoxItemSortComparer
		/// puts the items. Example: values B, A, C at 0, 1, 2, sorted as A, B, C, give "[1,0,2]".
		/// </summary>
		protected virtual string GetSortedItemsInJSON()
		{
			int ix = 0;

			foreach (ListBoxItem item in this.Items)
			{
				// Duplicate values keep the index of their first occurrence, so values A, A at 0,
				// 1 both emit 0.
				if (this.valueIndexedItems.ContainsKey(item.Value) == false)
				{
					this.valueIndexedItems.Add(item.Value, ix);
				}

				ix++;
			}

			ArrayList sorted = new ArrayList(this.Items);
			sorted.Sort(new ListBoxItemSortComparer());

			StringBuilder sb = new StringBuilder();

			sb.Append("[");

			ix = 0;

			foreach (ListBoxItem item in sorted)
			{
				if (ix > 0)
				{
					sb.Append(",");
				}

				if (this.valueIndexedItems.ContainsKey(item.Value) == true)
				{
					sb.Append(this.valueIndexedItems[item.Value].ToString());
				}
				else
				{
					sb.Append(ix.ToString());
				}

				ix++;
			}

			sb.Append("]");

			return sb.ToString();
		}

		#endregion

		#region events

		protected override void OnPreRender(EventArgs e)
		{
			// Shared script registration runs before base.OnPreRender; the list box's own includes
			// are registered after it, each only once by key.
			OboutControlFactory.RegisterClientScripts(this, typeof(OboutDropDownList), null);

			base.OnPreRender(e);

			if (!this.scriptManager.IsClientScriptIncludeRegistered("CalriTraJSON"))
			{
				this.scriptManager.RegisterClientScriptInclude("CalriTraJSON", Page.ClientScript.GetWebResourceUrl(typeof(ListBox), "Obout.ListBox.resources.scripts.JSON.min.js"));
			}

			if (!this.scriptManager.IsClientScriptIncludeRegistered("CalriTra"))
			{
				this.scriptManager.RegisterClientScriptInclude("CalriTra", Page.ClientScript.GetWebResourceUrl(typeof(ListBox), "Obout.ListBox.resources.scripts.ListBox.min.js"));
			}

			// RegisterRequiresPostBack makes the page call LoadPostData on every postback even
			// when no key matches this control, so selection state is always reread.
			this.Page.RegisterRequiresRaiseEvent(this);
			this.Page.RegisterRequiresPostBack(this);

			// The returned reference is thrown away; the call is there so the page emits its
			// client callback support.
			this.Page.ClientScript.GetCallbackEventReference(this, null, null, null);
		}

		#endregion

		#region render


		protected override void Render(HtmlTextWriter writer)
		{
			// Child controls must exist before the hidden fields below are written.
			EnsureChildControls();

			CheckViewStateRequiresDataBinding();

			if (displayHtmlMarkup && !OboutControlFactory.IsDesignTimeRender(this))
			{
				// The server-side selection is copied into the hidden fields just before output,
				// so the browser receives the current state and posts it back.
				this.selectedValueStorage.Value = this.SelectedValue;
				this.selectedIndexStorage.Value = (this.SelectionMode == ListSelectionMode.Single) ? this.SelectedIndex.ToString() : this.SelectedIndexes;
			}

			OboutControlFactory.Render(this, writer);
		}

		protected virtual void CheckViewStateRequiresDataBinding()
		{
			// Only acts if Enabled changed after the hierarchy was built, for example when it is
			// set in an event handler; the container CSS class is then updated to match.
			if (previousViewState.ContainsKey("Enabled") == true && this.Enabled != (bool)previousViewState["Enabled"])
			{
				this.mainContainer.CssClass = (this.Enabled) ? this.CssSettings.TopContainer_Normal : this.CssSettings.TopContainer_Disabled;

				if (!String.IsNullOrEmpty(EmptyText))
				{
					textBox.Text = EmptyText;
				}
			}
		}

		#endregion

		#region interface

		protected virtual string GetItemInPostCollection(string postDataKey, NameValueCollection postCollection)
		{
			// Returns the first posted value whose key contains postDataKey anywhere, not just as
			// an exact match, and "" when no key matches.
			foreach (string key in postCollection.AllKeys)
			{
				if (key.IndexOf(postDataKey) != -1)
				{
					return postCollection[key];
				}
			}
			return "";
		}

		/// <summary>
		/// Processes post data sent by the browser.
		/// </summary>
		/// <param name="postDataKey"></param>
		/// <param name="postCollection"></param>
		/// <returns>true if the server control's state changes as a result of the post back; otherwise, false.</returns>
		public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// This IsPostBack field is separate from Page.IsPostBack; FolderStyle checks it to
			// detect changes.
			IsPostBack = true;

			// Reads the hidden value field by its own UniqueID, the name under which the browser
			// posted it.
			selectedValueStorage.Value = postCollection[selectedValueStorage.UniqueID];

			// A read-only box is refreshed from the posted key that contains the text box ID; an
			// editable box keeps the value ASP.NET already loaded into it.
			if (!this.AllowEdit)
			{
				textBox.Text = this.GetItemInPostCollection(this.GetTextBoxID(), postCollection);
			}

			// Saved before the posted value overwrites it, so a change can be detected.
			string oldSelectedValue = SelectedValue;

			SelectedText = textBox.Text;
			SelectedValue = selectedValueStorage.Value;

			int postedSelectedIndex = -1;

			raiseChangeEvent = false;

			if (SelectionMode == ListSelectionMode.Single)
			{
				// If the posted index does not parse, nothing in single mode changes and no change
				// event is raised.
				if (Int32.TryParse(selectedIndexStorage.Value, out postedSelectedIndex))
				{
					if (oldSelectedValue != SelectedValue)
					{
						raiseChangeEvent = true;
					}

					// Index set from item state (the flag was cleared in CreateListBoxItem): the
					// old item is unmarked, and the posted index is taken only when the value
					// changed. An index set from code is kept.
					if (_isSpecifiedSelectedIndex == false)
					{
						if (SelectedIndex != -1 && Items.Count > SelectedIndex)
						{
							Items[SelectedIndex].Selected = false;
						}

						if (raiseChangeEvent == true)
						{
							SelectedIndex = postedSelectedIndex;
						}
					}

					// The bounds check skips -1 and any index past the end of Items.
					if (SelectedIndex != -1 && Items.Count > SelectedIndex)
					{
						Items[SelectedIndex].Selected = true;
					}
				}
			}
			else
			{
				if (oldSelectedValue != SelectedValue)
				{
					raiseChangeEvent = true;
				}

				// The posted list is cleaned before it is stored or matched.
				SelectedIndexes = NormalizeIndexList(selectedIndexStorage.Value);

				// Commas are added on both ends so each index is matched whole. Example: "1,3"
				// becomes ",1,3,", which matches ",1," but not ",11,".
				string csIdx = "," + SelectedIndexes + ",";

				int ix = 0;

				foreach (ListBoxItem item in Items)
				{
					if (csIdx.IndexOf("," + ix.ToString() + ",") != -1)
					{
						item.Selected = true;
					}
					else
					{
						item.Selected = false;
					}

					ix++;
				}
			}

			// Assigned again because setting SelectedIndex to -1 above clears SelectedValue and
			// SelectedText.
			SelectedText = textBox.Text;
			SelectedValue = selectedValueStorage.Value;

			// Always true, so the page always calls RaisePostDataChangedEvent; raiseChangeEvent
			// decides there whether the event fires.
			return true;
		}

		/// <summary>
		/// Keeps only tokens that parse as integers, written in invariant form. Example: " 2,x, 5"
		/// gives "2,5", and an empty string gives "", which leaves every item unselected. Null
		/// stays null.
		/// </summary>
		private static string NormalizeIndexList(string value)
		{
			if (value == null)
			{
				return null;
			}

			List<string> indexes = new List<string>();

			foreach (string token in value.Split(','))
			{
				int index;

				if (Int32.TryParse(token.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
				{
					indexes.Add(index.ToString(CultureInfo.InvariantCulture));
				}
			}

			return String.Join(",", indexes.ToArray());
		}

		public virtual void RaisePostDataChangedEvent()
		{
			if (raiseChangeEvent == true)
			{
				ListBoxItem item = null;
				// Multiple mode, or an index out of range, raises the event with a null item.
				if (SelectionMode == ListSelectionMode.Single && SelectedIndex != -1 && Items.Count > SelectedIndex)
				{
					item = Items[SelectedIndex];
				}

				ListBoxItemEventArgs e = new ListBoxItemEventArgs(item);
				OnSelectedIndexChanged(e);
			}
		}

		public void RaisePostBackEvent(string eventArgument)
		{

		}

		void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
		{
			RaiseCallbackEvent(eventArgument);
		}

		protected virtual void RaiseCallbackEvent(string eventArgument)
		{
			JavaScriptSerializer ser = new JavaScriptSerializer();

			// The callback argument must be JSON that deserializes to the loading-items arguments,
			// which GetCallbackResult later echoes back.
			callbackEventArgument = ser.Deserialize<ListBoxLoadingItemsEventArgs>(eventArgument);

			OnLoadingItems(callbackEventArgument);

			// For a DataSourceID binding, PerformSelect queries the data source again and rebuilds
			// Items through CreateChildControls(dataSource, true). Otherwise LoadingItems handlers
			// are expected to fill Items.
			if (this.IsBoundUsingDataSourceID)
			{
				this.PerformSelect();
			}
		}

		string ICallbackEventHandler.GetCallbackResult()
		{
			return GetCallbackResult();
		}

		/// <summary>
		/// The reply is three divs in order: rendered items, the footer when a template exists, and
		/// the serialized callback arguments, followed by a trailing "|".
		/// </summary>
		protected virtual string GetCallbackResult()
		{
			StringBuilder sb = new StringBuilder();

			StringWriter stringWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);

			HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter);

			OboutHtmlTextWriter writer = new OboutHtmlTextWriter(htmlWriter, "");

			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			foreach (ListBoxItem item in Items)
			{
				// Each item is given its owner again before rendering, because the item render
				// uses list box settings.
				item._owner = this;

				item.RenderToWriter(writer);
			}

			writer.RenderEndTag();

			if (this.FooterTemplate != null)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Div);
				OboutDiv content = new OboutDiv();
				// The footer is rebuilt and bound with the counts sent by the client rather than
				// with the local item count.
				this.InstantiateFooterTemplate(content, this.callbackEventArgument.ItemsLoadedCount, this.callbackEventArgument.ItemsCount);
				this.BindFooterTemplateContainer(this.callbackEventArgument.ItemsLoadedCount, this.callbackEventArgument.ItemsCount);
				content.RenderControl(writer);
				writer.RenderEndTag();
			}

			JavaScriptSerializer ser = new JavaScriptSerializer();

			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			writer.Write(ser.Serialize(this.callbackEventArgument));

			writer.RenderEndTag();

			sb.Append(stringWriter.ToString());

			sb.Append("|");

			return sb.ToString();
		}


		public override void Focus()
		{
			// Only records the request; the value goes to the client script, which handles the
			// focus.
			this.Focused = true;
		}

		#endregion

		#region evaluation

		private void CheckExpiration()
		{
		}

		private Literal CreateExpirationMessage()
		{
			Literal message = new Literal();

			message.Text = "<div id=\"ob_" + this.UniqueID + "TrialDiv\" style=\"position:relative; top:0px; left:0px; border:1px solid gray; background-color:white; padding:5px; color:gray; font:11px Verdana; text-align:center;width:" + this.Width.ToString() + "\">";
			message.Text += "<b>obout ListBox</b><br /><br />Evaluation has expired.<br /><a href=\"http://www.vendor.example/inc/purchase.aspx\">Info...</a>";
			message.Text += "</div>";

			return message;
		}

		#endregion

		#region properties

		[DefaultValue(true),
		Bindable(true),
		Description("Gets or sets a value indicating whether the listbox can store texts that are not in the list of items.")]
		bool AllowCustomText
		{
			get
			{
				object obj = ViewState["AllowCustomText"];

				// ViewState-backed getters return their declared default whenever no value has
				// been stored.
				return ((obj == null) ? true : (bool)obj);
			}
			set
			{
				ViewState["AllowCustomText"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether the input field is editable by the user.")]
		bool AllowEdit
		{
			get
			{
				object obj = ViewState["AllowEdit"];

				return (obj == null) ? false : (bool)obj;
			}
			set
			{
				bool reqDataBind = false;

				// Only a real change from a stored value marks the control for rebinding; the
				// first assignment does not.
				if (ViewState["AllowEdit"] != null && value != bool.Parse(ViewState["AllowEdit"].ToString()))
				{
					reqDataBind = true;
				}

				ViewState["AllowEdit"] = value;

				if (reqDataBind == true)
				{
					this.RequiresDataBinding = true;
				}
			}
		}

		[DefaultValue(true),
		Bindable(true),
		Description("Gets or sets a value that indicates whether list items are cleared before data binding.")]
		public bool AppendDataBoundItems
		{
			get
			{
				object obj = ViewState["AppendDataBoundItems"];

				return (obj == null) ? true : (bool)obj;
			}
			set
			{
				ViewState["AppendDataBoundItems"] = value;
			}
		}

		[DefaultValue(true),
		Bindable(true),
		Description("Gets or sets a value indicating whether the drop down menu should be collapsed when an item from the list is selected.")]
		bool AutoClose
		{
			get
			{
				object obj = ViewState["AutoClose"];
				return ((obj == null) ? true : (bool)obj);
			}
			set
			{
				ViewState["AutoClose"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether the page will be posted back to the server when the selected item is changed.")]
		public bool AutoPostBack
		{
			get
			{
				object obj = ViewState["AutoPostBack"];
				return ((obj == null) ? false : (bool)obj);
			}
			set
			{
				ViewState["AutoPostBack"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(true),
		Description("Gets or sets a value indicating whether Tah/Enter needs to be pressed in order to persist the text typed into the listbox.")]
		bool AutoValidate
		{
			get
			{
				object obj = ViewState["AutoValidate"];

				return ((obj == null) ? true : (bool)obj);
			}
			set
			{
				ViewState["AutoValidate"] = value;
			}
		}




		[Bindable(true),
		Category("Client-Side Events"),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description("Property used to define the Client-Side Events."),
		NotifyParentProperty(true)]
		public ListBoxClientSideEvents ClientSideEvents
		{
			get
			{
				return this.clientSideEvents;
			}
			set
			{
				this.clientSideEvents = value;
			}
		}


		[Bindable(true),
		Category("CSS Settings"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description("Property used to define the CSS Settings."),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.InnerProperty)]
		public virtual ListBoxCssSettings CssSettings
		{
			get
			{
				return this.cssSettings;
			}
			set
			{
				this.cssSettings = value;
			}
		}

		[Bindable(true),
		DefaultValue(""),
		Description("Gets or sets the field of the data source that provides the text content of the list items.")]
		public string DataTextField
		{
			get
			{
				object obj = ViewState["DataTextField"];

				return (obj == null) ? string.Empty : obj.ToString();
			}
			set
			{
				ViewState["DataTextField"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(""),
		Description("Gets or sets the field of the data source that provides the value of each list item.")]
		public string DataValueField
		{
			get
			{
				object obj = ViewState["DataValueField"];

				// When unset, falls back to DataTextField, so with only a text field the text and
				// value both come from that field.
				return (obj == null) ? DataTextField : obj.ToString();
			}
			set
			{
				ViewState["DataValueField"] = value;
			}
		}

		private bool raiseChangeEvent;

		private ListBoxDetailCollection detailsCollection;

		[PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		NotifyParentProperty(true),
		Bindable(true)]
		public virtual ListBoxDetailCollection Details
		{
			get
			{
				if (detailsCollection == null)
				{
					detailsCollection = new ListBoxDetailCollection();
				}
				return detailsCollection;
			}
		}

		[Bindable(true),
		DefaultValue(""),
		Description("Gets or sets the text that is displayed in the listbox when no item is selected.")]
		string EmptyText
		{
			get
			{
				object obj = ViewState["EmptyText"];
				return ((obj == null) ? "" : (string)obj);
			}
			set
			{
				ViewState["EmptyText"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether the on demand loading feature is enabled.")]
		public bool EnableLoadOnDemand
		{
			get
			{
				object obj = ViewState["EnableLoadOnDemand"];
				return ((obj == null) ? false : (bool)obj);
			}
			set
			{
				ViewState["EnableLoadOnDemand"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether items are loaded on demand when the drop down menu is scrolled.")]
		public bool EnableVirtualScrolling
		{
			get
			{
				object obj = ViewState["EnableVirtualScrolling"];
				return obj != null && (bool)obj;
			}
			set
			{
				ViewState["EnableVirtualScrolling"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(ListBoxFilterType.None),
		Description("Gets or sets the type of the filter that is used by the listbox.")]
		ListBoxFilterType FilterType
		{
			get
			{
				object obj = ViewState["FilterType"];

				return ((obj == null) ? ListBoxFilterType.None : (ListBoxFilterType)obj);
			}
			set
			{
				ViewState["FilterType"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether the listbox will be focused when the page is loaded.")]
		public bool Focused
		{
			get
			{
				object obj = ViewState["Focused"];
				return ((obj == null) ? false : (bool)obj);
			}
			set
			{
				ViewState["Focused"] = value;
			}
		}

		[Bindable(true),
		Description("The folder containing the css stylesheet."),
		DefaultValue("")]
		public string FolderStyle
		{
			get
			{
				object obj = ViewState["FolderStyle"];

				return (obj == null) ? string.Empty : obj.ToString();
			}
			set
			{
				bool isChanged = false;

				if (IsPostBack)
				{
					// Detected only on this control's own postback, after LoadPostData has set the
					// IsPostBack field; on a first request the value is simply stored.
					if (ViewState["FolderStyle"] == null || value != ViewState["FolderStyle"].ToString())
					{
						isChanged = true;
					}
				}

				ViewState["FolderStyle"] = value;

				if (isChanged)
				{
					((IOboutControl)this).StyleSheetReferenceAdded = false;
					OboutControlFactory.AddStyleSheetReferences(this);

					this.RequiresDataBinding = true;
				}
			}
		}

		private ITemplate _footerTemplate;

		[PersistenceMode(PersistenceMode.InnerProperty),
		TemplateContainer(typeof(ListBoxFooterTemlateContainer))]
		public ITemplate FooterTemplate
		{
			get
			{
				return _footerTemplate;
			}
			set
			{
				_footerTemplate = value;
			}
		}

		private ITemplate _headerTemplate;

		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(ListBoxHeaderTemlateContainer))]
		public ITemplate HeaderTemplate
		{
			get
			{
				return _headerTemplate;
			}
			set
			{
				_headerTemplate = value;
			}
		}

		private ListBoxItemCollection itemsCollection;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.InnerDefaultProperty),
		Bindable(true),
		NotifyParentProperty(true)]
		public virtual ListBoxItemCollection Items
		{
			get
			{
				if (itemsCollection == null)
				{
					itemsCollection = new ListBoxItemCollection();
				}
				return itemsCollection;
			}
		}

		private ITemplate _itemTemplate;

		[PersistenceMode(PersistenceMode.InnerProperty),
		TemplateContainer(typeof(ListBoxItemTemlateContainer))]
		public ITemplate ItemTemplate
		{
			get
			{
				return _itemTemplate;
			}
			set
			{
				_itemTemplate = value;
			}
		}

		[Bindable(true),
		Description("Gets or sets the text that is displayed while the listbox loads its items on demand."),
		DefaultValue("Loading ...")]
		public string LoadingText
		{
			get
			{
				object obj = ViewState["LoadingText"];

				return ((obj == null) ? "Loading ..." : obj.ToString());
			}
			set
			{
				ViewState["LoadingText"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(typeof(Unit), "0px"),
		Description("The width of the drop down menu.")]
		Unit MenuWidth
		{
			get
			{
				object obj = ViewState["MenuWidth"];

				// Falls back to Width when unset, so a menu with no width of its own follows the
				// list box width.
				return (obj == null) ? this.Width : (Unit)obj;
			}
			set
			{
				ViewState["MenuWidth"] = value;
			}
		}

		[Bindable(true),
		Description("Gets or sets a value indicating the character(s) that will be used to separate a multi item selection."),
		DefaultValue(",")]
		public string MultiSelectionSeparator
		{
			get
			{
				object obj = ViewState["MultiSelectionSeparator"];

				return (obj == null) ? "," : obj.ToString();
			}
			set
			{
				ViewState["MultiSelectionSeparator"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(true),
		Description("Gets or sets a value indicating whether the drop down list with items should be opened when the listbox is focused.")]
		bool OpenOnFocus
		{
			get
			{
				object obj = ViewState["OpenOnFocus"];
				return ((obj == null) ? true : (bool)obj);
			}
			set
			{
				ViewState["OpenOnFocus"] = value;
			}
		}

		private bool _isSpecifiedSelectedIndex;

		[Bindable(true),
		DefaultValue(-1),
		Description("Gets or sets a value indicating the selected index.")]
		public int SelectedIndex
		{
			get
			{
				object obj = ViewState["SelectedIndex"];

				return ((obj == null) ? -1 : (int)obj);
			}
			// Setting the index also replaces SelectedIndexes and marks the index as explicitly
			// set. Setting -1 clears the value and text as well.
			set
			{
				_isSpecifiedSelectedIndex = true;
				ViewState["SelectedIndex"] = value;
				this.SelectedIndexes = value.ToString();

				if (value == -1)
				{
					SelectedValue = "";
					SelectedText = "";
				}
			}
		}

		[Bindable(true),
		DefaultValue("-1"),
		Description("Gets or sets a value indicating the selected indexes.")]
		public string SelectedIndexes
		{
			get
			{
				object obj = ViewState["SelectedIndexes"];

				// "-1" means no selection. CreateListBoxItem swaps it for the first index it adds.
				return ((obj == null) ? "-1" : obj.ToString());
			}
			set
			{
				ViewState["SelectedIndexes"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(""),
		Description("Gets or sets the selected text of the ListBox.")]
		public string SelectedText
		{
			get
			{
				object obj = ViewState["SelectedText"];

				return ((obj == null) ? "" : obj.ToString());
			}
			set
			{
				ViewState["SelectedText"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(""),
		Description("Gets or sets the selected value of the ListBox.")]
		public string SelectedValue
		{
			get
			{
				object obj = ViewState["SelectedValue"];

				return ((obj == null) ? "" : obj.ToString());
			}
			set
			{
				ViewState["SelectedValue"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(typeof(ListSelectionMode), "Single"),
		Description("Gets or sets a value indicating the selection mode used by the ListBox.")]
		public ListSelectionMode SelectionMode
		{
			get
			{
				object obj = ViewState["SelectionMode"];

				return ((obj == null) ? ListSelectionMode.Single : (ListSelectionMode)obj);
			}
			set
			{
				ViewState["SelectionMode"] = value;
			}
		}

		[Bindable(true),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether the image of the selected item (if any) should be displayed in the top section of the listbox.")]
		bool ShowSelectedImage
		{
			get
			{
				object obj = ViewState["ShowSelectedImage"];
				return ((obj == null) ? false : (bool)obj);
			}
			set
			{
				ViewState["ShowSelectedImage"] = value;
			}
		}

		#endregion


	}
}
