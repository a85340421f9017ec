/*
 * Builds the server side of a popup dialog that edits a div's properties: ID, CSS class, width and
 * height with unit toggles, border width, style and color, background color and image, overflow,
 * padding and margin. Each editor control is created lazily by a virtual property, so there is one
 * object per popup instance, and that same object is placed in the layout and later registered for
 * the client script. OkCancelFillContent lays the controls out in a two-column table and also
 * creates the unit toggles and clear buttons, which exist only after it runs. OnPreRender settles
 * the client IDs of the plain inputs, and DescribeComponent then hands every control to the client
 * component under a fixed key before the base class builds the descriptor.
 */
using System;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Drawing.Design;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// The script resource attribute pairs the client component type with its embedded script file.
    /// ParseChildren(true) makes nested markup set properties instead of adding child controls, and
    /// ToolboxItem(false) keeps the popup out of the designer toolbox.
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.DivProperties", "Obout.Ajax.UI.HTMLEditor.Popups.DivProperties.js")]
    [System.Web.UI.ParseChildren(true)]
    [ToolboxItem(false)]
    public class DivProperties : OkCancelPopup
    {
        /// <summary>
        /// Nothing is initialized here, because every editor control is created on first access
        /// through its property.
        /// </summary>
        public DivProperties() { }

        #region Elements

        /// <summary>
        /// Backing field for the element ID box, null until ElementID is first read.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private TextBox _ElementID;
        /// <summary>
        /// Lazily creates a 100px text box whose maxlength caps typed input at 255 characters.
        /// Because the property is virtual, a subclass can replace it. An override that returns
        /// null removes the ID row from the layout and from client registration, since both places
        /// check for null.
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
        /// Backing field for the CSS class box, filled on the first read of ElementCSS.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private TextBox _ElementCSS;
        /// <summary>
        /// Follows the same pattern as ElementID: a 100px box capped at 255 characters, shown at
        /// the bottom of the left column and registered as "CSS".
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
        /// Backing field for the width box. The unit toggle declared next to it is not lazy and
        /// stays null until OkCancelFillContent builds the width row.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private TextBox _Width;
        private PopupUnitToggle WidthUnitToggle;
        /// <summary>
        /// Creates a 30px by 15px box with a maxlength of 4, so the longest value a user can type
        /// is four characters, such as "1200". The unit is not typed here: WidthUnitToggle sits in
        /// the same row beside the box.
        /// </summary>
        protected virtual TextBox DivWidth
        {
            get
            {
                if (_Width == null)
                {
                    _Width = new TextBox();
                    _Width.Style["width"] = "30px";
                    _Width.Style["height"] = "15px";
                    _Width.MaxLength = 4;
                }
                return _Width;
            }
        }

        /// <summary>
        /// Backing field for the height box. HeightUnitToggle, like its width counterpart, is
        /// assigned only in OkCancelFillContent.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private TextBox _Height;
        private PopupUnitToggle HeightUnitToggle;
        /// <summary>
        /// Mirrors DivWidth: 30px by 15px, at most four characters, placed at the top of the right
        /// column next to HeightUnitToggle.
        /// </summary>
        protected virtual TextBox DivHeight
        {
            get
            {
                if (_Height == null)
                {
                    _Height = new TextBox();
                    _Height.Style["width"] = "30px";
                    _Height.Style["height"] = "15px";
                    _Height.MaxLength = 4;
                }
                return _Height;
            }
        }

        /// <summary>
        /// Backing field for the border width box.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private TextBox _BorderWidth;
        /// <summary>
        /// The border width box allows only two characters, so the largest value that can be
        /// entered is 99. Unlike margin and padding, no "px" label follows it in the layout.
        /// </summary>
        protected virtual TextBox DivBorderWidth
        {
            get
            {
                if (_BorderWidth == null)
                {
                    _BorderWidth = new TextBox();
                    _BorderWidth.Style["width"] = "30px";
                    _BorderWidth.Style["height"] = "15px";
                    _BorderWidth.MaxLength = 2;
                }
                return _BorderWidth;
            }
        }

        /// <summary>
        /// Backing field for the border color selector. The clear button declared beside it is
        /// created only when the border color row is built.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private PopupColorSelector _BorderColor;
        private UnformatButton DivBorderColorClear;
        /// <summary>
        /// Creates the selector by passing this popup to its constructor, then names it
        /// "borderColor" and sets a 54px width, a pointer cursor, and initial text and a tooltip
        /// taken from GetField.
        /// </summary>
        protected virtual PopupColorSelector DivBorderColor
        {
            get
            {
                if (_BorderColor == null)
                {
                    _BorderColor = new PopupColorSelector(this);
                    _BorderColor.Name = "borderColor";
                    _BorderColor.Width = new Unit("54px");
                    _BorderColor.Text = GetField("ColorNotSet", "Not set");
                    _BorderColor.ToolTip = GetField("BorderColor", "Tooltip", "Select border color");
                    _BorderColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _BorderColor;
            }
        }

        /// <summary>
        /// Backing field declared as HtmlSelect but filled with a BorderStyle instance.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private HtmlSelect _BorderStyle;
        /// <summary>
        /// The list is a BorderStyle built with this popup as its argument. No items are added
        /// here, unlike Overflow below.
        /// </summary>
        protected virtual HtmlSelect DivBorderStyle
        {
            get
            {
                if (_BorderStyle == null)
                {
                    _BorderStyle = new BorderStyle(this);
                }
                return _BorderStyle;
            }
        }

        /// <summary>
        /// Backing field for the background color selector. DivBgColorClear is filled only in
        /// OkCancelFillContent.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private PopupColorSelector _BgColor;
        private UnformatButton DivBgColorClear;
        /// <summary>
        /// Set up like DivBorderColor, but named "bgColor" and given its own tooltip key.
        /// </summary>
        protected virtual PopupColorSelector DivBgColor
        {
            get
            {
                if (_BgColor == null)
                {
                    _BgColor = new PopupColorSelector(this);
                    _BgColor.Name = "bgColor";
                    _BgColor.Width = new Unit("54px");
                    _BgColor.Text = GetField("ColorNotSet", "Not set");
                    _BgColor.ToolTip = GetField("BackgroundColor", "Tooltip", "Select background color");
                    _BgColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _BgColor;
            }
        }

        /// <summary>
        /// Backing field for the overflow drop-down.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private HtmlSelect _Overflow;
        /// <summary>
        /// Fills the drop-down with five options in a fixed order. The first option has an empty
        /// value, so choosing it leaves overflow unset. The others carry the CSS overflow keywords
        /// visible, hidden, scroll and auto, and their display text comes from GetField.
        /// </summary>
        protected virtual HtmlSelect Overflow
        {
            get
            {
                if (_Overflow == null)
                {
                    _Overflow = new HtmlSelect();
                    _Overflow.Style["width"] = "80px";
                    _Overflow.Items.Add(new ListItem(GetField("Overflow", "NotSet", "Not set"), ""));
                    _Overflow.Items.Add(new ListItem(GetField("Overflow", "Visible", "Visible"), "visible"));
                    _Overflow.Items.Add(new ListItem(GetField("Overflow", "Hidden", "Hidden"), "hidden"));
                    _Overflow.Items.Add(new ListItem(GetField("Overflow", "Scroll", "Scroll"), "scroll"));
                    _Overflow.Items.Add(new ListItem(GetField("Overflow", "Auto", "Auto"), "auto"));
                }
                return _Overflow;
            }
        }

        /// <summary>
        /// Backing field for the padding box.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private TextBox _Padding;
        /// <summary>
        /// A four-character box like the width box. OkCancelFillContent adds a fixed "px" label
        /// after it, so padding has no unit choice.
        /// </summary>
        protected virtual TextBox Padding
        {
            get
            {
                if (_Padding == null)
                {
                    _Padding = new TextBox();
                    _Padding.Style["width"] = "30px";
                    _Padding.Style["height"] = "15px";
                    _Padding.MaxLength = 4;
                }
                return _Padding;
            }
        }

        /// <summary>
        /// Backing field for the margin box.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private TextBox _Margin;
        /// <summary>
        /// Same shape as Padding, shown in the left column with a trailing "px" label.
        /// </summary>
        protected virtual TextBox Margin
        {
            get
            {
                if (_Margin == null)
                {
                    _Margin = new TextBox();
                    _Margin.Style["width"] = "30px";
                    _Margin.Style["height"] = "15px";
                    _Margin.MaxLength = 4;
                }
                return _Margin;
            }
        }

        /// <summary>
        /// Backing field for the background image selector. Its clear button is created together
        /// with its row in OkCancelFillContent.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = false)]
        private PopupBgImageSelector _BgImage;
        private UnformatButton DivBgImageClear;
        /// <summary>
        /// Creates the image selector with this popup passed in and names it "bgImage". It is 54px
        /// wide with a pointer cursor, matching the two color selectors.
        /// </summary>
        protected virtual PopupBgImageSelector DivBgImage
        {
            get
            {
                if (_BgImage == null)
                {
                    _BgImage = new PopupBgImageSelector(this);
                    _BgImage.Name = "bgImage";
                    _BgImage.Width = new Unit("54px");
                    _BgImage.Text = GetField("BgImageNotSet", "Not set");
                    _BgImage.ToolTip = GetField("BgImage", "Tooltip", "Select background image");
                    _BgImage.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _BgImage;
            }
        }
        #endregion

        /// <summary>
        /// Overrides the base flag with a constant false.
        /// </summary>
        protected override bool AttachedToButton
        {
            get { return false; }
        }

        /// <summary>
        /// A fixed title string. Unlike the row labels, it is not passed through GetField.
        /// </summary>
        protected override string DefaultTitle
        {
            get { return "Div properties"; }
        }

        /// <summary>
        /// Builds the popup body: an outer table with one row of two top-aligned cells, each
        /// holding an inner table of label and editor rows. The left column holds, in order, width,
        /// border width, border style, overflow, margin and CSS class. The right column holds
        /// height, border color, background color, background image, padding and ID. A row is
        /// emitted only when its property is non-null; the getters shown never return null, so
        /// every row appears unless a subclass overrides a property to return null. This method
        /// also creates the two unit toggles and three clear buttons, so DescribeComponent
        /// registers them only if this method has already run.
        /// </summary>
        protected override void OkCancelFillContent()
        {
            // Spacing and padding are added as plain HTML attributes on the table element rather
            // than through style properties.
            Table fullTable = new Table();
            fullTable.Attributes.Add("cellspacing", "0");
            fullTable.Attributes.Add("cellpadding", "2");

            // One span variable is reused for every row's label; each row assigns a new element to
            // it.
            HtmlGenericControl span;

            #region Initialize display

            // The outer table has a single row, and its two cells become the left and right
            // columns.
            TableRow fullTableRow = new TableRow();
            fullTable.Rows.Add(fullTableRow);
                             
            TableCell fullTableCell = new TableCell();
            fullTableRow.Cells.Add(fullTableCell);
            fullTableCell.HorizontalAlign = HorizontalAlign.Left;
            fullTableCell.VerticalAlign = VerticalAlign.Top;

            // Inner table for the left column. The same variable is reassigned to the right
            // column's table further down.
            Table DivFirstHalf = new Table();
            DivFirstHalf.Attributes.Add("cellspacing", "0");
            DivFirstHalf.Attributes.Add("cellpadding", "2");
            fullTableCell.Controls.Add(DivFirstHalf);

            #endregion

            #region Left column

            // Width row: a label cell, then a cell holding a nested table with zero padding so the
            // text box and the unit toggle stay side by side.
            if (DivWidth != null)
            {
                TableRow DivWidthTableRow = new TableRow();
                DivFirstHalf.Rows.Add(DivWidthTableRow);

                TableCell DivWidthTableCell = new TableCell();
                DivWidthTableRow.Cells.Add(DivWidthTableCell);
                span = new HtmlGenericControl("span");
                DivWidthTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Width", "Width")));
                DivWidthTableCell.Controls.Add(new LiteralControl(": "));
                DivWidthTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivWidthTableCell.VerticalAlign = VerticalAlign.Middle;

                DivWidthTableCell = new TableCell();
                DivWidthTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivWidthTableCell.VerticalAlign = VerticalAlign.Middle;
                // nowrap keeps the editor and anything beside it on one line when the popup is
                // narrow.
                DivWidthTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivWidthTableRow.Cells.Add(DivWidthTableCell);

                Table DivWidthTable = new Table();
                DivWidthTable.Attributes.Add("cellspacing", "0");
                DivWidthTable.Attributes.Add("cellpadding", "0");
                DivWidthTableCell.Controls.Add(DivWidthTable);

                TableRow DivWidthTableRow1 = new TableRow();
                DivWidthTable.Rows.Add(DivWidthTableRow1);

                TableCell DivWidthTableCell1 = new TableCell();
                DivWidthTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivWidthTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivWidthTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivWidthTableRow1.Cells.Add(DivWidthTableCell1);

                // Middle alignment lines the input up with its label and with the toggle next to
                // it.
                DivWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                DivWidthTableCell1.Controls.Add(DivWidth);

                DivWidthTableCell1 = new TableCell();
                DivWidthTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivWidthTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivWidthTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivWidthTableRow1.Cells.Add(DivWidthTableCell1);

                // The toggle is created here rather than lazily. It is kept in a field so
                // DescribeComponent can register it as "widthUnitToggle".
                WidthUnitToggle = new PopupUnitToggle();
                WidthUnitToggle.Name = "widthUnitToggle";
                DivWidthTableCell1.Controls.Add(WidthUnitToggle);
            }

            // Border width row: a label and the bare text box, with no nested table because
            // nothing sits beside the box.
            if (DivBorderWidth != null)
            {
                TableRow DivBWidthTableRow = new TableRow();
                DivFirstHalf.Rows.Add(DivBWidthTableRow);

                TableCell DivBWidthTableCell = new TableCell();
                DivBWidthTableRow.Cells.Add(DivBWidthTableCell);
                span = new HtmlGenericControl("span");
                DivBWidthTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("BorderWidth", "Border width")));
                DivBWidthTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBWidthTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBWidthTableCell.Controls.Add(new LiteralControl(": "));
                DivBWidthTableCell = new TableCell();
                DivBWidthTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBWidthTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBWidthTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBWidthTableRow.Cells.Add(DivBWidthTableCell);

                DivBorderWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                DivBWidthTableCell.Controls.Add(DivBorderWidth);
            }

            // Border style row, holding the BorderStyle list from DivBorderStyle.
            if (DivBorderStyle != null)
            {
                TableRow DivBorderStyleTableRow = new TableRow();
                DivFirstHalf.Rows.Add(DivBorderStyleTableRow);

                TableCell DivBorderStyleTableCell = new TableCell();
                DivBorderStyleTableRow.Cells.Add(DivBorderStyleTableCell);
                span = new HtmlGenericControl("span");
                DivBorderStyleTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("BorderStyle", "Border style")));
                DivBorderStyleTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBorderStyleTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBorderStyleTableCell.Controls.Add(new LiteralControl(": "));
                DivBorderStyleTableCell = new TableCell();
                DivBorderStyleTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBorderStyleTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBorderStyleTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBorderStyleTableRow.Cells.Add(DivBorderStyleTableCell);

                DivBorderStyle.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                DivBorderStyleTableCell.Controls.Add(DivBorderStyle);
            }

            // Overflow row, holding the five-option drop-down built in the Overflow property.
            if (Overflow != null)
            {
                TableRow OverflowTableRow = new TableRow();
                DivFirstHalf.Rows.Add(OverflowTableRow);

                TableCell OverflowTableCell = new TableCell();
                OverflowTableRow.Cells.Add(OverflowTableCell);
                span = new HtmlGenericControl("span");
                OverflowTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Overflow", "On overflow")));
                OverflowTableCell.HorizontalAlign = HorizontalAlign.Left;
                OverflowTableCell.VerticalAlign = VerticalAlign.Middle;
                OverflowTableCell.Controls.Add(new LiteralControl(": "));
                OverflowTableCell = new TableCell();
                OverflowTableCell.HorizontalAlign = HorizontalAlign.Left;
                OverflowTableCell.VerticalAlign = VerticalAlign.Middle;
                OverflowTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                OverflowTableRow.Cells.Add(OverflowTableCell);

                Overflow.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                OverflowTableCell.Controls.Add(Overflow);
            }

            // Margin row. The literal "&nbsp;px" after the box renders a non-breaking space and
            // "px" as the only unit shown.
            if (Margin != null)
            {
                TableRow MarginTableRow = new TableRow();
                DivFirstHalf.Rows.Add(MarginTableRow);

                TableCell MarginTableCell = new TableCell();
                MarginTableRow.Cells.Add(MarginTableCell);
                span = new HtmlGenericControl("span");
                MarginTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Margin", "Margin")));
                MarginTableCell.HorizontalAlign = HorizontalAlign.Left;
                MarginTableCell.VerticalAlign = VerticalAlign.Middle;
                MarginTableCell.Controls.Add(new LiteralControl(": "));
                MarginTableCell = new TableCell();
                MarginTableCell.HorizontalAlign = HorizontalAlign.Left;
                MarginTableCell.VerticalAlign = VerticalAlign.Middle;
                MarginTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                MarginTableRow.Cells.Add(MarginTableCell);

                Margin.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                MarginTableCell.Controls.Add(Margin);
                MarginTableCell.Controls.Add(new LiteralControl("&nbsp;px"));
            }

            // The CSS class row is the last row of the left column.
            if (ElementCSS != null)
            {
                TableRow IDCSSTableRow = new TableRow();
                DivFirstHalf.Rows.Add(IDCSSTableRow);

                TableCell IDCSSTableCell = new TableCell();
                IDCSSTableRow.Cells.Add(IDCSSTableCell);
                span = new HtmlGenericControl("span");
                IDCSSTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("CSS", "CSS class")));
                IDCSSTableCell.Controls.Add(new LiteralControl(": "));
                IDCSSTableCell.HorizontalAlign = HorizontalAlign.Left;
                IDCSSTableCell.VerticalAlign = VerticalAlign.Middle;
                IDCSSTableCell = new TableCell();
                IDCSSTableRow.Cells.Add(IDCSSTableCell);
                IDCSSTableCell.HorizontalAlign = HorizontalAlign.Left;
                IDCSSTableCell.VerticalAlign = VerticalAlign.Middle;
                IDCSSTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";

                ElementCSS.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                IDCSSTableCell.Controls.Add(ElementCSS);
            }
            #endregion

            #region Right column
            // Starts the second outer cell. Reassigning fullTableCell and DivFirstHalf sends the
            // rows below to the right column, while the left table stays in the first cell.
            fullTableCell = new TableCell();
            fullTableRow.Cells.Add(fullTableCell);
            fullTableCell.HorizontalAlign = HorizontalAlign.Left;
            fullTableCell.VerticalAlign = VerticalAlign.Top;

            DivFirstHalf = new Table();
            DivFirstHalf.Attributes.Add("cellspacing", "0");
            DivFirstHalf.Attributes.Add("cellpadding", "2");
            fullTableCell.Controls.Add(DivFirstHalf);

            // Height row, built like the width row with its own nested table and unit toggle.
            if (DivHeight != null)
            {
                TableRow DivHeightTableRow = new TableRow();
                DivFirstHalf.Rows.Add(DivHeightTableRow);

                TableCell DivHeightTableCell = new TableCell();
                DivHeightTableRow.Cells.Add(DivHeightTableCell);
                span = new HtmlGenericControl("span");
                DivHeightTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Height", "Height")));
                DivHeightTableCell.Controls.Add(new LiteralControl(": "));
                DivHeightTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivHeightTableCell.VerticalAlign = VerticalAlign.Middle;

                DivHeightTableCell = new TableCell();
                DivHeightTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivHeightTableCell.VerticalAlign = VerticalAlign.Middle;
                DivHeightTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivHeightTableRow.Cells.Add(DivHeightTableCell);

                Table DivHeightTable = new Table();
                DivHeightTable.Attributes.Add("cellspacing", "0");
                DivHeightTable.Attributes.Add("cellpadding", "0");
                DivHeightTableCell.Controls.Add(DivHeightTable);

                TableRow DivHeightTableRow1 = new TableRow();
                DivHeightTable.Rows.Add(DivHeightTableRow1);

                TableCell DivHeightTableCell1 = new TableCell();
                DivHeightTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivHeightTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivHeightTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivHeightTableRow1.Cells.Add(DivHeightTableCell1);

                DivHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                DivHeightTableCell1.Controls.Add(DivHeight);

                DivHeightTableCell1 = new TableCell();
                DivHeightTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivHeightTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivHeightTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivHeightTableRow1.Cells.Add(DivHeightTableCell1);

                // Stored in a field so it can be registered as "heightUnitToggle".
                HeightUnitToggle = new PopupUnitToggle();
                HeightUnitToggle.Name = "heightUnitToggle";
                DivHeightTableCell1.Controls.Add(HeightUnitToggle);
            }

            // Border color row: the selector and its clear button share a nested table so they
            // stay on one line.
            if (DivBorderColor != null)
            {
                TableRow DivBorderColorTableRow = new TableRow();
                DivFirstHalf.Rows.Add(DivBorderColorTableRow);

                TableCell DivBorderColorTableCell = new TableCell();
                DivBorderColorTableRow.Cells.Add(DivBorderColorTableCell);
                span = new HtmlGenericControl("span");
                DivBorderColorTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("BorderColor", "Border color")));
                DivBorderColorTableCell.Controls.Add(new LiteralControl(": "));
                DivBorderColorTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBorderColorTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBorderColorTableCell = new TableCell();
                DivBorderColorTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBorderColorTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBorderColorTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBorderColorTableRow.Cells.Add(DivBorderColorTableCell);

                Table DivBorderColorTable = new Table();
                DivBorderColorTable.Attributes.Add("cellspacing", "0");
                DivBorderColorTable.Attributes.Add("cellpadding", "0");
                DivBorderColorTableCell.Controls.Add(DivBorderColorTable);

                TableRow DivBorderColorTableRow1 = new TableRow();
                DivBorderColorTable.Rows.Add(DivBorderColorTableRow1);

                TableCell DivBorderColorTableCell1 = new TableCell();
                DivBorderColorTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivBorderColorTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivBorderColorTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBorderColorTableRow1.Cells.Add(DivBorderColorTableCell1);

                DivBorderColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                DivBorderColorTableCell1.Controls.Add(DivBorderColor);

                DivBorderColorTableCell1 = new TableCell();
                DivBorderColorTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivBorderColorTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivBorderColorTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBorderColorTableRow1.Cells.Add(DivBorderColorTableCell1);

                // This clear button exists only after the row is built. DescribeComponent
                // registers it as "borderColorClear" when the field is non-null.
                DivBorderColorClear = new UnformatButton();
                DivBorderColorClear.Name = "borderColorClear";
                DivBorderColorClear.ToolTip = GetField("RemoveBorderColor", "Tooltip", "Remove border color");
                DivBorderColorTableCell1.Controls.Add(DivBorderColorClear);
            }


            // Background color row, with the same structure as the border color row.
            if (DivBgColor != null)
            {
                TableRow DivBgColorTableRow = new TableRow();
                DivFirstHalf.Rows.Add(DivBgColorTableRow);

                TableCell DivBgColorTableCell = new TableCell();
                DivBgColorTableRow.Cells.Add(DivBgColorTableCell);
                span = new HtmlGenericControl("span");
                DivBgColorTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("BackgroundColor", "Background color")));
                DivBgColorTableCell.Controls.Add(new LiteralControl(": "));
                DivBgColorTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBgColorTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBgColorTableCell = new TableCell();
                DivBgColorTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBgColorTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBgColorTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBgColorTableRow.Cells.Add(DivBgColorTableCell);

                Table DivBgColorTable = new Table();
                DivBgColorTable.Attributes.Add("cellspacing", "0");
                DivBgColorTable.Attributes.Add("cellpadding", "0");
                DivBgColorTableCell.Controls.Add(DivBgColorTable);

                TableRow DivBgColorTableRow1 = new TableRow();
                DivBgColorTable.Rows.Add(DivBgColorTableRow1);

                TableCell DivBgColorTableCell1 = new TableCell();
                DivBgColorTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivBgColorTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivBgColorTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBgColorTableRow1.Cells.Add(DivBgColorTableCell1);

                DivBgColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                DivBgColorTableCell1.Controls.Add(DivBgColor);

                DivBgColorTableCell1 = new TableCell();
                DivBgColorTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivBgColorTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivBgColorTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBgColorTableRow1.Cells.Add(DivBgColorTableCell1);

                // Registered later as "bgColorClear".
                DivBgColorClear = new UnformatButton();
                DivBgColorClear.Name = "bgColorClear";
                DivBgColorClear.ToolTip = GetField("RemoveBackgroundColor", "Tooltip", "Remove background color");
                DivBgColorTableCell1.Controls.Add(DivBgColorClear);
            }

            // Background image row, with the image selector and its clear button side by side.
            if (DivBgImage != null)
            {
                TableRow DivBgImageTableRow = new TableRow();
                DivFirstHalf.Rows.Add(DivBgImageTableRow);

                TableCell DivBgImageTableCell = new TableCell();
                DivBgImageTableRow.Cells.Add(DivBgImageTableCell);
                span = new HtmlGenericControl("span");
                DivBgImageTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("BgImage", "Background image")));
                DivBgImageTableCell.Controls.Add(new LiteralControl(": "));
                DivBgImageTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBgImageTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBgImageTableCell = new TableCell();
                DivBgImageTableCell.HorizontalAlign = HorizontalAlign.Left;
                DivBgImageTableCell.VerticalAlign = VerticalAlign.Middle;
                DivBgImageTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBgImageTableRow.Cells.Add(DivBgImageTableCell);

                Table DivBgImageTable = new Table();
                DivBgImageTable.Attributes.Add("cellspacing", "0");
                DivBgImageTable.Attributes.Add("cellpadding", "0");
                DivBgImageTableCell.Controls.Add(DivBgImageTable);

                TableRow DivBgImageTableRow1 = new TableRow();
                DivBgImageTable.Rows.Add(DivBgImageTableRow1);

                TableCell DivBgImageTableCell1 = new TableCell();
                DivBgImageTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivBgImageTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivBgImageTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBgImageTableRow1.Cells.Add(DivBgImageTableCell1);

                DivBgImage.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                DivBgImageTableCell1.Controls.Add(DivBgImage);

                DivBgImageTableCell1 = new TableCell();
                DivBgImageTableCell1.HorizontalAlign = HorizontalAlign.Left;
                DivBgImageTableCell1.VerticalAlign = VerticalAlign.Middle;
                DivBgImageTableCell1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                DivBgImageTableRow1.Cells.Add(DivBgImageTableCell1);

                // Registered later as "bgImageClear".
                DivBgImageClear = new UnformatButton();
                DivBgImageClear.Name = "bgImageClear";
                DivBgImageClear.ToolTip = GetField("RemoveBgImage", "Tooltip", "Remove background image");
                DivBgImageTableCell1.Controls.Add(DivBgImageClear);
            }

            // Padding row, with the same trailing "px" label as margin.
            if (Padding != null)
            {
                TableRow PaddingTableRow = new TableRow();
                DivFirstHalf.Rows.Add(PaddingTableRow);

                TableCell PaddingTableCell = new TableCell();
                PaddingTableRow.Cells.Add(PaddingTableCell);
                span = new HtmlGenericControl("span");
                PaddingTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("Padding", "Padding")));
                PaddingTableCell.HorizontalAlign = HorizontalAlign.Left;
                PaddingTableCell.VerticalAlign = VerticalAlign.Middle;
                PaddingTableCell.Controls.Add(new LiteralControl(": "));
                PaddingTableCell = new TableCell();
                PaddingTableCell.HorizontalAlign = HorizontalAlign.Left;
                PaddingTableCell.VerticalAlign = VerticalAlign.Middle;
                PaddingTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                PaddingTableRow.Cells.Add(PaddingTableCell);

                Padding.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                PaddingTableCell.Controls.Add(Padding);
                PaddingTableCell.Controls.Add(new LiteralControl("&nbsp;px"));
            }

            // The ID row is the last row of the right column.
            if (ElementID != null)
            {
                TableRow IDTableRow = new TableRow();
                DivFirstHalf.Rows.Add(IDTableRow);

                TableCell IDTableCell = new TableCell();
                IDTableRow.Cells.Add(IDTableCell);
                span = new HtmlGenericControl("span");
                IDTableCell.Controls.Add(span);
                span.Controls.Add(new LiteralControl(GetField("ID", "ID")));
                IDTableCell.Controls.Add(new LiteralControl(": "));
                IDTableCell.HorizontalAlign = HorizontalAlign.Left;
                IDTableCell.VerticalAlign = VerticalAlign.Middle;
                IDTableCell = new TableCell();
                IDTableRow.Cells.Add(IDTableCell);
                IDTableCell.HorizontalAlign = HorizontalAlign.Left;
                IDTableCell.VerticalAlign = VerticalAlign.Middle;
                IDTableCell.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";

                ElementID.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                IDTableCell.Controls.Add(ElementID);
            }
            #endregion

            // The finished outer table is added to Content only after every row is in place.
            Content.Add(fullTable);
        }

        /// <summary>
        /// Each empty block only reads ClientID. In Web Forms that read makes the control assign
        /// itself an ID if it has none. The nine controls read here are exactly the nine that
        /// DescribeComponent registers only when ClientID is non-empty, so their IDs are settled
        /// before that check.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (ElementID != null && ElementID.ClientID != null) { }

            if (ElementCSS != null && ElementCSS.ClientID != null) { }


            if (DivWidth != null && DivWidth.ClientID != null) { }
            if (DivHeight != null && DivHeight.ClientID != null) { }

            if (DivBorderWidth != null && DivBorderWidth.ClientID != null) { }
            if (DivBorderStyle != null && DivBorderStyle.ClientID != null) { }

            if (Overflow != null && Overflow.ClientID != null) { }

            if (Padding != null && Padding.ClientID != null) { }
            if (Margin != null && Margin.ClientID != null) { }

            // Runs after the ClientID reads, so the IDs are already assigned when the base
            // pre-render logic runs.
            base.OnPreRender(e);
        }

        /// <summary>
        /// Adds the editors to two lists and only then calls the base method with the descriptor.
        /// Text boxes and lists go into RegisteredFields and are added only when their client ID is
        /// non-empty. Color and image selectors, unit toggles and clear buttons go into
        /// RegisteredHandlers with only a null check. Each entry gets a fixed key such as "ID",
        /// "width" or "borderColor". The toggles and clear buttons are null until
        /// OkCancelFillContent has run, so calling this earlier leaves them out, while the lazily
        /// created inputs would still be added.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // ID's
            if (ElementID != null && ElementID.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("ID", ElementID));

            // The CSS class box is registered under "CSS", capitalized like "ID", while every
            // other key is lower camel case.
            if (ElementCSS != null && ElementCSS.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("CSS", ElementCSS));


            // Width / Height
            if (DivWidth != null && DivWidth.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("width", DivWidth));

            // Height follows the same rule as width: added only with a non-empty client ID.
            if (DivHeight != null && DivHeight.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("height", DivHeight));

            // The unit toggles go into the handler list, not the field list, and are skipped when
            // OkCancelFillContent has not created them.
            if (WidthUnitToggle != null)
                RegisteredHandlers.Add(new RegisteredField("widthUnitToggle", WidthUnitToggle));

            // Null unless the height row was built in OkCancelFillContent.
            if (HeightUnitToggle != null)
                RegisteredHandlers.Add(new RegisteredField("heightUnitToggle", HeightUnitToggle));


            // Border width is a plain field entry under "borderWidth".
            if (DivBorderWidth != null && DivBorderWidth.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("borderWidth", DivBorderWidth));

            // BorderColor
            if (DivBorderColor != null)
                RegisteredHandlers.Add(new RegisteredField("borderColor", DivBorderColor));

            // Null unless the border color row was built, so the button is registered only
            // alongside its row.
            if (DivBorderColorClear != null)
                RegisteredHandlers.Add(new RegisteredField("borderColorClear", DivBorderColorClear));
                        
            // The BorderStyle list is registered as a field, like the overflow drop-down, not as a
            // handler.
            if (DivBorderStyle != null && DivBorderStyle.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("borderStyle", DivBorderStyle));

            // BgColor
            if (DivBgColor != null)
                RegisteredHandlers.Add(new RegisteredField("bgColor", DivBgColor));

            // Null unless the background color row was built.
            if (DivBgColorClear != null)
                RegisteredHandlers.Add(new RegisteredField("bgColorClear", DivBgColorClear));

            // Overflow
            if (Overflow != null && Overflow.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("overflow", Overflow));

            // Padding and margin are registered as plain fields; their "px" labels are literals
            // and are not registered.
            if (Padding != null && Padding.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("padding", Padding));

            // Added under "margin" when the box has a client ID.
            if (Margin != null && Margin.ClientID.Length > 0)
                RegisteredFields.Add(new RegisteredField("margin", Margin));

            // BgImage / BgImageClear
            if (DivBgImage != null)
                RegisteredHandlers.Add(new RegisteredField("bgImage", DivBgImage));

            // Null unless the background image row was built.
            if (DivBgImageClear != null)
                RegisteredHandlers.Add(new RegisteredField("bgImageClear", DivBgImageClear));

            // Called last, after both lists are filled for this popup.
            base.DescribeComponent(descriptor);
        }
    }
}
