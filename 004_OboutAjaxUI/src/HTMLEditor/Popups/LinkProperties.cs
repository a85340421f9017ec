/*
 * Builds the server side of a hyperlink dialog out of controls that are created on first use: text
 * boxes and dropdowns for protocol, address, tooltip, target, CSS class and element id, plus a
 * browse button whose kind depends on BrowserType. OkCancelFillContent lays these controls out in
 * a three-column table. OnPreRender reads each field's ClientID before the base pre-render runs.
 * DescribeComponent then hands the same controls to client script as named registered fields,
 * along with the default target. The file also holds a border-style dropdown with localized
 * labels, a name/control pair used for registration, and small wrappers that expose a descriptor's
 * script and name a script reference.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// Dialog for editing URL link properties
	/// </summary>
	[ParseChildren(true), ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.LinkProperties", "Obout.Ajax.UI.HTMLEditor.Popups.LinkProperties.js")]
	public class LinkProperties : OkCancelPopup
	{
        /// <summary>
        /// Backing fields for the controls built on first use. Each stays null until its virtual
        /// getter first runs, and every later read returns that same instance, so layout,
        /// pre-render and registration all work on one control per field.
        /// </summary>
        private TextBox _ElementID;
        private TextBox _ElementCSS;
		private TextBox _Url;
		private TextBox _UrlTooltip;
		private HtmlSelect _Target;
        private HtmlSelect _Protocol;
		private BrowseButton _Button;

        /// <summary>
        /// Set only through BrowserType. When it is non-null, Browse builds a CommonBrowseButton
        /// around it instead of a UrlBrowseButton.
        /// </summary>
        private GalleryManager _galleryManager;

        private LinkTarget _defaultTarget = LinkTarget.Current;
		private string _emptyHref = "";

		private string _browserType = "";

		public LinkProperties()
		{ 
		}

        #region TextBoxes for editing attributes
        /// <summary>
        /// The getters below are virtual and every caller checks them for null, so an override that
        /// returns null drops that field's table row, its ClientID read and its client
        /// registration.
        /// </summary>
        protected virtual TextBox ElementID
        {
            get
            {
                if (_ElementID == null)
                {
                    _ElementID = new TextBox();
                    _ElementID.Style["width"] = "100px";
                    _ElementID.MaxLength = 255;
                }
                return _ElementID;
            }
        }

        protected virtual TextBox ElementCSS
        {
            get
            {
                if (_ElementCSS == null)
                {
                    _ElementCSS = new TextBox();
                    _ElementCSS.Style["width"] = "100px";
                    _ElementCSS.MaxLength = 255;
                }
                return _ElementCSS;
            }
        }
        #endregion

        #region TextBox for editing URL, URL tooltip and button for call the gallery
        /// <summary>
        /// assembly qualified name of the class derived from GalleryManager (required for the custom type, default type may not been defined)
        /// </summary>
        [DefaultValue(""), Category("Apperance"), Description("Assembly-qualified type name of the browser that is called on 'Browse' button click, if empty then the default browser is used")]
        public virtual string BrowserType
        {
            get
            {
                return _browserType;
            }
            set
            {
                _browserType = value;

                // An empty or null name clears any earlier manager, so a Browse button built
                // afterwards is the URL browse button.
                if (string.IsNullOrEmpty(value))
                {
                    _galleryManager = null;
                    return;
                }

                Type browserType = null;
                try
                {
                    // Type.GetType needs an assembly-qualified name for types outside the calling
                    // assembly and mscorlib. It returns null when the type is not found, and the
                    // check below turns that into an exception naming the value.
                    browserType = Type.GetType(value);
                }
                catch (Exception e)
                {
                    throw new Exception("'"+value+"' type: "+e.Message);
                }
                if (browserType == null) throw new Exception("'" + value + "' type is not found");

                GalleryManager manager = null;
                try
                {
                    // Activator.CreateInstance needs a public parameterless constructor. The 'as'
                    // cast yields null for a type not derived from GalleryManager, so a failed
                    // construction and a wrong base type get separate messages.
                    manager = Activator.CreateInstance(browserType) as GalleryManager;
                }
                catch (Exception e)
                {
                    throw new Exception("'"+value+"' type: "+e.Message);
                }
                if (manager == null) throw new Exception("'"+value+"' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.GalleryManager'");

                // Reached only after every check passes; on any failure the previously stored
                // manager is kept.
                _galleryManager = manager;
            }
        }

        protected virtual BrowseButton Browse
        {
            get
            {
                // The button is created once and cached, so BrowserType must be set before Browse
                // is first read. A later change of browser type does not replace an existing
                // button.
                if (_Button == null)
                {
                    if (_galleryManager != null)
                    {
                        _Button = new CommonBrowseButton(this, _galleryManager);
                    }
                    else
                    {
                        _Button = new UrlBrowseButton(this);
                    }
                    _Button.Style[HtmlTextWriterStyle.Width] = "70px";
                }
                return _Button;
            }
        }

		protected virtual TextBox Url
		{
			get
			{
				if (_Url == null)
				{
					_Url = new TextBox();
					// The address box accepts at most 255 characters, the same limit as the other
					// text boxes in this dialog.
					_Url.Style["width"] = "300px";
					_Url.MaxLength = 255;
				}
				return _Url;
			}
		}

		protected virtual TextBox UrlTooltip
		{
			get
			{
				if (_UrlTooltip == null)
				{
					_UrlTooltip = new TextBox();
					_UrlTooltip.Style["width"] = "300px";
					_UrlTooltip.MaxLength = 255;
				}
				return _UrlTooltip;
			}
		}
        #endregion

		#region Dropdowns for target and protocol
		protected virtual HtmlSelect Target
		{
			get
			{
				if (_Target == null)
				{
					_Target = new HtmlSelect();
                    _Target.Style["width"] = "105px";
					// Labels come from GetField with English fallbacks, while the item values are
					// the HTML target keywords _blank, _self, _parent and _top.
					_Target.Items.Add(new ListItem(GetField("Target", "New", "New window"), "_blank"));
					_Target.Items.Add(new ListItem(GetField("Target", "Current", "Current window"), "_self"));
					_Target.Items.Add(new ListItem(GetField("Target", "Parent", "Parent window"), "_parent"));
					_Target.Items.Add(new ListItem(GetField("Target", "Top", "Top window"), "_top"));
				}
				return _Target;
			}
		}

		protected virtual HtmlSelect Protocol
		{
			get
			{
				if (_Protocol == null)
				{
					_Protocol = new HtmlSelect();
                    _Protocol.Style["width"] = "65px";
					// Each item shows the scheme name but carries the prefix to put before the
					// address. Most prefixes include '//', whereas mailto: and javascript: do not,
					// and the anchor item maps to a bare '#'.
					_Protocol.Items.Add(new ListItem("http:", "http://"));
					_Protocol.Items.Add(new ListItem("https:", "https://"));
					_Protocol.Items.Add(new ListItem("file:", "file://"));
					_Protocol.Items.Add(new ListItem("ftp:", "ftp://"));
					_Protocol.Items.Add(new ListItem("gopher:", "gopher://"));
					_Protocol.Items.Add(new ListItem("mailto:", "mailto:"));
					_Protocol.Items.Add(new ListItem("news:", "news://"));
					_Protocol.Items.Add(new ListItem("telnet:", "telnet://"));
					_Protocol.Items.Add(new ListItem("wais:", "wais://"));
					_Protocol.Items.Add(new ListItem("javascript:", "javascript:"));
					_Protocol.Items.Add(new ListItem("anchor:", "#"));
				}
				return _Protocol;
			}
		}
		#endregion

		protected override bool AttachedToButton
		{
			get
			{
				return false;
			}
		}

		protected override string DefaultTitle
		{
			get
			{
				return "URL Link properties";
			}
		}

		/// <summary>
		/// Specifies default value of 'Target' field
		/// </summary>
		[DefaultValue(LinkTarget.Current), Category("Behavior"), Description("The default value of 'Target' field")]
		public virtual LinkTarget DefaultTarget
		{
			get { return _defaultTarget; }
			set { _defaultTarget = value; }
		}

		/// <summary>
		/// Specifies url passed to the client as 'emptySrc'
		/// </summary>
		[ExtenderControlProperty, ClientPropertyName("emptySrc"), Category("Appearance"), DefaultValue("")]
		public virtual string EmptyHref
		{
			get { return _emptyHref; }
			set { _emptyHref = value; }
		}

		[ExtenderControlProperty, ClientPropertyName("emptyUrlMessage"), Category("Appearance")]
		public virtual string EmptyUrlMessage
		{
			get { return GetFromResource("Message.EmptyUrl", "URL can not be empty"); }
		}
		/// <summary>
		/// Follows the ShouldSerialize&lt;Property&gt; pattern, so EmptyUrlMessage is serialized
		/// only while IsRenderingScript is true.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeEmptyUrlMessage()
		{
			return IsRenderingScript;
		}

		/// <summary>
		/// Builds one table row per field, with each label in a span followed by a colon. Rows
		/// share three columns: the first row puts the browse button in the third column, and every
		/// later row joins the second and third columns with ColumnSpan 2.
		/// </summary>
		protected override void OkCancelFillContent()
		{
			Table table = new Table();
			table.Attributes.Add("cellspacing","0");
			table.Attributes.Add("cellpadding","2");
			TableRow tr;
			TableCell td;

			// Because the getters create controls on demand, these checks fail only when an
			// overriding getter returns null.
			if (Protocol != null || Browse != null)
			{
				tr = new TableRow();
				table.Rows.Add(tr);
                if (Protocol != null)
                {
                    HtmlGenericControl span = new HtmlGenericControl("span");
                    td = new TableCell(); tr.Cells.Add(td);
                    td.HorizontalAlign = HorizontalAlign.Left;
                    td.Controls.Add(span);
                    span.Controls.Add(new LiteralControl(GetField("Protocol", "Protocol")));
                    td.Controls.Add(new LiteralControl(":"));

                    td = new TableCell();
                    // The spans keep the first row at three columns. With both controls present
                    // the row is 1+1+1. Without Browse the protocol cell spans 2, giving 1+2.
                    // Without Protocol, the block below gives the lone Browse cell a span of 3.
                    td.ColumnSpan = (Browse != null) ? 1 : 2;
                    tr.Cells.Add(td);
                    td.HorizontalAlign = HorizontalAlign.Left;
                    td.Controls.Add(Protocol);
                }
				if (Browse != null)
				{
					td = new TableCell();
                    td.ColumnSpan = Protocol != null ? 1 : 3;
					tr.Cells.Add(td);
					td.HorizontalAlign = HorizontalAlign.Right;
					td.Controls.Add(Browse);
				}
			}
			if (Url != null)
			{
				HtmlGenericControl span = new HtmlGenericControl("span");
				tr = new TableRow();
				table.Rows.Add(tr);
				td = new TableCell();  tr.Cells.Add(td);
				td.HorizontalAlign = HorizontalAlign.Left;
				td.Controls.Add(span);
				span.Controls.Add(new LiteralControl(GetField("URL", "URL")));
				td.Controls.Add(new LiteralControl(":"));

				td = new TableCell();
				td.ColumnSpan = 2;
				tr.Cells.Add(td);
				td.HorizontalAlign = HorizontalAlign.Left;
				td.Controls.Add(Url);
			}
			if (UrlTooltip != null)
			{
				HtmlGenericControl span = new HtmlGenericControl("span");
				tr = new TableRow();
				table.Rows.Add(tr);
				td = new TableCell(); tr.Cells.Add(td);
				td.HorizontalAlign = HorizontalAlign.Left;
				td.Controls.Add(span);
				span.Controls.Add(new LiteralControl(GetField("Tooltip", "Tooltip")));
				td.Controls.Add(new LiteralControl(":"));

				td = new TableCell();
				td.ColumnSpan = 2;
				tr.Cells.Add(td); 
				td.HorizontalAlign = HorizontalAlign.Left;
				td.Controls.Add(UrlTooltip);
			}
			if (Target != null)
			{
				HtmlGenericControl span = new HtmlGenericControl("span");
				tr = new TableRow();
				table.Rows.Add(tr);
				td = new TableCell(); tr.Cells.Add(td);
				td.HorizontalAlign = HorizontalAlign.Left;
				td.Controls.Add(span);
				span.Controls.Add(new LiteralControl(GetField("Target", "Target")));
				td.Controls.Add(new LiteralControl(":"));

				td = new TableCell();
				td.ColumnSpan = 2;
				tr.Cells.Add(td); 
				td.HorizontalAlign = HorizontalAlign.Left;
				td.Controls.Add(Target);
			}
            if (ElementCSS != null)
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                tr = new TableRow();
                table.Rows.Add(tr);
                td = new TableCell(); tr.Cells.Add(td);
                td.HorizontalAlign = HorizontalAlign.Left;
                td.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("CSS", "CSS class")));
                td.Controls.Add(new LiteralControl(":"));

                td = new TableCell();
                td.ColumnSpan = 2;
                tr.Cells.Add(td);
                td.HorizontalAlign = HorizontalAlign.Left;
                td.Controls.Add(ElementCSS);
            }
            if (ElementID != null)
            {
                HtmlGenericControl span = new HtmlGenericControl("span");
                tr = new TableRow();
                table.Rows.Add(tr);
                td = new TableCell(); tr.Cells.Add(td);
                td.HorizontalAlign = HorizontalAlign.Left;
                td.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("ID", "ID")));
                td.Controls.Add(new LiteralControl(":"));

                td = new TableCell();
                td.ColumnSpan = 2;
                tr.Cells.Add(td);
                td.HorizontalAlign = HorizontalAlign.Left;
                td.Controls.Add(ElementID);
            }

			Content.Add(table);
		}

		/// <summary>
		/// Every field's ClientID is read here, before base.OnPreRender runs. Browse is the only
		/// control that is not touched.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
            if (ElementID != null)
            {
                string clientId = ElementID.ClientID; // to have this control registered
            }
            if (ElementCSS != null)
            {
                string clientId = ElementCSS.ClientID; // to have this control registered
            }
            if (Url != null)
            {
                string clientId = Url.ClientID; // to have this control registered
            }
            if (Target != null)
            {
                string clientId = Target.ClientID; // to have this control registered
            }
            if (UrlTooltip != null)
            {
                string clientId = UrlTooltip.ClientID; // to have this control registered
            }
            if (Protocol != null)
            {
                string clientId = Protocol.ClientID; // to have this control registered
            }

            base.OnPreRender(e);
		}


		/// <summary>
		/// Pairs each field with the name the client script uses for it, skipping any field that is
		/// null or has an empty ClientID. Browse goes into RegisteredHandlers rather than
		/// RegisteredFields.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
            if (ElementID != null && ElementID.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("ID", ElementID));
            }
            if (ElementCSS != null && ElementCSS.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("CSS", ElementCSS));
            }
            if (Url != null && Url.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("url", Url));
            }
            if (Target != null && Target.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("target", Target));
            }
            if (UrlTooltip != null && UrlTooltip.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("tooltip", UrlTooltip));
            }
            if (Protocol != null && Protocol.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("protocol", Protocol));
            }
            if (Browse != null)
			{
				RegisteredHandlers.Add(new RegisteredField("browse", Browse));
			}

			// The enum value is sent to the client as 'defaultTarget'. All fields and handlers are
			// registered before the base call.
			descriptor.AddProperty("defaultTarget", DefaultTarget);

			base.DescribeComponent(descriptor);
		}
	}

	/// <summary>
	/// Used for Paragraph and Image properties
	/// </summary>
	public class BorderStyle : HtmlSelect
	{
		/// <summary>
		/// Fills a fixed five-item list. The first item has an empty value and the label "Not set";
		/// the others carry the CSS border-style keywords none, dotted, dashed and solid. Labels
		/// come from the popup's iGetField with English fallbacks.
		/// </summary>
		public BorderStyle(Popup popup)
		{
			this.Style["width"] = "80px";
			Items.Add(new ListItem(popup.iGetField("BorderStyle", "NotSet", "Not set"), ""));
			Items.Add(new ListItem(popup.iGetField("BorderStyle", "None", "None"), "none"));
			Items.Add(new ListItem(popup.iGetField("BorderStyle", "Dotted", "Dotted"), "dotted"));
			Items.Add(new ListItem(popup.iGetField("BorderStyle", "Dashed", "Dashed"), "dashed"));
			Items.Add(new ListItem(popup.iGetField("BorderStyle", "Solid", "Solid"), "solid"));
		}
	}

	/// <summary>
	/// Pairs a client-side field name with a server control. The parameterless constructor leaves
	/// Name empty and Control null, for the properties to set later.
	/// </summary>
	[Serializable]
	public class RegisteredField
	{
		private Control _control;
		private string _name = "";

		public RegisteredField()
		{ }
		public RegisteredField(string name, Control control)
		{
			_name = name;
			_control = control;
		}
		
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		public Control Control
		{
			get { return _control; }
			set { _control = value; }
		}
	}

	/// <summary>
	/// Redeclaring GetScript with 'new' makes the descriptor's script text callable from outside,
	/// returning exactly what the base produces.
	/// </summary>
	public class DemandScriptDescriptor: ScriptControlDescriptor
	{
		public DemandScriptDescriptor(string type, string elementID) : base(type, elementID)
		{ }

		public new string GetScript()
		{
			return base.GetScript();
		}
	}

	/// <summary>
	/// Associates a name with a ScriptReference. Both are stored as given, with no null checks.
	/// </summary>
	public class DemandScriptReference
	{
		private ScriptReference _scriptReference;
		private string _name;
		public DemandScriptReference(string name, ScriptReference scriptReference)
		{
			_scriptReference = scriptReference;
			_name = name;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public ScriptReference ScriptReference
		{
			get { return _scriptReference; }
			set { _scriptReference = value; }
		}
	}
}
