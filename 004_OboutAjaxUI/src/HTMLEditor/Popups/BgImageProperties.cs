/*
 * Builds the server side of the editor's background image dialog. It reuses ImageProperties but
 * returns null from most of the inherited field properties so they drop out, and adds a URL box
 * plus four select lists whose values are CSS background keywords. OkCancelFillContent runs the
 * base layout, then appends a fieldset holding a two-column table: repeat and attachment on the
 * left, horizontal and vertical position on the right. OnPreRender reads each select's ClientID so
 * IDs exist before DescribeComponent registers every non-null select and then hands off to the
 * base description. Each control is created once on first read and cached, so layout, ID
 * assignment and registration all act on the same instance.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Ties the control to the named client component and its script resource.
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.BgImageProperties", "Obout.Ajax.UI.HTMLEditor.Popups.BackgroundImageProperties.js")]
    [ToolboxItem(false), ParseChildren(true)]
    public class BgImageProperties : ImageProperties
    {
        #region Components

        /// <summary>
        /// Backing fields for the lazily built controls below; each stays null until its property
        /// is first read, and after that the same instance is always returned.
        /// </summary>
        TextBox _Url;
        HtmlGenericControl _MainProperties;

        HtmlSelect _Repeat;
        HtmlSelect _HorPosition;
        HtmlSelect _VerPosition;
        HtmlSelect _Attachment;

        #endregion

        #region Constructor

        public BgImageProperties()
        {
        }

        #endregion

        #region Modified Properties

        /// <summary>
        /// Overrides the inherited URL box, so this dialog has its own 200px box. MaxLength renders
        /// as the input's maxlength attribute, so the browser accepts at most 255 characters.
        /// </summary>
        protected override TextBox Url
        {
            get
            {
                if (_Url == null)
                {
                    _Url = new TextBox();

                    _Url.Style["width"] = "200px";

                    _Url.MaxLength = 255;
                }
                return _Url;
            }
        }

        /// <summary>
        /// Fieldset that wraps the background settings table in OkCancelFillContent. It is virtual,
        /// so a subclass returning null makes OkCancelFillContent add nothing beyond the base
        /// layout.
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


        #endregion

        #region Drop Downs

        /// <summary>
        /// Each option's text comes from GetField, and its value is a CSS background-repeat
        /// keyword, so the value carries the choice and not the shown label. With no option marked
        /// as selected, the browser shows the first one, repeat.
        /// </summary>
        protected virtual HtmlSelect Repeat
        {
            get
            {
                if (_Repeat == null)
                {
                    _Repeat = new HtmlSelect();

                    _Repeat.Style["width"] = "105px";

                    _Repeat.Items.Add(new ListItem(GetField("BgImageRepeat", "Repeat", "Repeat"), "repeat"));
                    _Repeat.Items.Add(new ListItem(GetField("BgImageRepeat", "Repeat-X", "Repeat-X"), "repeat-x"));
                    _Repeat.Items.Add(new ListItem(GetField("BgImageRepeat", "Repeat-Y", "Repeat-Y"), "repeat-y"));
                    _Repeat.Items.Add(new ListItem(GetField("BgImageRepeat", "No-Repeat", "No Repeat"), "no-repeat"));
                }
                return _Repeat;
            }
        }

        /// <summary>
        /// Values are the horizontal CSS background-position keywords left, center and right; left
        /// is listed first, so it shows when nothing else is selected.
        /// </summary>
        protected virtual HtmlSelect HorizontalPosition
        {
            get
            {
                if (_HorPosition == null)
                {
                    _HorPosition = new HtmlSelect();

                    _HorPosition.Style["width"] = "105px";

                    _HorPosition.Items.Add(new ListItem(GetField("HorPosition", "Left", "Left"), "left"));
                    _HorPosition.Items.Add(new ListItem(GetField("HorPosition", "Center", "Center"), "center"));
                    _HorPosition.Items.Add(new ListItem(GetField("HorPosition", "Right", "Right"), "right"));

                }
                return _HorPosition;
            }
        }

        /// <summary>
        /// Values are the vertical CSS background-position keywords top, center and bottom, in that
        /// order.
        /// </summary>
        protected virtual HtmlSelect VerticalPosition
        {
            get
            {
                if (_VerPosition == null)
                {
                    _VerPosition = new HtmlSelect();

                    _VerPosition.Style["width"] = "105px";

                    _VerPosition.Items.Add(new ListItem(GetField("VerPosition", "Top", "Top"), "top"));
                    _VerPosition.Items.Add(new ListItem(GetField("VerPosition", "Center", "Center"), "center"));
                    _VerPosition.Items.Add(new ListItem(GetField("VerPosition", "Bottom", "Bottom"), "bottom"));
                }
                return _VerPosition;
            }
        }

        /// <summary>
        /// Values are the CSS background-attachment keywords; fixed comes first, so it shows when
        /// nothing else is selected.
        /// </summary>
        protected virtual HtmlSelect Attachment
        {
            get
            {
                if (_Attachment == null)
                {
                    _Attachment = new HtmlSelect();

                    _Attachment.Style["width"] = "105px";

                    _Attachment.Items.Add(new ListItem(GetField("Attachment", "Fixed", "Fixed"), "fixed"));
                    _Attachment.Items.Add(new ListItem(GetField("Attachment", "Scroll", "Scroll"), "scroll"));
                }
                return _Attachment;
            }
        }

        #endregion
        
        #region Ignored Properties

        bool ScaleOnInit
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// These sealed overrides return null to remove inherited fields from this dialog, and
        /// sealing stops subclasses from restoring them. In this class, a null property means the
        /// field is absent, as the null checks in OkCancelFillContent, OnPreRender and
        /// DescribeComponent show.
        /// </summary>
        protected sealed override TextBox ElementCSS
        {
            get
            {
                return null;
            }
        }
        protected sealed override TextBox ElementID
        {
            get
            {
                return null;
            }
        }

        protected sealed override HtmlSelect Alignment
        {
            get
            {
                return null;
            }
        }
        protected sealed override TextBox BorderThickness
        {
            get
            {
                return null;
            }
        }

        protected sealed override TextBox HorizontalSpacing
        {
            get
            {
                return null;
            }
        }
        protected sealed override TextBox VerticalSpacing
        {
            get
            {
                return null;
            }
        }
        protected sealed override HtmlGenericControl Layout
        {
            get
            {
                return null;
            }
        }
        protected sealed override HtmlGenericControl Spacing
        {
            get
            {
                return null;
            }
        }

        protected sealed override TextBox ImageWidth
        {
            get
            {
                return null;
            }
        }
        protected sealed override TextBox ImageHeight
        {
            get
            {
                return null;
            }
        }
        protected sealed override HtmlInputCheckBox Scale
        {
            get
            {
                return null;
            }
        }
        
        protected sealed override TextBox AlternateText
        {
            get
            {
                return null;
            }
        }
        protected sealed override PopupColorSelector ImageBorderColor
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Operations

        protected override string DefaultTitle
        {
            get
            {
                return "Background image properties";
            }
        }

        /// <summary>
        /// Calls the base method first, so whatever rows it puts in table come before the single
        /// row added here. That row has one cell spanning three columns that holds the
        /// MainProperties fieldset.
        /// </summary>
        protected override void OkCancelFillContent()
        {
            base.OkCancelFillContent();

            if (MainProperties != null)
            {
                TableRow row;

                row = new TableRow();
                table.Rows.Add(row);

                TableCell cell;
                
                cell = new TableCell();
                cell.ColumnSpan = 3;
                
                row.Cells.Add(cell);

                cell.HorizontalAlign = HorizontalAlign.Left;
                cell.VerticalAlign = VerticalAlign.Middle;

                // ct is the fieldset's one-row outer table; each of its two cells holds an inner
                // table, giving two side-by-side columns of labeled settings.
                Table ct = new Table();

                ct.Attributes.Add("cellspacing", "0");
                ct.Attributes.Add("cellpadding", "2");

                ct.Style[HtmlTextWriterStyle.Width] = "100%";

                cell.Controls.Add(MainProperties);

                MainProperties.Controls.Add(ct);

                TableRow row1 = new TableRow();
                ct.Rows.Add(row1);

                TableCell cell1 = new TableCell();

                // Full height with top alignment keeps both columns starting at the same top edge
                // when one column has fewer rows than the other.
                cell1.Style[HtmlTextWriterStyle.Height] = "100%";
                cell1.VerticalAlign = VerticalAlign.Top;

                row1.Cells.Add(cell1);

                Table t = new Table();
                t.Style[HtmlTextWriterStyle.Margin] = "0px";

                t.Attributes.Add("cellspacing", "0");
                t.Attributes.Add("cellpadding", "2");

                cell1.Controls.Add(t);

                TableRow r;
                TableCell c;
                HtmlGenericControl t3;

                // Each setting gets a row with a label cell (span text followed by a colon) and a
                // control cell. A null property skips its row, so a subclass can drop one setting
                // by overriding it to return null.
                if (Repeat != null)
                {
                    t3 = new HtmlGenericControl("span");

                    r = new TableRow();
                    t.Rows.Add(r);

                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(t3);

                    t3.Controls.Add(new LiteralControl(GetField("BgImageRepeat", "Repeat")));
                    c.Controls.Add(new LiteralControl(":"));

                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(Repeat);
                }

                if (Attachment != null)
                {
                    t3 = new HtmlGenericControl("span");

                    r = new TableRow();
                    t.Rows.Add(r);

                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(t3);

                    t3.Controls.Add(new LiteralControl(GetField("Attachment", "Attachment")));
                    c.Controls.Add(new LiteralControl(":"));

                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(Attachment);
                }
                
                // cell1 and t are reused for the right-hand column: a second cell on the same
                // outer row, with its own inner table for the two position selects.
                cell1 = new TableCell();
                cell1.Style[HtmlTextWriterStyle.Height] = "100%";
                cell1.VerticalAlign = VerticalAlign.Top;

                row1.Cells.Add(cell1);

                t = new Table();
                t.Style[HtmlTextWriterStyle.Margin] = "0px";

                t.Attributes.Add("cellspacing", "0");
                t.Attributes.Add("cellpadding", "2");

                cell1.Controls.Add(t);

                if (HorizontalPosition != null)
                {
                    t3 = new HtmlGenericControl("span");

                    r = new TableRow();
                    t.Rows.Add(r);

                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(t3);

                    t3.Controls.Add(new LiteralControl(GetField("HorPosition", "Horizontal Position")));
                    c.Controls.Add(new LiteralControl(":"));
                    
                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(HorizontalPosition);
                }

                if (VerticalPosition != null)
                {
                    t3 = new HtmlGenericControl("span");

                    r = new TableRow();
                    t.Rows.Add(r);

                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(t3);

                    t3.Controls.Add(new LiteralControl(GetField("VerPosition", "Vertical Position")));
                    c.Controls.Add(new LiteralControl(":"));

                    c = new TableCell();
                    r.Cells.Add(c);
                    c.HorizontalAlign = HorizontalAlign.Left;
                    c.Controls.Add(VerticalPosition);
                }
            }
        }

        /// <summary>
        /// The values read here are discarded. Reading ClientID makes ASP.NET assign an automatic
        /// ID to a control in the tree that has none, so the ClientID length checks in
        /// DescribeComponent find a non-empty ID. This is done before the base call.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (Repeat != null)
            {
                string f1 = Repeat.ClientID;
            }
            if (HorizontalPosition != null)
            {
                string f2 = HorizontalPosition.ClientID;
            }
            if (VerticalPosition != null)
            {
                string f3 = VerticalPosition.ClientID;
            }
            if (Attachment != null)
            {
                string f4 = Attachment.ClientID;
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// Registers each present select that has a non-empty ClientID under the name given as the
        /// first argument; a select without an ID is left out. The entries are added before
        /// base.DescribeComponent runs, so they are already in RegisteredFields when the base
        /// method is reached.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            if (Repeat != null && Repeat.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("repeat", Repeat));
            }
            if (HorizontalPosition != null && HorizontalPosition.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("horizontalPosition", HorizontalPosition));
            }
            if (VerticalPosition != null && VerticalPosition.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("verticalPosition", VerticalPosition));
            }
            if (Attachment != null && Attachment.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("attachment", Attachment));
            }

            base.DescribeComponent(descriptor);
        }

        #endregion
    }
}
