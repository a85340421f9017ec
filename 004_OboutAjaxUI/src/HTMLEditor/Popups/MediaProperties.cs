/*
 * Collects settings for embedded media in an OK/Cancel dialog: a URL box with a browse button,
 * width and height boxes with a scale toggle, an alignment list and playback checkboxes. Each
 * input control is created lazily by a virtual property, so a derived class can replace a control
 * or return null to drop it, and the layout code then skips that row or cell. OkCancelFillContent
 * arranges the controls into nested tables, OnPreRender points the scale icon at an embedded
 * image, and DescribeComponent registers each control under a key string for the client component.
 * BrowserType must be set before Browse is first read, because the browse button is built once
 * from whatever gallery manager exists at that moment.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel.Design.Serialization;
using Obout.Ajax.UI.HTMLEditor.Popups;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// MediaProperties
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.MediaProperties", "Obout.Ajax.UI.HTMLEditor.Popups.MediaProperties.js")]
    public class MediaProperties : OkCancelPopup
	{


        #region Fields

        /// <summary>
        /// Backing fields for the lazily built input controls; each stays null until its property
        /// is first read.
        /// </summary>
        TextBox _Url = null;
        TextBox _MediaWidth = null;
        TextBox _MediaHeight = null;
        BrowseButton _Button = null;
		/// <summary>
		/// Set only by the BrowserType setter; Browse reads it once to decide which kind of button
		/// to build.
		/// </summary>
		GalleryManager _galleryManager = null;

        HtmlInputCheckBox _Scale = null;

        HtmlSelect _Alignment = null;

        /// <summary>
        /// Scale icon shown between the width and height boxes. OkCancelFillContent assigns it only
        /// when width, height and scale all exist, so it can stay null.
        /// </summary>
        Image image;

        HtmlInputCheckBox _AutoStart = null;        
        HtmlInputCheckBox _ShowControls = null;
        HtmlInputCheckBox _ShowTracker = null;
        HtmlInputCheckBox _ShowStatusbar = null;

        /// <summary>
        /// Backing values for EmptyHref, BrowserType and ScaleOnInit; the initial values match the
        /// DefaultValue attributes on those properties, so the designer treats them as unchanged.
        /// </summary>
        string _emptyHref = "";
		string _browserType = "";
		bool _scaleOnInit = true;


        #endregion

		#region Properties

		/// <summary>
		/// Alignment drop-down. The first option has an empty value meaning not set. The others use
		/// fixed lowercase values such as left or absmiddle, and their visible labels come from
		/// GetField.
		/// </summary>
		protected virtual HtmlSelect Alignment
        {
            get
            {
                if (this._Alignment == null)
                {
                    this._Alignment = new HtmlSelect();
                    this._Alignment.Style["width"] = "105px";
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "NotSet", "Not set"), ""));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Left", "Left"), "left"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Right", "Right"), "right"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Texttop", "Texttop"), "texttop"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Absmiddle", "Absmiddle"), "absmiddle"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Baseline", "Baseline"), "baseline"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Absbottom", "Absbottom"), "absbottom"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Bottom", "Bottom"), "bottom"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Middle", "Middle"), "middle"));
                    this._Alignment.Items.Add(new ListItem(GetField("Alignment", "Top", "Top"), "top"));
                }
                return this._Alignment;
            }
        }

        /// <summary>
        /// Width box limited to four characters, so values up to 9999 fit; MediaHeight below uses
        /// the same 30px width and limit.
        /// </summary>
        protected virtual TextBox MediaWidth
        {
            get
            {
                if (this._MediaWidth == null)
                {
                    this._MediaWidth = new TextBox();
                    this._MediaWidth.Style["width"] = "30px";
                    this._MediaWidth.MaxLength = 4;
                }
                return this._MediaWidth;
            }
        }

        /// <summary>
        /// Scale and the other checkboxes are created with no styling; OkCancelFillContent adds
        /// layout styles to Scale only.
        /// </summary>
        protected virtual HtmlInputCheckBox Scale
        {
            get
            {
                if (this._Scale == null)
                {
					this._Scale = new HtmlInputCheckBox();
                }
                return this._Scale;
            }
        }

        protected virtual TextBox MediaHeight
        {
            get
            {
                if (this._MediaHeight == null)
                {
                    this._MediaHeight = new TextBox();
                    this._MediaHeight.Style["width"] = "30px";
                    this._MediaHeight.MaxLength = 4;
                }
                return this._MediaHeight;
            }
        }

		/// <summary>
		/// Gets or sets AssemblyQualifiedName of 'GalleryManager' type to use
		/// </summary>
		[Description("Assembly-qualified type name of the browser that is called on 'Browse' button click, if empty then the default browser is used")]
		[DefaultValue("")]
		[Category("Apperance")]
		public virtual string BrowserType
		{
			get
			{
				return this._browserType;
			}
			// Resolves the assembly-qualified name, creates an instance and keeps it as the
			// gallery manager; a null or empty value clears the manager, so Browse builds the
			// default media button instead.
			set
			{
				this._browserType = value;
				if (string.IsNullOrEmpty(value))
				{
					this._galleryManager = null;
					return;
				}
				Type tp = null;
				try
				{
					// Type.GetType returns null for a type it cannot find, which leads to the
					// not-found error below; exceptions it throws for other load failures are
					// rethrown here with the type name prefixed.
					tp = Type.GetType(value);
				}
				catch (Exception ex)
				{
					throw new Exception("'" + value + "' type: " + ex.Message);
				}
				if (tp == null)
				{
					throw new Exception("'" + value + "' type is not found");
				}
				GalleryManager gm = null;
				try
				{
					// Needs a public parameterless constructor, otherwise CreateInstance throws
					// and the message is rethrown with the type name. The as-cast yields null for
					// a type that does not derive from GalleryManager, which is reported just
					// below.
					gm = Activator.CreateInstance(tp) as GalleryManager;
				}
				catch (Exception ex)
				{
					throw new Exception("'" + value + "' type: " + ex.Message);
				}
				if (gm == null)
				{
					throw new Exception("'" + value + "' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.GalleryManager'");
				}
				this._galleryManager = gm;
			}
		}

		/// <summary>
		/// Builds the button once and caches it: a CommonBrowseButton wrapping the gallery manager
		/// when BrowserType named one, otherwise a MediaBrowseButton. Changing BrowserType after
		/// the first read therefore does not change the button.
		/// </summary>
		protected virtual BrowseButton Browse
		{
			get
			{
				if (this._Button == null)
				{
					if (this._galleryManager != null)
					{
						this._Button = new CommonBrowseButton(this, this._galleryManager);
					}
					else
					{
						this._Button = new MediaBrowseButton(this);
					}
					
					this._Button.Style[HtmlTextWriterStyle.Width] = "70px";
				}
				return this._Button;
			}
		}

        /// <summary>
        /// Media URL box, 300px wide and limited to 255 characters.
        /// </summary>
        protected virtual TextBox Url
        {
            get
            {
                if (this._Url == null)
                {
                    this._Url = new TextBox();
                    this._Url.Style["width"] = "300px";
                    this._Url.MaxLength = 255;
                }
                return this._Url;
            }
        }


        
        protected virtual HtmlInputCheckBox AutoStart
        {
            get
            {
                if (this._AutoStart == null)
                {
					this._AutoStart = new HtmlInputCheckBox();
                }
                return this._AutoStart;
            }
        }

        protected virtual HtmlInputCheckBox ShowControls
        {
            get
            {
                if (this._ShowControls == null)
                {
                    this._ShowControls = new HtmlInputCheckBox();
                }
                return this._ShowControls;
            }
        }

        protected virtual HtmlInputCheckBox ShowTracker
        {
            get
            {
                if (this._ShowTracker == null)
                {
                    this._ShowTracker = new HtmlInputCheckBox();
                }
                return this._ShowTracker;
            }
        }


        protected virtual HtmlInputCheckBox ShowStatusbar
        {
            get
            {
                if (this._ShowStatusbar == null)
                {
                    this._ShowStatusbar = new HtmlInputCheckBox();
                }
                return this._ShowStatusbar;
            }
        }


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
                return "Media properties";
            }
        }

		/// <summary>
		/// If true the 'Scale' checkbox is checked on popup open
		/// </summary>
		[DefaultValue(true)]
		[Description("Scale checkbox on popup open")]
		[Category("Appearance")]
		[ExtenderControlProperty]
		[ClientPropertyName("scaleOnInit")]
		public virtual bool ScaleOnInit
		{
			get
			{
				return this._scaleOnInit;
			}
			set
			{
				this._scaleOnInit = value;
			}
		}

		
		/// <summary>
		/// Gets or sets the default media url
		/// </summary>
		[ClientPropertyName("emptySrc")]
		[DefaultValue("")]
		[Category("Appearance")]
		[ExtenderControlProperty]
		public virtual string EmptyHref
		{
			// The client sees this value under the name emptySrc, not emptyHref.
			get
			{
				return this._emptyHref;
			}
			set
			{
				this._emptyHref = value;
			}
		}
		
		/// <summary>
		/// Gets the error message which is shown if 'OkButton' is pressed with the empty URL text, it could be taken from the resourse
		/// </summary>
		[Category("Appearance")]
		[ExtenderControlProperty]
		[ClientPropertyName("emptyUrlMessage")]
		public virtual string EmptyUrlMessage
		{
			// There is no backing field or setter, so the text is fetched from GetFromResource on
			// every read and cannot be set from markup.
			get
			{
				return GetFromResource("Message.EmptyUrl", "URL can not be empty");
			}
		}
		
		/// <summary>
		/// Identifies whether 'EmptyUrlMessage' property should be serialized by the VS designer
		/// </summary>        
		[EditorBrowsable(EditorBrowsableState.Never)]        
		public bool ShouldSerializeEmptyUrlMessage()
		{
			// The designer finds ShouldSerialize methods by name; this one persists
			// EmptyUrlMessage whenever IsRenderingScript is true, whether or not the value differs
			// from a default.
			return this.IsRenderingScript;
		}


        #endregion

        #region Methods

        /// <summary>
        /// Builds a three-column outer table. Row one holds the URL label, URL box and browse
        /// button. Row two has a single spanning cell with a nested table for width, scale and
        /// height. Row three has a fieldset with two side-by-side option tables. Each piece is
        /// added only when its property returns non-null. The default getters always return a
        /// control, so only a derived override that returns null removes anything.
        /// </summary>
        protected override void OkCancelFillContent()
        {
            

            Table tbl = new Table();
            tbl.Attributes.Add("cellspacing", "0");
            tbl.Attributes.Add("cellpadding", "2");


            HtmlGenericControl span;
            TableRow tr;
            TableCell td;



            if (this.Url != null || this.Browse != null)
            {
                tr = new TableRow();
                tbl.Rows.Add(tr);


                if (this.Url != null)
                {
                    span = new HtmlGenericControl("span");
                    td = new TableCell();
                    tr.Cells.Add(td);
                    td.HorizontalAlign = HorizontalAlign.Left;
                    td.Controls.Add(span);
                    span.Controls.Add(new LiteralControl(GetField("URL", "Media URL")));
                    td.Controls.Add(new LiteralControl(":"));

                    td = new TableCell();
                    // Column spans keep row one three columns wide. With label, URL and browse the
                    // spans are 1+1+1. Without Browse the URL cell spans 2, giving 1+2.
                    td.ColumnSpan = this.Browse != null ? 1 : 2;
                    tr.Cells.Add(td);
                    td.HorizontalAlign = HorizontalAlign.Left;
                    td.Controls.Add(this.Url);
                }

                if (this.Browse != null)
                {
                    td = new TableCell();

                    // Without Url there is no label cell either, so the browse cell alone spans
                    // all 3 columns.
                    td.ColumnSpan = (this.Url != null ? 1 : 3);

                    tr.Cells.Add(td);
                    td.HorizontalAlign = HorizontalAlign.Right;
                    td.Controls.Add(this.Browse);
                }
            }

            // Row two is added only if width or height exists; its single cell spans all three
            // outer columns.
            if (this.MediaWidth != null || this.MediaHeight != null)
            {
                tr = new TableRow();
                tbl.Rows.Add(tr);

                td = new TableCell();
                td.ColumnSpan = 3;
                tr.Cells.Add(td);
                td.HorizontalAlign = HorizontalAlign.Left;
                td.VerticalAlign = VerticalAlign.Middle;

                // A nested table lets the width, scale and height cells size among themselves
                // instead of lining up with the URL row's columns.
                Table tbl1 = new Table();

                tbl1.Attributes.Add("cellspacing", "0");
                tbl1.Attributes.Add("cellpadding", "2");

                td.Controls.Add(tbl1);
                

                TableRow tr1 = new TableRow();
                tbl1.Rows.Add(tr1);

                TableCell td1;


                if (this.MediaWidth != null)
                {
                    td1 = new TableCell();
                    tr1.Cells.Add(td1);

                    span = new HtmlGenericControl("span");
                    td1.Controls.Add(span);
                    span.Controls.Add(new LiteralControl(GetField("Width", "Width")));
                    td1.Controls.Add(new LiteralControl(": "));

                    td1 = new TableCell();
                    tr1.Cells.Add(td1);

                    this.MediaWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";

                    
                    td1.Controls.Add(this.MediaWidth);
                }

                // The scale icon and checkbox sit between width and height only when all three
                // controls exist, and this is the only place the image field is created. With
                // everything present the nested row has six cells: width label, width box, icon,
                // checkbox, height label, height box.
                if (this.MediaWidth != null && this.MediaHeight != null && this.Scale != null)
                {
                    td1 = new TableCell();
                    tr1.Cells.Add(td1);
                    td1.HorizontalAlign = HorizontalAlign.Left;
                    td1.VerticalAlign = VerticalAlign.Middle;



                    image = new Image();

                    image.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    image.Attributes.Add("alt", "");
                    td1.Controls.Add(image);

                    td1 = new TableCell();
                    tr1.Cells.Add(td1);
                    td1.HorizontalAlign = HorizontalAlign.Left;
                    td1.VerticalAlign = VerticalAlign.Middle;


                    this.Scale.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    this.Scale.Style[HtmlTextWriterStyle.Margin] = "0px";
                    this.Scale.Style[HtmlTextWriterStyle.Padding] = "0px";
                    this.Scale.Style[HtmlTextWriterStyle.Cursor] = "hand";
                    td1.Controls.Add(this.Scale);
                }


                if (this.MediaHeight != null)
                {

                    td1 = new TableCell();
                    tr1.Cells.Add(td1);

                    span = new HtmlGenericControl("span");
                    td1.Controls.Add(span);
                    span.Controls.Add(new LiteralControl(GetField("Height", "Height")));
                    td1.Controls.Add(new LiteralControl(": "));

                    td1 = new TableCell();
                    tr1.Cells.Add(td1);

                    this.MediaHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";

                    td1.Controls.Add(this.MediaHeight);
                }


            }






            // Row three is always added, even if every option control below is dropped, since its
            // fieldset and inner table are built unconditionally.
            tr = new TableRow();
            tbl.Rows.Add(tr);


            td = new TableCell();
            td.ColumnSpan = 3;
            tr.Cells.Add(td);
            td.HorizontalAlign = HorizontalAlign.Left;
            td.VerticalAlign = VerticalAlign.Middle;



            HtmlGenericControl fs = new HtmlGenericControl("fieldset");

            Table tbl2 = new Table();
            tbl2.Attributes.Add("cellspacing", "0");
            tbl2.Attributes.Add("cellpadding", "2");

            // The inner table fills the fieldset's width, and each of its two cells is top-aligned
            // at full height so the shorter option column stays at the top.
            tbl2.Style[HtmlTextWriterStyle.Width] = "100%";

            td.Controls.Add(fs);
            fs.Controls.Add(tbl2);


            TableRow tr2 = new TableRow();
            tbl2.Rows.Add(tr2);


            // attributes

            TableCell td2 = new TableCell();
            td2.Style[HtmlTextWriterStyle.Height] = "100%";
            td2.VerticalAlign = VerticalAlign.Top;
            tr2.Cells.Add(td2);

            Table tblAttr = new Table();
            tblAttr.Style[HtmlTextWriterStyle.Margin] = "0px";
            tblAttr.Attributes.Add("cellspacing", "0");
            tblAttr.Attributes.Add("cellpadding", "2");
            td2.Controls.Add(tblAttr);


            // Left column: AutoStart, ShowControls and ShowStatusbar, each as its own row with a
            // label cell followed by the checkbox cell.
            if (this.AutoStart != null)
            {
                span = new HtmlGenericControl("span");

                TableRow tr3 = new TableRow();
                tblAttr.Rows.Add(tr3);

                TableCell td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(span);

                span.Controls.Add(new LiteralControl(GetField("AutoStart", "Autostart")));
                td3.Controls.Add(new LiteralControl(":"));


                td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(this.AutoStart);

            }

            if (this.ShowControls != null)
            {
                span = new HtmlGenericControl("span");

                TableRow tr3 = new TableRow();
                tblAttr.Rows.Add(tr3);

                TableCell td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(span);

                span.Controls.Add(new LiteralControl(GetField("ShowControls", "Show controls")));
                td3.Controls.Add(new LiteralControl(":"));


                td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(this.ShowControls);
            }

            if (this.ShowStatusbar != null)
            {
                span = new HtmlGenericControl("span");

                TableRow tr3 = new TableRow();
                tblAttr.Rows.Add(tr3);

                TableCell td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(span);

                span.Controls.Add(new LiteralControl(GetField("ShowStatusbar", "Show status bar")));
                td3.Controls.Add(new LiteralControl(":"));


                td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(this.ShowStatusbar);
            }


            // The second cell of the fieldset row gets a new tblAttr, so the Alignment and
            // ShowTracker rows below land in the right-hand column.
            td2 = new TableCell();
            td2.Style[HtmlTextWriterStyle.Height] = "100%";
            td2.VerticalAlign = VerticalAlign.Top;
            tr2.Cells.Add(td2);

            tblAttr = new Table();
            tblAttr.Style[HtmlTextWriterStyle.Margin] = "0px";
            tblAttr.Attributes.Add("cellspacing", "0");
            tblAttr.Attributes.Add("cellpadding", "2");
            td2.Controls.Add(tblAttr);

            if (this.Alignment != null)
            {
                span = new HtmlGenericControl("span");

                TableRow tr3 = new TableRow();
                tblAttr.Rows.Add(tr3);

                TableCell td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(span);

                span.Controls.Add(new LiteralControl(GetField("Alignment", "Alignment")));
                td3.Controls.Add(new LiteralControl(":"));


                td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(this.Alignment);
            }

            if (this.ShowTracker != null)
            {
                span = new HtmlGenericControl("span");

                TableRow tr3 = new TableRow();
                tblAttr.Rows.Add(tr3);

                TableCell td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(span);

                span.Controls.Add(new LiteralControl(GetField("ShowTracker", "Show tracker")));
                td3.Controls.Add(new LiteralControl(":"));


                td3 = new TableCell();
                tr3.Cells.Add(td3);
                td3.HorizontalAlign = HorizontalAlign.Left;
                td3.Controls.Add(this.ShowTracker);
            }
            // Only the outer table is added to Content; every other table, row and cell reaches
            // the page through it.
            this.Content.Add(tbl);
        }


        protected override void OnPreRender(EventArgs e)
        {

            if (this.Url != null)
            {
                string tmpUrl = this.Url.ClientID;
            }
            if (this.MediaWidth != null)
            {
                string tmpWidth = this.MediaWidth.ClientID;
            }
            
            if (this.Scale != null)
            {
                string tmpScale = this.Scale.ClientID;
            }


            if (this.MediaHeight != null)
            {
                string tmpHeight = this.MediaHeight.ClientID;
            }
            if (this.Alignment != null)
            {
                string tmpAlignment = this.Alignment.ClientID;
            }
 

            if (this.AutoStart != null)
            {
                string tmpAutostart = this.AutoStart.ClientID;
            }

            if (this.ShowControls != null)
            {
                string tmpShowControls = this.ShowControls.ClientID;
            }

            if (this.ShowTracker != null)
            {
                string tmpShowTracker = this.ShowTracker.ClientID;
            }

            if (this.ShowStatusbar != null)
            {
                string tmpShowStatusbar = this.ShowStatusbar.ClientID;
            }

            // The image exists only if OkCancelFillContent built the scale cell. Page is checked
            // because the web resource URL is obtained through Page.ClientScript. The URL points
            // to scale.gif embedded in the assembly and looked up through the MediaProperties
            // type.
            if (Page != null && this.image != null)
            {
                
                this.image.ImageUrl = Page.ClientScript.GetWebResourceUrl(typeof(MediaProperties), "Obout.Ajax.UI.HTMLEditor.Images.scale.gif");
                
            }


            base.OnPreRender(e);
        }



        /// <summary>
        /// Pairs each control with a key string, such as url, width or showStatusbar, skipping null
        /// controls and any with an empty ClientID. Both the field list and the handler list are
        /// filled before base.DescribeComponent is called.
        /// </summary>
        protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor)
        {
            if (Url != null && Url.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("url", Url));
            }

            if (this.MediaWidth != null && this.MediaWidth.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("width", this.MediaWidth));
            }


            if (this.Scale != null && this.Scale.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("scale", this.Scale));
            }

            if (this.MediaHeight != null && this.MediaHeight.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("height", this.MediaHeight));
            }

            if (this.Alignment != null && this.Alignment.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("alignment", this.Alignment));
            }

            if (this.AutoStart != null && this.AutoStart.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("autostart", this.AutoStart));
            }

            if (this.ShowControls != null && this.ShowControls.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("showControls", this.ShowControls));
            }

            if (this.ShowTracker != null && this.ShowTracker.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("showTracker", this.ShowTracker));
            }

            if (this.ShowStatusbar != null && this.ShowStatusbar.ClientID.Length > 0)
            {
                this.RegisteredFields.Add(new RegisteredField("showStatusbar", this.ShowStatusbar));
            }

			// The browse button goes into RegisteredHandlers rather than RegisteredFields, and it
			// is added without the ClientID check used for the fields above.
			if (this.Browse != null)
			{
				this.RegisteredHandlers.Add(new RegisteredField("browse", this.Browse));
			}

            base.DescribeComponent(descriptor);
        }


        #endregion






    }



}
