/*
 * Builds the server side of the editor's image properties popup, an OK/Cancel dialog whose form
 * edits an image's URL, alternate text, size, alignment, border, spacing, CSS class and ID. Each
 * input control is created lazily by a virtual property, so the getters, OkCancelFillContent,
 * OnPreRender and DescribeComponent all work on the same instances. OkCancelFillContent lays the
 * controls out in a three-column table. OnPreRender makes sure each input has a client ID and
 * points the scale icon at its image, and DescribeComponent registers the inputs under fixed names
 * for the client script paired with the class. The BrowserType setter decides which browse button
 * the first read of Browse creates.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Hidden from the designer toolbox. Nested markup is parsed as properties, and the named
    /// embedded script resource is attached as the client-side part of this popup.
    /// </summary>
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.ImageProperties", "Obout.Ajax.UI.HTMLEditor.Popups.ImageProperties.js")]
    public class ImageProperties : OkCancelPopup
    {
        /// <summary>
        /// Backs EmptyHref, which reaches the client as emptySrc; empty by default.
        /// </summary>
        private string _emptyHref = "";        
        /// <summary>
        /// Holds the last accepted BrowserType string. It stays empty while no custom gallery
        /// manager is set.
        /// </summary>
        private string _browserType = "";        
        /// <summary>
        /// Backs ScaleOnInit; per that property's description, true means the scale checkbox starts
        /// checked when the popup opens.
        /// </summary>
        private bool _scaleOnInit = true;
        private bool _useCSS = false;

        TextBox _Url = null;
        TextBox _AlternateText = null;
        TextBox _ImageWidth = null;
        TextBox _ImageHeight = null;
        HtmlInputCheckBox _Scale = null;

        /// <summary>
        /// Created on the first read of Browse. Its concrete type depends on whether
        /// _galleryManager was set at that moment.
        /// </summary>
        BrowseButton _Button = null;
        /// <summary>
        /// Instance created by the BrowserType setter; null selects the default image browse
        /// button.
        /// </summary>
        GalleryManager _galleryManager = null;

        HtmlGenericControl _Layout = null;
        HtmlGenericControl _Spacing = null;
        HtmlSelect _Alignment = null;
        TextBox _BorderThickness = null;
        TextBox _HorizontalSpacing = null;
        TextBox _VerticalSpacing = null;
        /// <summary>
        /// Scale icon placed between the width and height inputs. OkCancelFillContent creates it
        /// only when width, height and Scale all exist, so it can stay null.
        /// </summary>
        Image image = null;
        PopupColorSelector _ImageBorderColor = null;
        /// <summary>
        /// Clear button for the border colour. It is assigned only in OkCancelFillContent, so
        /// DescribeComponent finds it null unless the Layout colour row was built.
        /// </summary>
        UnformatButton ImageBorderColorClear;

        /// <summary>
        /// Outer layout table, created anew by each OkCancelFillContent call and added to Content
        /// at its end.
        /// </summary>
        protected Table table = null;

        TextBox _ElementID = null;
        TextBox _ElementCSS = null;        

        /// <summary>
        /// Lazily built text box for the image element's id, limited to 255 characters. Like every
        /// input property here it is virtual. OkCancelFillContent, OnPreRender and
        /// DescribeComponent all skip a control whose property returns null, so an override
        /// returning null drops that field from both the form and the client registration.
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

        /// <summary>
        /// Text box for the CSS class, built the same way as ElementID and registered for the
        /// client as CSS.
        /// </summary>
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

        /// <summary>
        /// Drop-down of align values. The first entry has an empty value so alignment can be left
        /// unset. The other entries carry lower-case HTML img align keywords as option values,
        /// while their display text comes from GetField.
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
        /// MaxLength 2 keeps the typed border thickness to two characters, for example 0 to 99.
        /// </summary>
        protected virtual TextBox BorderThickness
        {
            get
            {
                if (_BorderThickness == null)
                {
                    _BorderThickness = new TextBox();
                    _BorderThickness.Style["width"] = "20px";
                    _BorderThickness.MaxLength = 2;
                }
                return _BorderThickness;
            }
        }

        /// <summary>
        /// Spacing inputs allow four characters, for example values up to 9999.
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
        /// Fieldset with a legend that groups the alignment and border inputs; OkCancelFillContent
        /// later appends an inner table after the legend. Its fixed 85px height matches the Spacing
        /// fieldset, so the two line up when placed side by side.
        /// </summary>
        protected virtual HtmlGenericControl Layout
        {
            get
            {
                if (_Layout == null)
                {
                    _Layout = new HtmlGenericControl("fieldset");
                    _Layout.Style[HtmlTextWriterStyle.Height] = "85px";
                    _Layout.Style[HtmlTextWriterStyle.Padding] = "5px";
                    _Layout.Style[HtmlTextWriterStyle.Margin] = "0px";

                    HtmlGenericControl _lbl = new HtmlGenericControl("legend");
                    _lbl.Controls.Add(new LiteralControl("&nbsp;" + GetField("Layout", "Layout") + "&nbsp;"));
                    _Layout.Controls.Add(_lbl);
                }
                return _Layout;
            }
        }

        /// <summary>
        /// Second fieldset, holding the horizontal and vertical spacing inputs, built the same way
        /// as Layout.
        /// </summary>
        protected virtual HtmlGenericControl Spacing
        {
            get
            {
                if (_Spacing == null)
                {
                    _Spacing = new HtmlGenericControl("fieldset");
                    _Spacing.Style[HtmlTextWriterStyle.Height] = "85px";
                    _Spacing.Style[HtmlTextWriterStyle.Padding] = "5px";
                    _Spacing.Style[HtmlTextWriterStyle.Margin] = "0px";

                    HtmlGenericControl _lbl = new HtmlGenericControl("legend");
                    _lbl.Controls.Add(new LiteralControl("&nbsp;" + GetField("Spacing", "Spacing") + "&nbsp;"));
                    _Spacing.Controls.Add(_lbl);
                }
                return _Spacing;
            }
        }

        /// <summary>
        /// Four characters allow widths up to 9999; ImageHeight below uses the same limit.
        /// </summary>
        protected virtual TextBox ImageWidth
        {
            get
            {
                if (_ImageWidth == null)
                {
                    _ImageWidth = new TextBox();
                    _ImageWidth.Style["width"] = "30px";
                    _ImageWidth.MaxLength = 4;
                }
                return _ImageWidth;
            }
        }

        protected virtual TextBox ImageHeight
        {
            get
            {
                if (_ImageHeight == null)
                {
                    _ImageHeight = new TextBox();
                    _ImageHeight.Style["width"] = "30px";
                    _ImageHeight.MaxLength = 4;
                }
                return _ImageHeight;
            }
        }

        /// <summary>
        /// Checkbox registered for the client as scale. It only appears in the form when both size
        /// inputs exist as well.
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
        
        /// <summary>
        /// Assembly-qualified name of a GalleryManager subclass used for browsing. The setter
        /// validates eagerly: it resolves the type, creates an instance and only then stores both
        /// values, so a failed assignment throws and leaves the previous name and manager in place.
        /// Set it before Browse is first read, because the button is built once from whatever
        /// manager exists at that time.
        /// </summary>
        [DefaultValue("")]
        [Description("Assembly-qualified type name of the browser that is called on 'Browse' button click, if empty then the default browser is used")]
        [Category("Apperance")]
        public virtual string BrowserType
        {
            get
            {
                return _browserType;
            }
            set
            {
                // Null or empty resets to the default browser. Clearing _galleryManager makes a
                // later first read of Browse create an ImageBrowseButton.
                if (String.IsNullOrEmpty(value))
                {
                    _browserType = "";
                    _galleryManager = null;
                    return;
                }
                Type _type = null;
                try
                {
                    // Type.GetType returns null for a type it cannot find and can throw for a
                    // malformed name; both cases end in an exception that quotes the value.
                    _type = Type.GetType(value);
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("'" + value + "' type: " + ex.Message);
                }
                if (_type == null)
                {
                    throw new System.Exception("'" + value + "' type is not found");
                }
                GalleryManager _manager = null;
                try
                {
                    // Activator.CreateInstance needs a public parameterless constructor. The
                    // as-cast yields null when the type does not derive from GalleryManager, and
                    // that case is reported just below.
                    _manager = Activator.CreateInstance(_type) as GalleryManager;
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("'" + value + "' type: " + ex.Message);
                }
                if (_manager == null)
                {
                    throw new System.Exception("'" + value + "' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.GalleryManager'");
                }
                // Both fields are written only after every check has passed.
                _galleryManager = _manager;
                _browserType = value;
            }
        }

        /// <summary>
        /// When a gallery manager is set, a CommonBrowseButton wraps it; otherwise the plain
        /// ImageBrowseButton is used. Either way the choice is fixed at first access and later
        /// BrowserType changes do not replace the button.
        /// </summary>
        protected virtual BrowseButton Browse
        {
            get
            {
                if (_Button == null)
                {
                    if (_galleryManager != null)
                    {
                        _Button = new CommonBrowseButton(this, _galleryManager);
                    }
                    else
                    {
                        _Button = new ImageBrowseButton(this);
                    }
                    _Button.Style[HtmlTextWriterStyle.Width] = "70px";
                }
                return _Button;
            }
        }

        /// <summary>
        /// Image source input limited to 255 characters, registered for the client as url.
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
        /// Alternate text input limited to 255 characters, registered for the client under the name
        /// tooltip.
        /// </summary>
        protected virtual TextBox AlternateText
        {
            get
            {
                if (_AlternateText == null)
                {
                    _AlternateText = new TextBox();
                    _AlternateText.Style["width"] = "300px";
                    _AlternateText.MaxLength = 255;
                }
                return _AlternateText;
            }
        }

        /// <summary>
        /// Border colour picker named borderColor, 54 pixels wide, whose text starts as the
        /// ColorNotSet string. DescribeComponent registers it as a handler rather than as a field,
        /// and only when Layout exists.
        /// </summary>
        protected virtual PopupColorSelector ImageBorderColor
        {
            get
            {
                if (_ImageBorderColor == null)
                {
                    _ImageBorderColor = new PopupColorSelector(this);
                    _ImageBorderColor.Name = "borderColor";
                    _ImageBorderColor.Width = Unit.Pixel(54);
                    _ImageBorderColor.Text = GetField("ColorNotSet", "Not set");
                    _ImageBorderColor.ToolTip = GetField("BorderColor", "Tooltip", "Select border color");
                    _ImageBorderColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _ImageBorderColor;
            }
        }

        /// <summary>
        /// Returns false and is sealed, so no subclass can change this setting.
        /// </summary>
        protected sealed override bool AttachedToButton { get { return false; } }

        protected override string DefaultTitle
        {
            get
            {
                // Title used when none is supplied through the base class.
                return "Image properties";
            }
        }        

        /// <summary>
        /// Sent to the client as scaleOnInit.
        /// </summary>
        [DefaultValue(true)]
        [ClientPropertyName("scaleOnInit")]
        [Description("Scale checkbox on popup open")]
        [Category("Appearance")]
        [ExtenderControlProperty()]
        public virtual bool ScaleOnInit
        {
            get
            {
                return _scaleOnInit;
            }
            set
            {
                _scaleOnInit = value;
            }
        }       

        /// <summary>
        /// Sent to the client as emptySrc.
        /// </summary>
        [ClientPropertyName("emptySrc")]
        [DefaultValue("")]
        [Category("Appearance")]
        [ExtenderControlProperty()]
        public virtual string EmptyHref
        {
            get
            {
                return _emptyHref;
            }
            set
            {
                _emptyHref = value;
            }
        }        

        /// <summary>
        /// Read-only text looked up from resources under Message.EmptyUrl, with the literal given
        /// as the second argument; sent to the client as emptyUrlMessage.
        /// </summary>
        [ClientPropertyName("emptyUrlMessage")]
        [Category("Appearance")]
        [ExtenderControlProperty()]
        public virtual string EmptyUrlMessage
        {
            get
            {
                return GetFromResource("Message.EmptyUrl", "URL can not be empty");
            }
        }

        /// <summary>
        /// Follows the ShouldSerializeX naming convention, so EmptyUrlMessage is serialized only
        /// while IsRenderingScript is true. The method is hidden from editor IntelliSense.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeEmptyUrlMessage()
        {
            return IsRenderingScript;
        }

        /// <summary>
        /// Sent to the client as useCSS. Per its description, true means CSS is used for width,
        /// height, border and spacing.
        /// </summary>
        [ClientPropertyName("useCSS")]
        [Description("Whether to use CSS the for the width, height, border and spacing")]
        [Category("Appearance")]
        [ExtenderControlProperty()]
        [DefaultValue(false)]
        public virtual bool UseCSS
        {
            get
            {
                return _useCSS;
            }
            set
            {
                _useCSS = value;
            }
        }

        /// <summary>
        /// Builds the form as one outer table with three logical columns. Rows with a label use one
        /// cell for the label and spread the input over the remaining two. Grouped rows use one
        /// cell spanning all three columns that holds a nested table. A group is added only if at
        /// least one of its controls is non-null, and the finished table is appended to Content.
        /// </summary>
        protected override void OkCancelFillContent()
        {
            table = new Table();
            table.Attributes.Add("cellspacing", "0");
            table.Attributes.Add("cellpadding", "2");
            HtmlGenericControl _label;
            TableRow _tr;
            TableCell _tc;
            /* URL */
            if (Url != null || Browse != null)
            {
                // The URL row is created when either control exists, and its cells are added left
                // to right.
                _tr = new TableRow();
                table.Rows.Add(_tr);

                if (Url != null)
                {
                    _label = new HtmlGenericControl("span");
                    _tc = new TableCell();
                    _tr.Cells.Add(_tc);
                    _tc.HorizontalAlign = HorizontalAlign.Left;
                    _tc.Controls.Add(_label);
                    _label.Controls.Add(new LiteralControl(GetField("URL", "Image URL")));
                    _tc.Controls.Add(new LiteralControl(":"));
                    _tc = new TableCell();
                    // Three columns: label, URL box, Browse. Without a Browse button the URL cell
                    // takes both remaining columns.
                    _tc.ColumnSpan = Browse != null ? 1 : 2;
                    _tr.Cells.Add(_tc);
                    _tc.HorizontalAlign = HorizontalAlign.Left;
                    _tc.Controls.Add(Url);
                }

                if (Browse != null)
                {
                    _tc = new TableCell();
                    // Without a URL box there is no label cell either, so Browse spans all three
                    // columns.
                    _tc.ColumnSpan = Url != null ? 1 : 3;
                    _tr.Cells.Add(_tc);
                    _tc.HorizontalAlign = HorizontalAlign.Right;
                    _tc.Controls.Add(Browse);
                }
            }
            /* Alternate text */
            if (AlternateText != null)
            {
                // Alternate text row: a label cell plus an input cell spanning two columns fills
                // the three columns.
                _label = new HtmlGenericControl("span");
                _tr = new TableRow();
                table.Rows.Add(_tr);
                _tc = new TableCell();
                _tr.Cells.Add(_tc);
                _tc.HorizontalAlign = HorizontalAlign.Left;
                _tc.Controls.Add(_label);
                _label.Controls.Add(new LiteralControl(GetField("AlternateText", "Alternate Text")));
                _tc.Controls.Add(new LiteralControl(":"));
                _tc = new TableCell();
                _tc.ColumnSpan = 2;
                _tr.Cells.Add(_tc);
                _tc.HorizontalAlign = HorizontalAlign.Left;
                _tc.Controls.Add(AlternateText);
            }
            /* Image size */
            if (ImageWidth != null || ImageHeight != null)
            {
                // Size row: a nested table inside one three-column cell holds, in order, the Width
                // label, the width box, the scale icon, the Scale checkbox, the Height label and
                // the height box.
                _tr = new TableRow();
                table.Rows.Add(_tr);
                _tc = new TableCell();
                _tc.ColumnSpan = 3;
                _tr.Cells.Add(_tc);
                _tc.HorizontalAlign = HorizontalAlign.Left;
                _tc.VerticalAlign = VerticalAlign.Middle;
                Table _dTable = new Table();
                _dTable.Attributes.Add("cellspacing", "0");
                _dTable.Attributes.Add("cellpadding", "2");
                _tc.Controls.Add(_dTable);

                TableRow _dRow = new TableRow();
                _dTable.Rows.Add(_dRow);

                if (ImageWidth != null)
                {
                    TableCell _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    _label = new HtmlGenericControl("span");
                    _dCell.Controls.Add(_label);
                    _label.Controls.Add(new LiteralControl(GetField("Width", "Width")));
                    _dCell.Controls.Add(new LiteralControl(": "));
                    _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    ImageWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    _dCell.Controls.Add(ImageWidth);
                }

                // The scale icon and checkbox are added only when both size inputs and the
                // checkbox exist. With only one dimension shown, neither is added and image stays
                // null, which OnPreRender checks.
                if (ImageWidth != null && ImageHeight != null && Scale != null)
                {
                    TableCell _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    _dCell.HorizontalAlign = HorizontalAlign.Left;
                    _dCell.VerticalAlign = VerticalAlign.Middle;
                    image = new Image();
                    image.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    image.Attributes.Add("alt", "");
                    _dCell.Controls.Add(image);

                    _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    _dCell.HorizontalAlign = HorizontalAlign.Left;
                    _dCell.VerticalAlign = VerticalAlign.Middle;
                    Scale.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    Scale.Style[HtmlTextWriterStyle.Margin] = "0px";
                    Scale.Style[HtmlTextWriterStyle.Padding] = "0px";
                    Scale.Style[HtmlTextWriterStyle.Cursor] = "hand";
                    _dCell.Controls.Add(Scale);
                }

                if (ImageHeight != null)
                {
                    TableCell _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    _label = new HtmlGenericControl("span");
                    _dCell.Controls.Add(_label);
                    _label.Controls.Add(new LiteralControl(GetField("Height", "Height")));
                    _dCell.Controls.Add(new LiteralControl(": "));
                    _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    ImageHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    _dCell.Controls.Add(ImageHeight);
                }
            }
            /* Spacing and Layout */
            if (Spacing != null || Layout != null)
            {
                // The Layout and Spacing fieldsets sit side by side in a nested table stretched to
                // full width. Their cells are top aligned at 100% height, so the fieldsets line up
                // at the top.
                _tr = new TableRow();
                table.Rows.Add(_tr);                
                _tc = new TableCell();
                _tc.ColumnSpan = 3;
                _tr.Cells.Add(_tc);
                _tc.HorizontalAlign = HorizontalAlign.Left;
                _tc.VerticalAlign = VerticalAlign.Middle;
                Table _dTable = new Table();
                _dTable.Attributes.Add("cellspacing", "0");
                _dTable.Attributes.Add("cellpadding", "2");
                _dTable.Style[HtmlTextWriterStyle.Width] = "100%";
                _tc.Controls.Add(_dTable);

                TableRow _dRow = new TableRow();
                _dTable.Rows.Add(_dRow);
                /* Layout */
                if (Layout != null)
                {
                    TableCell _dCell = new TableCell();
                    _dCell.Style[HtmlTextWriterStyle.Height] = "100%";
                    _dCell.VerticalAlign = VerticalAlign.Top;
                    _dRow.Cells.Add(_dCell);

                    Table _lTable = new Table();
                    _lTable.Style[HtmlTextWriterStyle.Margin] = "0px";
                    _lTable.Attributes.Add("cellspacing", "0");
                    _lTable.Attributes.Add("cellpadding", "2");
                    // The fieldset goes into the cell first and then receives its inner table
                    // after the legend the getter added, so the legend renders above the inputs.
                    _dCell.Controls.Add(Layout);
                    Layout.Controls.Add(_lTable);

                    /* Alignment */
                    if (Alignment != null)
                    {
                        _label = new HtmlGenericControl("span");
                        TableRow _lRow = new TableRow();
                        _lTable.Rows.Add(_lRow);
                        _dCell = new TableCell();
                        _lRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(_label);
                        _label.Controls.Add(new LiteralControl(GetField("Alignment", "Alignment")));
                        _dCell.Controls.Add(new LiteralControl(":"));                        
                        _dCell = new TableCell();
                        _lRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(Alignment);
                    }

                    /* BorderThickness */
                    if (BorderThickness != null)
                    {
                        _label = new HtmlGenericControl("span");
                        TableRow _lRow = new TableRow();
                        _lTable.Rows.Add(_lRow);
                        _dCell = new TableCell();
                        _lRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(_label);
                        _label.Controls.Add(new LiteralControl(GetField("BorderWidth", "Border Thickness")));
                        _dCell.Controls.Add(new LiteralControl(":"));
                        _dCell = new TableCell();
                        _lRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(BorderThickness);
                    }

                    // The colour row nests a table with zero spacing and padding, and every cell
                    // is set to nowrap, so the picker and its clear button stay on one line.
                    if (ImageBorderColor != null)
                    {
                        _label = new HtmlGenericControl("span");
                        TableRow _lRow = new TableRow();
                        _lTable.Rows.Add(_lRow);
                        _dCell = new TableCell();
                        _lRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(_label);
                        _label.Controls.Add(new LiteralControl(GetField("BorderColor", "Border color")));
                        _dCell.Controls.Add(new LiteralControl(": "));
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.VerticalAlign = VerticalAlign.Middle;
                        _dCell = new TableCell();
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.VerticalAlign = VerticalAlign.Middle;
                        _dCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";                        
                        _lRow.Cells.Add(_dCell);
                        
                        Table _table = new Table();
                        _table.Attributes.Add("cellspacing", "0");
                        _table.Attributes.Add("cellpadding", "0");
                        _dCell.Controls.Add(_table);
                        TableRow _row = new TableRow();
                        _table.Rows.Add(_row);
                        TableCell _cell = new TableCell();
                        _cell.HorizontalAlign = HorizontalAlign.Left;
                        _cell.VerticalAlign = VerticalAlign.Middle;
                        _cell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                        _row.Cells.Add(_cell);                        

                        ImageBorderColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        _cell.Controls.Add(ImageBorderColor);

                        _cell = new TableCell();
                        _cell.HorizontalAlign = HorizontalAlign.Left;
                        _cell.VerticalAlign = VerticalAlign.Middle;
                        _cell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                        _row.Cells.Add(_cell);

                        // The clear button is created here instead of lazily, with a new instance
                        // on each call. DescribeComponent registers it as borderColorClear.
                        ImageBorderColorClear = new UnformatButton();
                        ImageBorderColorClear.Name = "borderColorClear";
                        ImageBorderColorClear.ToolTip = GetField("RemoveBorderColor", "Tooltip", "Remove border color");
                        _cell.Controls.Add(ImageBorderColorClear);
                    }
                }

                /* Spacing */
                if (Spacing != null)
                {
                    // The Spacing cell mirrors the Layout cell: 100% height, top aligned, and a
                    // margin-free inner table appended after the legend.
                    TableCell _dCell = new TableCell();
                    _dCell.Style[HtmlTextWriterStyle.Height] = "100%";
                    _dCell.VerticalAlign = VerticalAlign.Top;
                    _dRow.Cells.Add(_dCell);

                    Table _sTable = new Table();
                    _sTable.Style[HtmlTextWriterStyle.Margin] = "0px";
                    _sTable.Attributes.Add("cellspacing", "0");
                    _sTable.Attributes.Add("cellpadding", "2");
                    _dCell.Controls.Add(Spacing);
                    Spacing.Controls.Add(_sTable);

                    /* HorizontalSpacing */
                    if (HorizontalSpacing != null)
                    {
                        _label = new HtmlGenericControl("span");
                        TableRow _sRow = new TableRow();
                        _sTable.Rows.Add(_sRow);
                        _dCell = new TableCell();
                        _sRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(_label);
                        _label.Controls.Add(new LiteralControl(GetField("HorizontalSpacing", "Horizontal")));
                        _dCell.Controls.Add(new LiteralControl(":"));
                        _dCell = new TableCell();
                        _sRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(HorizontalSpacing);
                    }

                    /* VerticalSpacing */
                    if (VerticalSpacing != null)
                    {
                        _label = new HtmlGenericControl("span");
                        TableRow _sRow = new TableRow();
                        _sTable.Rows.Add(_sRow);
                        _dCell = new TableCell();
                        _sRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(_label);
                        _label.Controls.Add(new LiteralControl(GetField("VerticalSpacing", "Vertical")));
                        _dCell.Controls.Add(new LiteralControl(":"));
                        _dCell = new TableCell();
                        _sRow.Cells.Add(_dCell);
                        _dCell.HorizontalAlign = HorizontalAlign.Left;
                        _dCell.Controls.Add(VerticalSpacing);
                    }
                }
            }
            /* CSS */
            if (ElementCSS != null || ElementID != null)
            {
                // Last row: the CSS class and ID inputs share one nested row, with CSS first.
                _tr = new TableRow();
                table.Rows.Add(_tr);
                _tc = new TableCell();
                _tc.ColumnSpan = 3;
                _tr.Cells.Add(_tc);
                _tc.HorizontalAlign = HorizontalAlign.Left;
                _tc.VerticalAlign = VerticalAlign.Middle;
                Table _dTable = new Table();
                _dTable.Attributes.Add("cellspacing", "0");
                _dTable.Attributes.Add("cellpadding", "2");
                _tc.Controls.Add(_dTable);

                TableRow _dRow = new TableRow();
                _dTable.Rows.Add(_dRow);

                if (ElementCSS != null)
                {
                    TableCell _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    _label = new HtmlGenericControl("span");
                    _dCell.Controls.Add(_label);
                    _label.Controls.Add(new LiteralControl(GetField("CSS", "CSS class")));
                    _dCell.Controls.Add(new LiteralControl(": "));
                    _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    ElementCSS.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    _dCell.Controls.Add(ElementCSS);
                }

                if (ElementID != null)
                {
                    TableCell _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    _label = new HtmlGenericControl("span");
                    _dCell.Controls.Add(_label);
                    _label.Controls.Add(new LiteralControl(GetField("ID", "ID")));
                    _dCell.Controls.Add(new LiteralControl(": "));
                    _dCell = new TableCell();
                    _dRow.Cells.Add(_dCell);
                    ElementID.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    _dCell.Controls.Add(ElementID);
                }
            }

            // Content receives the table only after all rows are built.
            Content.Add(table);
        }

        /// <summary>
        /// Reads the ClientID of each input that DescribeComponent will register. In ASP.NET,
        /// reading ClientID makes a control get an ID if it has none, so the rendered elements
        /// carry ids the client script can look up. Finally, the scale icon's source is set to the
        /// embedded scale.gif resource, but only when a Page is present and the icon was created.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (ElementID != null)
            {
                // The value is not used; only the read matters.
                string _lck = ElementID.ClientID;
            }

            if (ElementCSS != null)
            {
                string _lck = ElementCSS.ClientID;
            }

            if (Url != null)
            {
                string _lck = Url.ClientID;
            }

            if (AlternateText != null)
            {
                string _lck = AlternateText.ClientID;
            }

            if (ImageWidth != null)
            {
                string _lck = ImageWidth.ClientID;
            }

            if (ImageHeight != null)
            {
                string _lck = ImageHeight.ClientID;
            }

            if (Scale != null)
            {
                string _lck = Scale.ClientID;
            }

            // Alignment and BorderThickness are read only when Layout exists, and the spacing
            // boxes only when Spacing exists, matching the nesting DescribeComponent uses.
            if (Layout != null)
            {
                if (Alignment != null)
                {
                    string _lck = Alignment.ClientID;
                }

                if (BorderThickness != null)
                {
                    string _lck = BorderThickness.ClientID;
                }
            }

            if (Spacing != null)
            {
                if (HorizontalSpacing != null)
                {
                    string _lck = HorizontalSpacing.ClientID;
                }
                if (VerticalSpacing != null)
                {
                    string _lck = VerticalSpacing.ClientID;
                }
            }           

            if (Page != null && image != null)
            {
                // GetWebResourceUrl resolves the resource against the assembly of ImageProperties,
                // so the image must be embedded there under exactly this name.
                image.ImageUrl = Page.ClientScript.GetWebResourceUrl(typeof(ImageProperties), "Obout.Ajax.UI.HTMLEditor.Images.scale.gif");
            }

            base.OnPreRender(e);
        }        

        /// <summary>
        /// Registers each input under the name the client script uses: ID, CSS, url, tooltip for
        /// the alternate text, width, height, scale, alignment, borderwidth, horizontalspacing and
        /// verticalspacing. The text inputs, checkbox and drop-down go to RegisteredFields, while
        /// the colour picker, its clear button and the browse button go to RegisteredHandlers. Each
        /// field entry requires a non-empty ClientID, and entries that belong to Layout or Spacing
        /// require their group to exist.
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

            if (AlternateText != null && AlternateText.ClientID.Length > 0)
            {
                // The alternate text box is exposed to the client as tooltip.
                RegisteredFields.Add(new RegisteredField("tooltip", AlternateText));
            }

            if (ImageWidth != null && ImageWidth.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("width", ImageWidth));
            }

            if (ImageHeight != null && ImageHeight.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("height", ImageHeight));
            }

            if (Scale != null && Scale.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("scale", Scale));
            }

            if (Layout != null)
            {
                if (Alignment != null && Alignment.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("alignment", Alignment));
                }
                if (BorderThickness != null && BorderThickness.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("borderwidth", BorderThickness));
                }
                // The colour controls are registered without a ClientID check, unlike the fields
                // above.
                if (ImageBorderColor != null)
                {
                    RegisteredHandlers.Add(new RegisteredField("borderColor", ImageBorderColor));
                }
                // This is null when OkCancelFillContent has not built the Layout colour row.
                if (ImageBorderColorClear != null)
                {
                    RegisteredHandlers.Add(new RegisteredField("borderColorClear", ImageBorderColorClear));
                }
            }

            if (Spacing != null)
            {
                if (HorizontalSpacing != null && HorizontalSpacing.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("horizontalspacing", HorizontalSpacing));
                }
                if (VerticalSpacing != null && VerticalSpacing.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("verticalspacing", VerticalSpacing));
                }
            }

            // The browse button is registered whenever Browse returns an instance, regardless of
            // Layout or Spacing.
            if (Browse != null)
            {
                RegisteredHandlers.Add(new RegisteredField("browse", Browse));
            }

            // Every entry is added before the base call, which receives the same descriptor.
            base.DescribeComponent(descriptor);
        }
    }
}
