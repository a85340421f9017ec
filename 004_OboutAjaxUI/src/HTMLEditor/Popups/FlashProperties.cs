/*
 * Builds the server side of an HTML editor popup for editing an embedded Flash object: a URL box
 * with a browse button, width and height boxes with a scale checkbox, and a fieldset of spacing,
 * scale mode, background color, playback, alignment and quality controls. Each control is created
 * lazily by a virtual property getter, so a subclass can replace it or return null to drop its
 * row. OkCancelFillContent lays the controls out in nested tables and adds them to Content.
 * OnPreRender fixes their client IDs and points the scale icon at its web resource.
 * DescribeComponent then registers each control with the client script under a short name.
 * BrowserType must be set before Browse is first read, because the button picks its gallery
 * manager only when it is created.
 */
#region Using
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Resources;
using Obout.Ajax.UI.HTMLEditor.Popups;
#endregion

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// ToolboxItem(false) keeps the popup out of the designer toolbox, and ParseChildren(true)
	/// makes nested markup set properties rather than add child controls; the client script
	/// resource pairs this class with its script type and .js file.
	/// </summary>
	[ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.FlashProperties", "Obout.Ajax.UI.HTMLEditor.Popups.FlashProperties.js")]
	public class FlashProperties : OkCancelPopup
	{
		/// <summary>
		/// Backing fields for the lazily built controls; each stays null until its property getter
		/// first runs.
		/// </summary>
		private TextBox _Url = null;
		private TextBox _FlashWidth = null;
		private TextBox _FlashHeight = null;

		/// <summary>
		/// _Button is built once by Browse; _galleryManager is set or cleared only by the
		/// BrowserType setter.
		/// </summary>
		private BrowseButton _Button = null;
        private GalleryManager _galleryManager = null;

        private HtmlInputCheckBox _Scale = null;
        private HtmlInputCheckBox _Loop = null;
        private HtmlInputCheckBox _AutoPlay = null;
        private HtmlInputCheckBox _Transparency = null;
        private HtmlInputCheckBox _AllowFullScreen = null;
        private HtmlSelect _Alignment = null;
        private HtmlSelect _Quality = null;
        private HtmlSelect _FlashScale = null;
        private TextBox _HorizontalSpacing = null;
        private TextBox _VerticalSpacing = null;
        private PopupColorSelector _FlashBackgroundColor = null;
        /// <summary>
        /// Created only inside OkCancelFillContent, so it is still null before that method runs or
        /// when the background color row is skipped.
        /// </summary>
        private UnformatButton FlashBackgroundColorClear = null;
        /// <summary>
        /// Scale icon, also created only in OkCancelFillContent; OnPreRender sets its URL only when
        /// this is non-null.
        /// </summary>
        private Image image = null;
        private HtmlGenericControl _MainProperties;

		/// <summary>
		/// Backing value for EmptyHref, sent to the client as emptySrc.
		/// </summary>
		private string _emptyHref = "";
        /// <summary>
        /// Last string given to BrowserType, kept even when it is empty.
        /// </summary>
        private string _browserType = "";
        /// <summary>
        /// Backing value for ScaleOnInit, true unless changed.
        /// </summary>
        private bool _scaleOnInit = true;

		/// <summary>
		/// Outer layout table; OkCancelFillContent fills it row by row and adds it to Content as
		/// its last step.
		/// </summary>
		protected Table InnerTable = new Table();

		/// <summary>
		/// Quality drop-down with the fixed values high, medium and low; the display text of each
		/// item comes from GetField.
		/// </summary>
		protected virtual HtmlSelect Quality
		{
			get
			{
				if (_Quality == null)
				{
					_Quality = new HtmlSelect();
					_Quality.Style["width"] = "105px";

					_Quality.Items.Add(new ListItem(GetField("Quality", "High", "High"), "high"));
					_Quality.Items.Add(new ListItem(GetField("Quality", "Medium", "Medium"), "medium"));
					_Quality.Items.Add(new ListItem(GetField("Quality", "Low", "Low"), "low"));
				}
				return _Quality;
			}
		}

		/// <summary>
		/// Scale mode drop-down; the first item has an empty value, so choosing it sends "" rather
		/// than a keyword, next to noborder and exactfit.
		/// </summary>
		protected virtual HtmlSelect FlashScale
        {
			get
			{
				if (_FlashScale == null)
				{
					_FlashScale = new HtmlSelect();
					_FlashScale.Style["width"] = "105px";

					_FlashScale.Items.Add(new ListItem(GetField("FlashScale", "Default", "Default"),""));
					_FlashScale.Items.Add(new ListItem(GetField("FlashScale", "NoBorder", "No border"), "noborder"));
					_FlashScale.Items.Add(new ListItem(GetField("FlashScale", "ExactFit", "Exact fit"), "exactfit"));
				}
				return _FlashScale;
			}
		}

		/// <summary>
		/// Alignment drop-down of ten items; "Not set" carries an empty value, and the other nine
		/// carry lowercase align keywords such as absmiddle.
		/// </summary>
		protected virtual HtmlSelect Alignment
		{
			get
			{
				if (_Alignment == null)
				{
					_Alignment = new HtmlSelect();
					_Alignment.Style["width"] = "105px";

					_Alignment.Items.Add(new ListItem(GetField("Alignment", "NotSet", "Not set"), ""));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Left", "Left"), "left"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Right", "Right"), "right"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Texttop", "Texttop"), "texttop"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Absmiddle", "Absmiddle"), "absmiddle"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Baseline", "Baseline"), "baseline"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Absbottom", "Absbottom"), "absbottom"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Bottom", "Bottom"), "bottom"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Middle", "Middle"), "middle"));
					_Alignment.Items.Add(new ListItem(GetField("Alignment", "Top", "Top"), "top"));
				}
				return _Alignment;
			}
		}
		
		/// <summary>
		/// MaxLength 4 limits the box to four characters, so typed input tops out at 9999; the same
		/// holds for VerticalSpacing, FlashWidth and FlashHeight.
		/// </summary>
		protected virtual TextBox HorizontalSpacing
		{
			get
			{
				if (_HorizontalSpacing == null)
				{
					_HorizontalSpacing = new TextBox();
					_HorizontalSpacing.Style["width"] = "20px";
					_HorizontalSpacing.MaxLength = 4;
				}
				return _HorizontalSpacing;
			}
		}

		protected virtual TextBox VerticalSpacing
		{
			get
			{
				if (_VerticalSpacing == null)
				{
					_VerticalSpacing = new TextBox();
					_VerticalSpacing.Style["width"] = "20px";
					_VerticalSpacing.MaxLength = 4;
				}
				return _VerticalSpacing;
			}
		}

		/// <summary>
		/// Width box, 30px wide rather than 20px, since it sits on the wider width/height row.
		/// </summary>
		protected virtual TextBox FlashWidth
		{
			get
			{
				if (_FlashWidth == null)
				{
					_FlashWidth = new TextBox();
					_FlashWidth.Style["width"] = "30px";
					_FlashWidth.MaxLength = 4;
				}
				return _FlashWidth;
			}
		}

        /// <summary>
        /// Scale checkbox shown between the width and height boxes; it is added to the layout only
        /// when FlashWidth and FlashHeight are also non-null.
        /// </summary>
        protected virtual HtmlInputCheckBox Scale
        {
			get
			{
				if (_Scale == null)
				{
                    _Scale = new HtmlInputCheckBox();
				}
				return _Scale;
			}
		}

		protected virtual TextBox FlashHeight
		{
			get
			{
				if (_FlashHeight == null)
				{
					_FlashHeight = new TextBox();
					_FlashHeight.Style["width"] = "30px";
					_FlashHeight.MaxLength = 4;
				}
				return _FlashHeight;
			}
		}


        /// <summary>
        /// Setting this resolves the type name and creates the gallery manager immediately, so a
        /// bad name fails at assignment time and not on click.
        /// </summary>
        [Description("Assembly-qualified type name of the browser that is called on 'Browse' button click, if empty then the default browser is used")]
        [DefaultValue("")]
        [Category("Apperance")]
        public virtual String BrowserType
        {
            get { return _browserType; }
            set
            {
                _browserType = value;
                // A null or empty name clears the manager, which makes Browse build the default
                // FlashBrowseButton.
                if (String.IsNullOrEmpty(value)) { _galleryManager = null; return; }
                Type type = null;
                // Type.GetType returns null for a type it cannot find and throws for a malformed
                // name; both cases end in an exception whose message quotes the value.
                try { type = Type.GetType(value); }
                catch (Exception e) { throw new Exception("'" + value + "' type: " + e.Message); }
                if (type == null) throw new Exception("'" + value + "' type is not found");
                GalleryManager browserType = null;
                // CreateInstance needs a public parameterless constructor; the "as" cast gives
                // null when the created object is not a GalleryManager, and the next line reports
                // that.
                try { browserType = System.Activator.CreateInstance(type) as GalleryManager; }
                catch (Exception e) { throw new Exception("'" + value + "' type: " + e.Message); }
                // _galleryManager is replaced only after every check passes.
                if (browserType == null) throw new Exception("'" + value + "' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.GalleryManager'");
                _galleryManager = browserType;
            }
        }

		/// <summary>
		/// _galleryManager is read only when the button is first built; setting BrowserType after
		/// this getter has run does not change the button. For example, with a valid BrowserType
		/// set in markup, the first read creates a CommonBrowseButton; with none, it creates a
		/// FlashBrowseButton.
		/// </summary>
		protected virtual BrowseButton Browse
		{
			get
			{
				if (_Button == null)
				{
                    if(_galleryManager != null) _Button = new CommonBrowseButton(this, _galleryManager);
                    else _Button = new FlashBrowseButton(this);
					_Button.Style[HtmlTextWriterStyle.Width] = "70px";
				}
				return _Button;
			}
		}

		/// <summary>
		/// URL box, limited to 255 characters.
		/// </summary>
		protected virtual TextBox Url
		{
			get
			{
				if (_Url == null)
				{
					_Url = new TextBox();
					_Url.Style["width"] = "300px";
					_Url.MaxLength = 255;
				}
				return _Url;
			}
		}


		/// <summary>
		/// The Name "backgroundColor" matches the key this selector is registered under in
		/// DescribeComponent.
		/// </summary>
		protected virtual PopupColorSelector FlashBackgroundColor
		{
			get
			{
                if (_FlashBackgroundColor == null)
                {
					_FlashBackgroundColor = new PopupColorSelector(this);
					_FlashBackgroundColor.Name = "backgroundColor";
					_FlashBackgroundColor.Width = new Unit("54px");
					_FlashBackgroundColor.Text = GetField("ColorNotSet", "Not set");
					_FlashBackgroundColor.ToolTip = GetField("BackgroundColor", "Tooltip", "Select background color");
					_FlashBackgroundColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
				}
				return _FlashBackgroundColor;
			}
		}

        /// <summary>
        /// Loop, AutoPlay, AllowFullScreen and Transparency are plain checkboxes with no default
        /// styling; their state is read and written only through the client-side registration.
        /// </summary>
        protected virtual HtmlInputCheckBox Loop
        {
			get
			{
				if (_Loop == null)
				{
                    _Loop = new HtmlInputCheckBox();
				}
				return _Loop;
			}
		}

        protected virtual HtmlInputCheckBox AutoPlay
        {
			get
			{
				if (_AutoPlay == null)
				{
                    _AutoPlay = new HtmlInputCheckBox();
				}
				return _AutoPlay;
			}
		}

        protected virtual HtmlInputCheckBox AllowFullScreen
        {
			get
			{
				if (_AllowFullScreen == null)
				{
                    _AllowFullScreen = new HtmlInputCheckBox();
				}
				return _AllowFullScreen;
			}
		}

        protected virtual HtmlInputCheckBox Transparency
        {
			get
			{
				if (_Transparency == null)
				{
                    _Transparency = new HtmlInputCheckBox();
				}
				return _Transparency;
			}
		}

        /// <summary>
        /// Fieldset framing the two-column grid of secondary properties; the centered text
        /// alignment is overridden by the left-aligned cells inside it.
        /// </summary>
        protected virtual HtmlGenericControl MainProperties
        {
            get
            {
                if (_MainProperties == null)
                {
                    _MainProperties = new HtmlGenericControl("fieldset");
                    _MainProperties.Style[HtmlTextWriterStyle.MarginTop] = "5px";
                    _MainProperties.Style[HtmlTextWriterStyle.TextAlign] = "center";
                }
                return _MainProperties;
            }
        }

		/// <summary>
		/// Always false for this popup.
		/// </summary>
		protected override bool AttachedToButton
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Title used when none is supplied; the value is fixed and not looked up through GetField.
		/// </summary>
		protected override string DefaultTitle
		{
			get
			{
				return "Flash properties";
			}
		}


        /// <summary>
        /// Sent to the client as scaleOnInit to set whether the scale checkbox starts checked when
        /// the popup opens.
        /// </summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Scale checkbox on popup open")]
        [ExtenderControlProperty]
        [ClientPropertyName("scaleOnInit")]
        public virtual Boolean ScaleOnInit
        {
            get { return _scaleOnInit; }
            set { _scaleOnInit = value; }
        }



        /// <summary>
        /// Sent to the client as emptySrc.
        /// </summary>
        [ClientPropertyName("emptySrc")]
        [DefaultValue("")]
        [Category("Appearance")]
		[ExtenderControlProperty]
		public virtual String EmptyHref
		{
			get { return _emptyHref; }
			set { _emptyHref = value; }
		}

		/// <summary>
		/// Read-only text from the resource key Message.EmptyUrl, sent to the client as
		/// emptyUrlMessage.
		/// </summary>
		[ExtenderControlProperty]
		[Category("Appearance")]
		[ClientPropertyName("emptyUrlMessage")]
		public virtual String EmptyUrlMessage
		{
			get { return this.GetFromResource("Message.EmptyUrl", "URL can not be empty"); }
		}

		/// <summary>
		/// By the ShouldSerialize naming pattern this decides whether EmptyUrlMessage is persisted;
		/// here it depends only on the inherited IsRenderingScript flag.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeEmptyUrlMessage() 
		{ 
			return IsRenderingScript; 
		}

		/// <summary>
		/// Builds the whole dialog body into InnerTable in three optional rows: URL/browse,
		/// width/scale/height, and the properties fieldset. Each getter is called for its null
		/// check and again to add the control, and both calls return the same cached instance. The
		/// outer table is treated as three columns wide.
		/// </summary>
		protected override void OkCancelFillContent()
		{
			InnerTable.Attributes.Add("cellspacing", "0");
			InnerTable.Attributes.Add("cellpadding", "2");

			HtmlGenericControl span;
			TableRow row;
			TableCell cell;

			// Column spans keep this row three columns wide: with both controls, label 1 + URL 1 +
			// browse 1 = 3; with no Browse, label 1 + URL 2 = 3; with no Url, browse alone spans
			// 3.
			if (Url != null || Browse != null)
			{
				row = new TableRow();
				InnerTable.Rows.Add(row);

				if (Url != null)
				{
					span = new HtmlGenericControl("span");
					cell = new TableCell();
					row.Cells.Add(cell);
					cell.HorizontalAlign = HorizontalAlign.Left;
					cell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("URL", "Flash URL")));
					cell.Controls.Add(new LiteralControl(":"));
					cell = new TableCell();
					// Decided before the browse cell exists, so the span is right whichever
					// control is present.
					cell.ColumnSpan = (Browse != null) ? 1 : 2;
					row.Cells.Add(cell);
					cell.HorizontalAlign = HorizontalAlign.Left;
					cell.Controls.Add(Url);
				}

				if (Browse != null)
				{
					cell = new TableCell();
					cell.ColumnSpan = (Url != null) ? 1 : 3;
					row.Cells.Add(cell);
					cell.HorizontalAlign = HorizontalAlign.Right;
					cell.Controls.Add(Browse);
				}


			}

			// One cell spanning all three columns holds a nested one-row table, so the width and
			// height pieces do not have to line up with the URL row.
			if (FlashWidth != null || FlashHeight != null)
			{
				row = new TableRow();
				InnerTable.Rows.Add(row);

				cell = new TableCell();
				cell.ColumnSpan = 3;
				row.Cells.Add(cell);
				cell.HorizontalAlign = HorizontalAlign.Left;
				cell.VerticalAlign = VerticalAlign.Middle;
				Table widthHeightInner = new Table();
				widthHeightInner.Attributes.Add("cellspacing", "0");
				widthHeightInner.Attributes.Add("cellpadding", "2");
				cell.Controls.Add(widthHeightInner);
				TableRow innerRow = new TableRow();
				widthHeightInner.Rows.Add(innerRow);

				if (FlashWidth != null)
				{
					TableCell innerCell = new TableCell();
					innerRow.Cells.Add(innerCell);
					span = new HtmlGenericControl("span");
					innerCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("Width", "Width")));
					innerCell.Controls.Add(new LiteralControl(": "));
					innerCell = new TableCell();
					innerRow.Cells.Add(innerCell);
					FlashWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
					innerCell.Controls.Add(FlashWidth);
				}

				// The icon and checkbox are placed between the width and height cells only when
				// all three controls exist; with all present the inner row has six cells: width
				// label, width box, icon, checkbox, height label, height box.
				if (FlashWidth != null && FlashHeight != null && Scale != null)
				{
					TableCell innerCell = new TableCell();
					innerRow.Cells.Add(innerCell);
					innerCell.HorizontalAlign = HorizontalAlign.Left;
					innerCell.VerticalAlign = VerticalAlign.Middle;

					// The image URL is left unset here and filled in OnPreRender.
					image = new Image();
					image.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
					image.Attributes.Add("alt", "");
					innerCell.Controls.Add(image);

					innerCell = new TableCell();
					innerRow.Cells.Add(innerCell);
					innerCell.HorizontalAlign = HorizontalAlign.Left;
					innerCell.VerticalAlign = VerticalAlign.Middle;
					Scale.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    Scale.Style[HtmlTextWriterStyle.Margin] = "0px";
                    Scale.Style[HtmlTextWriterStyle.Padding] = "0px";
					Scale.Style[HtmlTextWriterStyle.Cursor] = "hand";
					innerCell.Controls.Add(Scale);
				}

				// Added after the scale cells so height follows them in the same inner row.
				if (FlashHeight != null)
				{
					TableCell innerCell = new TableCell();
					innerRow.Cells.Add(innerCell);
					span = new HtmlGenericControl("span");
					innerCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("Height", "Height")));
					innerCell.Controls.Add(new LiteralControl(": "));
					innerCell = new TableCell();
					innerRow.Cells.Add(innerCell);
					FlashHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
					innerCell.Controls.Add(FlashHeight);
				}
			}


            // The fieldset holds a 100%-wide table of one row with two top-aligned cells, each
            // containing its own label/value table, so the two columns of properties grow
            // independently.
            if (MainProperties != null)
            {
                row = new TableRow();
                InnerTable.Rows.Add(row);

                cell = new TableCell();
                cell.ColumnSpan = 3;
                row.Cells.Add(cell);
                cell.HorizontalAlign = HorizontalAlign.Left;
                cell.VerticalAlign = VerticalAlign.Middle;

                Table widthHeightInner = new Table();
                widthHeightInner.Attributes.Add("cellspacing", "0");
                widthHeightInner.Attributes.Add("cellpadding", "2");
                widthHeightInner.Style[HtmlTextWriterStyle.Width] = "100%";

                cell.Controls.Add(MainProperties);
                MainProperties.Controls.Add(widthHeightInner);

                TableRow innerRow = new TableRow();
                widthHeightInner.Rows.Add(innerRow);

                TableCell innerCell = new TableCell();
                innerCell.Style[HtmlTextWriterStyle.Height] = "100%";
                innerCell.VerticalAlign = VerticalAlign.Top;
                innerRow.Cells.Add(innerCell);

                // Left column: horizontal spacing, scale mode, background color, autoplay and
                // transparency, each a label cell and a control cell.
                Table leftTable = new Table();
                leftTable.Style[HtmlTextWriterStyle.Margin] = "0px";
                leftTable.Attributes.Add("cellspacing", "0");
                leftTable.Attributes.Add("cellpadding", "2");
                innerCell.Controls.Add(leftTable);

                TableRow leftRow;
                TableCell leftCell;

				if (HorizontalSpacing != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("HorizontalSpacing", "Horizontal")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(HorizontalSpacing);
				}

				if (FlashScale != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("FlashScale", "FlashScale")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(FlashScale);
				}  

				// The color selector and its clear button share one nested, non-wrapping table, so
				// the button stays beside the selector when the column narrows.
				if (FlashBackgroundColor != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("BackgroundColor", "Background color")));
					leftCell.Controls.Add(new LiteralControl(": "));
					// The label cell's alignment is set again after its content has been added,
					// which only affects how it renders.
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.VerticalAlign = VerticalAlign.Middle;

					leftCell = new TableCell();
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.VerticalAlign = VerticalAlign.Middle;
					leftCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    leftRow.Cells.Add(leftCell);

					Table innerTable = new Table();
					innerTable.Attributes.Add("cellspacing", "0");
					innerTable.Attributes.Add("cellpadding", "0");
					leftCell.Controls.Add(innerTable);
                    
					TableRow colorRow = new TableRow();
					innerTable.Rows.Add(colorRow);

					TableCell colorCell = new TableCell();
					colorCell.HorizontalAlign = HorizontalAlign.Left;
					colorCell.VerticalAlign = VerticalAlign.Middle;
					colorCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
					colorRow.Cells.Add(colorCell);
					FlashBackgroundColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
					colorCell.Controls.Add(FlashBackgroundColor);

					colorCell = new TableCell();
					colorCell.HorizontalAlign = HorizontalAlign.Left;
					colorCell.VerticalAlign = VerticalAlign.Middle;
					colorCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
					colorRow.Cells.Add(colorCell);

					// The clear button is created on every run of this method rather than lazily;
					// its Name matches the key used when it is registered in DescribeComponent.
					FlashBackgroundColorClear = new UnformatButton();
					FlashBackgroundColorClear.Name = "backgroundColorClear";
					FlashBackgroundColorClear.ToolTip = GetField("RemoveBorderColor", "Tooltip", "Remove border color");
					colorCell.Controls.Add(FlashBackgroundColorClear);
				}

				if (AutoPlay != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("AutoPlay", "Autoplay")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(AutoPlay);
				}

				if (Transparency != null)
				{
					span = new HtmlGenericControl("span");
                    
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("Transparency", "Transparency")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(Transparency);
				}


                // Right column: leftTable is reused as the name of a fresh table for vertical
                // spacing, alignment, quality, loop and full screen.
                innerCell = new TableCell();
                innerCell.Style[HtmlTextWriterStyle.Height] = "100%";
                innerCell.VerticalAlign = VerticalAlign.Top;
                innerRow.Cells.Add(innerCell);

                leftTable = new Table();
                leftTable.Style[HtmlTextWriterStyle.Margin] = "0px";
                leftTable.Attributes.Add("cellspacing", "0");
                leftTable.Attributes.Add("cellpadding", "2");
                innerCell.Controls.Add(leftTable);


				if (VerticalSpacing != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("VerticalSpacing", "Vertical")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(VerticalSpacing);
				}

				if (Alignment != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("Alignment", "Alignment")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(Alignment);
				}

				if (Quality != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("Quality", "Quality")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(Quality);
				}


				if (Loop != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("Loop", "Loop")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(Loop);
				}

				if (AllowFullScreen != null)
				{
					span = new HtmlGenericControl("span");
                    leftRow = new TableRow();
                    leftTable.Rows.Add(leftRow);
                    
                    leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(span);
					span.Controls.Add(new LiteralControl(GetField("AllowFullScreen", "Allow full screen")));
					leftCell.Controls.Add(new LiteralControl(":"));
					leftCell = new TableCell();
                    leftRow.Cells.Add(leftCell);
					leftCell.HorizontalAlign = HorizontalAlign.Left;
					leftCell.Controls.Add(AllowFullScreen);
				}
			}
			// InnerTable is added even when every optional row was skipped, in which case it is
			// empty.
			Content.Add(InnerTable);
		}


		/// <summary>
		/// Must run after OkCancelFillContent, since it relies on the image field that method
		/// creates.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			// Reading ClientID makes ASP.NET give a control without an ID an automatic one, so
			// each ID is settled before rendering and before DescribeComponent reads it; the local
			// variable itself is not used.
			if (Url != null) { string clientId = Url.ClientID; }

			if (FlashWidth != null) { string clientId = FlashWidth.ClientID; }
			if (Scale != null) { string clientId = Scale.ClientID; }
			if (FlashHeight != null) { string clientId = FlashHeight.ClientID; }

			if (Alignment != null) { string clientId = Alignment.ClientID; }
			if (HorizontalSpacing != null) { string clientId = HorizontalSpacing.ClientID; }
			if (VerticalSpacing != null) { string clientId = VerticalSpacing.ClientID; }
			
			if (Loop != null) { string clientId = Loop.ClientID; }
			if (AutoPlay != null) { string clientId = AutoPlay.ClientID; }
			if (AllowFullScreen != null) { string clientId = AllowFullScreen.ClientID; }
			if (Transparency != null) { string clientId = Transparency.ClientID; }
			if (Quality != null) { string clientId = Quality.ClientID; }
			if (FlashScale != null) { string clientId = FlashScale.ClientID; }

			// The scale icon URL comes from an embedded resource of this assembly, and it is set
			// only when a page exists and the icon was created.
			if (Page != null && image != null)
			{
				image.ImageUrl = Page.ClientScript.GetWebResourceUrl(typeof(FlashProperties), "Obout.Ajax.UI.HTMLEditor.Images.scale.gif");
            }
            
            // The base call comes after the IDs and image URL are set.
            base.OnPreRender(e);
		}

		

		/// <summary>
		/// Maps controls to client-side names: input controls go into RegisteredFields and
		/// clickable controls into RegisteredHandlers, then the base class builds the descriptor
		/// from them, which is why the base call comes last.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
			// The ClientID length check skips a field whose ID came out empty, so the client is
			// never told about an element it cannot address.
			if (Url != null && Url.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("url", Url)); }

			if (FlashWidth != null && FlashWidth.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("width", FlashWidth)); }
			if (Scale != null && Scale.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("scale", Scale)); }
			if (FlashHeight != null && FlashHeight.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("height", FlashHeight)); }
			
			if (Alignment != null && Alignment.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("alignment", Alignment)); }
			if (HorizontalSpacing != null && HorizontalSpacing.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("horizontalspacing", HorizontalSpacing)); }
			if (VerticalSpacing != null && VerticalSpacing.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("verticalspacing", VerticalSpacing)); }

			// The color selector and clear button are added as handlers without the ClientID
			// check; the clear button is present only if OkCancelFillContent created it.
			if (FlashBackgroundColor != null) { RegisteredHandlers.Add(new RegisteredField("backgroundColor", FlashBackgroundColor)); }
			if (FlashBackgroundColorClear != null) { RegisteredHandlers.Add(new RegisteredField("backgroundColorClear", FlashBackgroundColorClear)); }

			if (Loop != null && Loop.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("loop", Loop)); }
			if (AutoPlay != null && AutoPlay.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("play", AutoPlay)); }
			if (AllowFullScreen != null && AllowFullScreen.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("allowFullScreen", AllowFullScreen)); }
			if (Transparency != null && Transparency.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("transparency", Transparency)); }
			if (Quality != null && Quality.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("quality", Quality)); }
			if (FlashScale != null && FlashScale.ClientID.Length > 0) { RegisteredFields.Add(new RegisteredField("flashScale", FlashScale)); }

			// The browse button is registered under "browse" whichever button class Browse
			// created.
			if (Browse != null) { RegisteredHandlers.Add(new RegisteredField("browse", Browse)); }

			base.DescribeComponent(descriptor);
		}
	}
}
