/*
 * Builds the server side of a popup that edits an HTML table and its current cell, and registers
 * each input with the script descriptor under a fixed key. Each input is a protected virtual
 * property that creates and configures its control on first read, so reading one also builds it. A
 * subclass can override a property to return null, and the null checks then leave that control out
 * of the layout and the registration. OkCancelFillContent builds the nested-table layout and also
 * creates the unit toggles and clear buttons, which no getter creates. DescribeComponent registers
 * those extra controls only when they are non-null, so they appear there only if the fill ran
 * first. OnPreRender reads the inputs' ClientID values before base.OnPreRender runs, and
 * DescribeComponent sorts the controls into RegisteredFields and RegisteredHandlers and adds the
 * DefaultTable settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Obout.Ajax.UI;
using System.Drawing.Design;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// control for changing table's properties, that can be attached to the PopupMenu object
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.TableProperties", "Obout.Ajax.UI.HTMLEditor.Popups.TableProperties.js")]
    [ParseChildren(true)]
    public class TableProperties : OkCancelPopup
    {
        #region Appearance

        /// <summary>
        /// Backing field for the Alignment getter. It stays null until the getter first runs, and
        /// the getter then builds the select with its four options.
        /// </summary>
        HtmlSelect _Alignment;
        /// <summary>
        /// Backing fields for the table-level text boxes. Each getter creates its box on first read
        /// with a fixed width and a MaxLength, for example 255 for ID and CSS and 4 for width and
        /// height.
        /// </summary>
        TextBox _TableID, _TableCSS, _TableWidth, _TableHeight, _CellPadding, _CellSpacing;
        /// <summary>
        /// Created lazily by the DefaultTable getter, so code that reads the property never sees
        /// null even when markup supplies no inner settings.
        /// </summary>
        DefaultTable _DefaultTable;
        /// <summary>
        /// Backing field for the BeforeAfter toggle. It is laid out and registered only while
        /// TableAppearancePlace is non-null.
        /// </summary>
        PopupToggleButton _BeforeAfterButton;

        /// <summary>
        /// Starts at true, matching the DefaultValue(true) attribute on InitialInsertRemoveAfter,
        /// so the designer treats true as the value that needs no persisting.
        /// </summary>
        private bool _initialInsertRemoveAfter = true;

        /// <summary>
        /// Not backed by any getter. OkCancelFillContent assigns these toggles when it builds the
        /// width and height rows, so they stay null until that method has run, and
        /// DescribeComponent checks them for null before registering.
        /// </summary>
        PopupUnitToggle TableWidthUnitToggle, TableHeightUnitToggle;
        HtmlSelect _BorderCollapse;
        /// <summary>
        /// Backing field for the scrolling div. A non-null TableAppearancePlace also controls
        /// whether the toolbar row and the rows and span buttons are laid out and registered.
        /// </summary>
        HtmlGenericControl _TableAppearancePlace;
        /// <summary>
        /// Plus buttons for columns, rows, column span and row span. Each gets a Name that matches
        /// the key DescribeComponent later registers it under.
        /// </summary>
        PlusButton _IncrCells, _IncrRows, _Icolspan, _Irowspan;
        /// <summary>
        /// Minus counterparts of the plus buttons above. They are paired in the layout, and each
        /// pair is shown only when at least one of its two buttons is non-null.
        /// </summary>
        MinusButton _DecrCells, _DecrRows, _Dcolspan, _Drowspan;
        TextBox _TableBorderWidth;
        PopupColorSelector _TableBorderColor;
        /// <summary>
        /// Assigned only inside OkCancelFillContent, next to the border color selector, and
        /// registered only when non-null.
        /// </summary>
        UnformatButton TableBorderColorClear;
        HtmlSelect _TableBorderStyle;
        PopupColorSelector _TableBgColor;
        /// <summary>
        /// Like the other UnformatButton fields, this one is created during layout rather than by a
        /// getter.
        /// </summary>
        UnformatButton TableBgColorClear;

        #endregion

        #region apply to

        /// <summary>
        /// Backing field for the fieldset that frames the current-cell section. While it is
        /// non-null, every cell editor, checkbox and the Apply controls are laid out and
        /// registered.
        /// </summary>
        HtmlGenericControl _CellProperties;
        /// <summary>
        /// Backing field for the Apply button, created on first read with its localized text and
        /// the Name "apply".
        /// </summary>
        PopupBGIButton _Apply;
        /// <summary>
        /// Backing field for the cell padding selector. It is registered as a handler, not as a
        /// field.
        /// </summary>
        PopupPaddingSelector _CellPaddingDetails;
        /// <summary>
        /// Backing fields for the apply-to target select and the two cell alignment selects. Each
        /// is filled with fixed option values on first read.
        /// </summary>
        HtmlSelect _ApplyTo, _CellVerticalAlignment, _CellHorizontalAlignment;
        /// <summary>
        /// Each cell editor has a matching checkbox field. In the layout the checkbox sits in the
        /// first column of that editor's row, and it is registered with a key ending in Check.
        /// </summary>
        CheckBox _CellVerticalAlignmentCheck, _CellHorizontalAlignmentCheck;

        /// <summary>
        /// Cell text boxes: border width allows 2 characters, and width and height allow 4
        /// characters each.
        /// </summary>
        TextBox _CellBorderWidth, _CellWidth, _CellHeight;
        CheckBox _CellBorderWidthCheck;
        PopupColorSelector _CellBorderColor;
        UnformatButton CellBorderColorClear;
        CheckBox _CellBorderColorCheck;
        HtmlSelect _CellBorderStyle;
        CheckBox _CellBorderStyleCheck;
        CheckBox _CellWidthCheck;
        CheckBox _CellHeightCheck;
        /// <summary>
        /// Like the table toggles, these are created only while the cell width and height rows are
        /// built. They stay null if that part of OkCancelFillContent has not run.
        /// </summary>
        PopupUnitToggle CellWidthUnitToggle, CellHeightUnitToggle;
        PopupColorSelector _CellBgColor;
        /// <summary>
        /// Created during layout beside the cell background color selector and registered only when
        /// non-null.
        /// </summary>
        UnformatButton CellBgColorClear;
        CheckBox _CellBgColorCheck;
        PopupBgImageSelector _CellBgImage;
        /// <summary>
        /// Created during layout beside the cell background image selector.
        /// </summary>
        UnformatButton CellBgImageClear;
        CheckBox _CellBgImageCheck;
        CheckBox _CellPaddingDetailsCheck;
        /// <summary>
        /// Backing field for the table background image selector. Unlike the other table inputs, it
        /// is not part of the condition that decides whether the table-properties row is built.
        /// </summary>
        PopupBgImageSelector _TableBgImage;
        /// <summary>
        /// Created during layout only when the TableBgImage row is built.
        /// </summary>
        UnformatButton TableBgImageClear;

        #endregion

        #region public properties

        /// <summary>
        /// Starting mode for inserting and removing rows and columns: true means after the current
        /// item. The attributes give it the client name initialInsertRemoveAfter and a designer
        /// default of true.
        /// </summary>
        [ExtenderControlProperty]
        [Category("Appearance")]
        [ClientPropertyName("initialInsertRemoveAfter")]
        [System.ComponentModel.DefaultValue(true), Description("Initial mode (before/after current item) for inserting/removing rows/columns")]
        public virtual bool InitialInsertRemoveAfter
        {
            get { return _initialInsertRemoveAfter; }
            set { _initialInsertRemoveAfter = value; }
        }

        /// <summary>
        /// default table settings for new table
        /// </summary>
        [Description("Settings for the default new table")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual DefaultTable DefaultTable
        {
            // Creates a DefaultTable on first read and keeps it. Because this getter never returns
            // null, the null check in DescribeComponent always passes and defaultTable is always
            // added to the descriptor.
            get
            {
                if (_DefaultTable == null)
                    _DefaultTable = new DefaultTable();
                return _DefaultTable;
            }
        }
        #endregion

        #region subcontrols

        /// <summary>
        /// The subcontrol getters all share one pattern: build the control on first read, set its
        /// size and options, store it, and return the stored instance afterwards. The layout and
        /// registration code calls a getter several times and always works on one instance.
        /// </summary>
        protected virtual HtmlSelect Alignment
        {
            get
            {
                // Only the first read reaches this block. Later reads skip it, so the style and
                // items are added once and the option list does not grow on repeated calls.
                if (_Alignment == null)
                {
                    _Alignment = new HtmlSelect();

                    _Alignment.Style["width"] = "105px";
                    // Each option's text comes from GetField with a group and key plus a third
                    // string, and the option's value is fixed ("left", "center", "right" or the
                    // not-set entry).
                    _Alignment.Items.Add(new ListItem(GetField("Alignment", "NotSet", "Not set"), ""));
                    _Alignment.Items.Add(new ListItem(GetField("Alignment", "Left", "Left"), "left"));
                    _Alignment.Items.Add(new ListItem(GetField("Alignment", "Center", "Center"), "center"));
                    _Alignment.Items.Add(new ListItem(GetField("Alignment", "Right", "Right"), "right"));
                }
                return _Alignment;
            }
        }
        /// <summary>
        /// Text box for the table's id attribute. MaxLength 255 limits what the browser lets the
        /// user type to 255 characters.
        /// </summary>
        protected virtual TextBox TableID
        {
            get
            {
                if (_TableID == null)
                {
                    _TableID = new TextBox();
                    _TableID.Style["width"] = "100px";
                    _TableID.MaxLength = 255;
                }
                return _TableID;
            }
        }

        /// <summary>
        /// Text box for the table's CSS class, with the same 100px width and 255-character limit as
        /// the ID box.
        /// </summary>
        protected virtual TextBox TableCSS
        {
            get
            {
                if (_TableCSS == null)
                {
                    _TableCSS = new TextBox();
                    _TableCSS.Style["width"] = "100px";
                    _TableCSS.MaxLength = 255;
                }
                return _TableCSS;
            }
        }
        /// <summary>
        /// MaxLength 4 allows values up to four characters, such as 1000 or 100. The unit is chosen
        /// separately by the toggle that OkCancelFillContent places beside this box.
        /// </summary>
        protected virtual TextBox TableWidth
        {
            get
            {
                if (_TableWidth == null)
                {
                    _TableWidth = new TextBox();
                    _TableWidth.Style["width"] = "30px";
                    _TableWidth.Style["height"] = "15px";
                    _TableWidth.MaxLength = 4;
                }
                return _TableWidth;
            }
        }
        /// <summary>
        /// Same sizing as TableWidth; its unit comes from tableHeightUnitToggle.
        /// </summary>
        protected virtual TextBox TableHeight
        {
            get
            {
                if (_TableHeight == null)
                {
                    _TableHeight = new TextBox();
                    _TableHeight.Style["width"] = "30px";
                    _TableHeight.Style["height"] = "15px";
                    _TableHeight.MaxLength = 4;
                }
                return _TableHeight;
            }
        }
        /// <summary>
        /// Table-level cell padding box. MaxLength 3 allows at most three characters, for example
        /// 999.
        /// </summary>
        protected virtual TextBox CellPadding
        {
            get
            {
                if (_CellPadding == null)
                {
                    _CellPadding = new TextBox();
                    _CellPadding.Style["width"] = "30px";
                    _CellPadding.Style["height"] = "15px";
                    _CellPadding.MaxLength = 3;
                }
                return _CellPadding;
            }
        }
        /// <summary>
        /// Cell spacing box with the same three-character limit as CellPadding.
        /// </summary>
        protected virtual TextBox CellSpacing
        {
            get
            {
                if (_CellSpacing == null)
                {
                    _CellSpacing = new TextBox();
                    _CellSpacing.Style["width"] = "30px";
                    _CellSpacing.Style["height"] = "15px";
                    _CellSpacing.MaxLength = 3;
                }
                return _CellSpacing;
            }
        }

        /// <summary>
        /// Toggle for the insert and remove position. TextCouple takes the localized before/after
        /// pair from GetButton, and the Name "beforeAfter" matches the key it is registered under
        /// in DescribeComponent.
        /// </summary>
        protected virtual PopupToggleButton BeforeAfter
        {
            get
            {
                if (_BeforeAfterButton == null)
                {
                    _BeforeAfterButton = new PopupToggleButton();
                    _BeforeAfterButton.TextCouple = GetButton("BeforeAfter", "before/after");
                    _BeforeAfterButton.Name = "beforeAfter";
                    // Sets the toggle's starting index to 1 on the server. It is set here
                    // independently of InitialInsertRemoveAfter.
                    _BeforeAfterButton.InitIndex = 1;
                    _BeforeAfterButton.Style[HtmlTextWriterStyle.Width] = "70px";
                }
                return _BeforeAfterButton;
            }
        }

        /// <summary>
        /// Border-collapse select with a not-set entry, then separate and collapse. Its option
        /// values are the CSS keywords for that property.
        /// </summary>
        protected virtual HtmlSelect BorderCollapse
        {
            get
            {
                if (_BorderCollapse == null)
                {
                    _BorderCollapse = new HtmlSelect();

                    _BorderCollapse.Style["width"] = "80px";
                    _BorderCollapse.Items.Add(new ListItem(GetField("BorderCollapse", "NotSet", "Not set"), ""));
                    _BorderCollapse.Items.Add(new ListItem(GetField("BorderCollapse", "Separate", "Separate"), "separate"));
                    _BorderCollapse.Items.Add(new ListItem(GetField("BorderCollapse", "Collapse", "Collapse"), "collapse"));
                }
                return _BorderCollapse;
            }
        }

        /// <summary>
        /// Fixed 320 by 320 pixel div with overflow auto, so content larger than that box scrolls
        /// inside it instead of stretching the popup. Its presence gates the toolbar row, the rows
        /// and span column, and their handler registrations.
        /// </summary>
        protected virtual HtmlGenericControl TableAppearancePlace
        {
            get
            {
                if (_TableAppearancePlace == null)
                {
                    _TableAppearancePlace = new HtmlGenericControl("div");
                    _TableAppearancePlace.Style["width"] = "320px";
                    _TableAppearancePlace.Style["height"] = "320px";
                    _TableAppearancePlace.Style["overflow"] = "auto";
                }
                return _TableAppearancePlace;
            }
        }

        /// <summary>
        /// Column add button. Its Name "incrCells" is the key DescribeComponent registers it under.
        /// </summary>
        protected virtual PlusButton IncrCells
        {
            get
            {
                if (_IncrCells == null)
                {
                    _IncrCells = new PlusButton();
                    _IncrCells.Name = "incrCells";
                }
                return _IncrCells;
            }
        }
        /// <summary>
        /// Column remove button, paired with IncrCells under one Columns label in the toolbar row.
        /// </summary>
        protected virtual MinusButton DecrCells
        {
            get
            {
                if (_DecrCells == null)
                {
                    _DecrCells = new MinusButton();
                    _DecrCells.Name = "decrCells";
                }
                return _DecrCells;
            }
        }

        /// <summary>
        /// Column span increase button, laid out after the column buttons under a Span label.
        /// </summary>
        protected virtual PlusButton Icolspan
        {
            get
            {
                if (_Icolspan == null)
                {
                    _Icolspan = new PlusButton();
                    _Icolspan.Name = "icolspan";
                }
                return _Icolspan;
            }
        }
        protected virtual MinusButton Dcolspan
        {
            get
            {
                if (_Dcolspan == null)
                {
                    _Dcolspan = new MinusButton();
                    _Dcolspan.Name = "dcolspan";
                }
                return _Dcolspan;
            }
        }

        /// <summary>
        /// Row add button. Unlike the column buttons, it goes in the right-hand column of the main
        /// row, shown as a block.
        /// </summary>
        protected virtual PlusButton IncrRows
        {
            get
            {
                if (_IncrRows == null)
                {
                    _IncrRows = new PlusButton();
                    _IncrRows.Name = "incrRows";
                }
                return _IncrRows;
            }
        }
        protected virtual MinusButton DecrRows
        {
            get
            {
                if (_DecrRows == null)
                {
                    _DecrRows = new MinusButton();
                    _DecrRows.Name = "decrRows";
                }
                return _DecrRows;
            }
        }
        /// <summary>
        /// Row span increase button, stacked under the rows buttons with its own Span label.
        /// </summary>
        protected virtual PlusButton Irowspan
        {
            get
            {
                if (_Irowspan == null)
                {
                    _Irowspan = new PlusButton();
                    _Irowspan.Name = "irowspan";
                }
                return _Irowspan;
            }
        }
        protected virtual MinusButton Drowspan
        {
            get
            {
                if (_Drowspan == null)
                {
                    _Drowspan = new MinusButton();
                    _Drowspan.Name = "drowspan";
                }
                return _Drowspan;
            }
        }

        /// <summary>
        /// Table border width box. MaxLength 2 limits it to two characters, so 99 is the largest
        /// number a user can type.
        /// </summary>
        protected virtual TextBox TableBorderWidth
        {
            get
            {
                if (_TableBorderWidth == null)
                {
                    _TableBorderWidth = new TextBox();
                    _TableBorderWidth.Style["width"] = "30px";
                    _TableBorderWidth.Style["height"] = "15px";
                    _TableBorderWidth.MaxLength = 2;
                }
                return _TableBorderWidth;
            }
        }
        /// <summary>
        /// Table border color selector. It is constructed with this popup as its argument and
        /// starts with the not-set text until a color is chosen.
        /// </summary>
        protected virtual PopupColorSelector TableBorderColor
        {
            get
            {
                if (_TableBorderColor == null)
                {
                    // The same sequence is used for every color and image selector: construct with
                    // the owner, then set Name, a 54px width, the not-set text, a tooltip and a
                    // pointer cursor.
                    _TableBorderColor = new PopupColorSelector(this);
                    _TableBorderColor.Name = "tableBorderColor";
                    _TableBorderColor.Width = new Unit("54px");
                    _TableBorderColor.Text = GetField("ColorNotSet", "Not set");
                    _TableBorderColor.ToolTip = GetField("BorderColor", "Tooltip", "Select border color");
                    _TableBorderColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _TableBorderColor;
            }
        }

        /// <summary>
        /// BorderStyle is assigned to an HtmlSelect field, so it is an HtmlSelect subtype. It is
        /// built with this popup passed in and needs no further setup here.
        /// </summary>
        protected virtual HtmlSelect TableBorderStyle
        {
            get
            {
                if (_TableBorderStyle == null)
                    _TableBorderStyle = new BorderStyle(this);
                return _TableBorderStyle;
            }
        }

        /// <summary>
        /// Table background color selector. Its Name "tableBgColor" is the key it is registered
        /// under as a handler.
        /// </summary>
        protected virtual PopupColorSelector TableBgColor
        {
            get
            {
                if (_TableBgColor == null)
                {
                    _TableBgColor = new PopupColorSelector(this);
                    _TableBgColor.Name = "tableBgColor";
                    _TableBgColor.Width = new Unit("54px");
                    _TableBgColor.Text = GetField("ColorNotSet", "Not set");
                    _TableBgColor.ToolTip = GetField("BackgroundColor", "Tooltip", "Select background color");
                    _TableBgColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _TableBgColor;
            }
        }

        /// <summary>
        /// Builds a fieldset whose first child is a legend with bold localized text.
        /// OkCancelFillContent adds the cell controls after the legend, so the legend stays at the
        /// top.
        /// </summary>
        protected virtual HtmlGenericControl CellPropertiesFieldset
        {
            get
            {
                if (_CellProperties == null)
                {
                    _CellProperties = new HtmlGenericControl("fieldset");
                    HtmlGenericControl legend = new HtmlGenericControl("legend");
                    _CellProperties.Controls.Add(legend);
                    // The label text is concatenated straight into the literal markup between the
                    // bold tags.
                    legend.Controls.Add(new LiteralControl(" <b>" + GetField("CellProperties", "Current cell properties") + "</b> "));
                    _CellProperties.Style[HtmlTextWriterStyle.MarginTop] = "5px";
                    _CellProperties.Style[HtmlTextWriterStyle.TextAlign] = "center";
                }
                return _CellProperties;
            }
        }

        /// <summary>
        /// Apply button for the checked cell properties. The GetButton key is spelled
        /// ApplyCellPropertis as it stands, and changing that spelling changes which entry is
        /// looked up.
        /// </summary>
        protected virtual PopupBGIButton Apply
        {
            get
            {
                if (_Apply == null)
                {
                    _Apply = new PopupBGIButton();
                    _Apply.Text = GetButton("ApplyCellPropertis", "Apply");
                    _Apply.Name = "apply";
                    _Apply.Style[HtmlTextWriterStyle.Width] = "70px";
                }
                return _Apply;
            }
        }

        /// <summary>
        /// Target select for Apply with table, column and row entries. It has no not-set entry, so
        /// one of the three is always selected.
        /// </summary>
        protected virtual HtmlSelect ApplyTo
        {
            get
            {
                if (_ApplyTo == null)
                {
                    _ApplyTo = new HtmlSelect();
                    _ApplyTo.Style["width"] = "80px";
                    _ApplyTo.Items.Add(new ListItem(GetField("ApplyTo", "Table", "Table"), "table"));
                    _ApplyTo.Items.Add(new ListItem(GetField("ApplyTo", "Column", "Column"), "column"));
                    _ApplyTo.Items.Add(new ListItem(GetField("ApplyTo", "Row", "Row"), "row"));
                }
                return _ApplyTo;
            }
        }

        /// <summary>
        /// Cell horizontal alignment select. Its options run left, right, center after the not-set
        /// entry, an order that differs from the table Alignment select.
        /// </summary>
        protected virtual HtmlSelect CellHorizontalAlignment
        {
            get
            {
                if (_CellHorizontalAlignment == null)
                {
                    _CellHorizontalAlignment = new HtmlSelect();
                    _CellHorizontalAlignment.Style["width"] = "80px";
                    _CellHorizontalAlignment.Items.Add(new ListItem(GetField("CellHorizontalAlignment", "NotSet", "Not set"), ""));
                    _CellHorizontalAlignment.Items.Add(new ListItem(GetField("CellHorizontalAlignment", "Left", "Left"), "left"));
                    _CellHorizontalAlignment.Items.Add(new ListItem(GetField("CellHorizontalAlignment", "Right", "Right"), "right"));
                    _CellHorizontalAlignment.Items.Add(new ListItem(GetField("CellHorizontalAlignment", "Center", "Center"), "center"));
                }
                return _CellHorizontalAlignment;
            }
        }
        /// <summary>
        /// Bare checkbox created on first read. It shares a layout row with CellHorizontalAlignment
        /// and is registered only inside that select's block.
        /// </summary>
        protected virtual CheckBox CellHorizontalAlignmentCheck
        {
            get
            {
                if (_CellHorizontalAlignmentCheck == null)
                    _CellHorizontalAlignmentCheck = new CheckBox();
                return _CellHorizontalAlignmentCheck;
            }
        }

        /// <summary>
        /// Vertical alignment select with five entries after not set: top, middle, bottom and
        /// baseline, whose values are the matching lowercase keywords.
        /// </summary>
        protected virtual HtmlSelect CellVerticalAlignment
        {
            get
            {
                if (_CellVerticalAlignment == null)
                {
                    _CellVerticalAlignment = new HtmlSelect();
                    _CellVerticalAlignment.Style["width"] = "80px";
                    _CellVerticalAlignment.Items.Add(new ListItem(GetField("CellVerticalAlignment", "NotSet", "Not set"), ""));
                    _CellVerticalAlignment.Items.Add(new ListItem(GetField("CellVerticalAlignment", "Top", "Top"), "top"));
                    _CellVerticalAlignment.Items.Add(new ListItem(GetField("CellVerticalAlignment", "Middle", "Middle"), "middle"));
                    _CellVerticalAlignment.Items.Add(new ListItem(GetField("CellVerticalAlignment", "Bottom", "Bottom"), "bottom"));
                    _CellVerticalAlignment.Items.Add(new ListItem(GetField("CellVerticalAlignment", "Baseline", "Baseline"), "baseline"));

                }
                return _CellVerticalAlignment;
            }
        }
        protected virtual CheckBox CellVerticalAlignmentCheck
        {
            get
            {
                if (_CellVerticalAlignmentCheck == null)
                    _CellVerticalAlignmentCheck = new CheckBox();
                return _CellVerticalAlignmentCheck;
            }
        }

        /// <summary>
        /// Cell border width box, limited to two characters like the table border width box.
        /// </summary>
        protected virtual TextBox CellBorderWidth
        {
            get
            {
                if (_CellBorderWidth == null)
                {
                    _CellBorderWidth = new TextBox();
                    _CellBorderWidth.Style["width"] = "30px";
                    _CellBorderWidth.Style["height"] = "15px";
                    _CellBorderWidth.MaxLength = 2;
                }
                return _CellBorderWidth;
            }
        }

        protected virtual CheckBox CellBorderWidthCheck
        {
            get
            {
                if (_CellBorderWidthCheck == null)
                    _CellBorderWidthCheck = new CheckBox();
                return _CellBorderWidthCheck;
            }
        }

        /// <summary>
        /// Cell border color selector, built the same way as TableBorderColor but with its own Name
        /// so the two register under different keys.
        /// </summary>
        protected virtual PopupColorSelector CellBorderColor
        {
            get
            {
                if (_CellBorderColor == null)
                {
                    _CellBorderColor = new PopupColorSelector(this);
                    _CellBorderColor.Name = "cellBorderColor";
                    _CellBorderColor.Width = new Unit("54px");
                    _CellBorderColor.Text = GetField("ColorNotSet", "Not set");
                    _CellBorderColor.ToolTip = GetField("BorderColor", "Tooltip", "Select border color");
                    _CellBorderColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _CellBorderColor;
            }
        }

        protected virtual CheckBox CellBorderColorCheck
        {
            get
            {
                if (_CellBorderColorCheck == null)
                    _CellBorderColorCheck = new CheckBox();
                return _CellBorderColorCheck;
            }
        }

        /// <summary>
        /// A separate BorderStyle instance from TableBorderStyle, so the table and the cell border
        /// style each keep their own selection.
        /// </summary>
        protected virtual HtmlSelect CellBorderStyle
        {
            get
            {
                if (_CellBorderStyle == null)
                    _CellBorderStyle = new BorderStyle(this);
                return _CellBorderStyle;
            }
        }

        protected virtual CheckBox CellBorderStyleCheck
        {
            get
            {
                if (_CellBorderStyleCheck == null)
                    _CellBorderStyleCheck = new CheckBox();
                return _CellBorderStyleCheck;
            }
        }


        /// <summary>
        /// Cell width box with a four-character limit. Its unit comes from cellWidthUnitToggle,
        /// which is created during layout.
        /// </summary>
        protected virtual TextBox CellWidth
        {
            get
            {
                if (_CellWidth == null)
                {
                    _CellWidth = new TextBox();
                    _CellWidth.Style["width"] = "30px";
                    _CellWidth.Style["height"] = "15px";
                    _CellWidth.MaxLength = 4;
                }
                return _CellWidth;
            }
        }
        protected virtual CheckBox CellWidthCheck
        {
            get
            {
                if (_CellWidthCheck == null)
                    _CellWidthCheck = new CheckBox();
                return _CellWidthCheck;
            }
        }

        /// <summary>
        /// Cell height box with a four-character limit; its unit comes from cellHeightUnitToggle.
        /// </summary>
        protected virtual TextBox CellHeight
        {
            get
            {
                if (_CellHeight == null)
                {
                    _CellHeight = new TextBox();
                    _CellHeight.Style["width"] = "30px";
                    _CellHeight.Style["height"] = "15px";
                    _CellHeight.MaxLength = 4;
                }
                return _CellHeight;
            }
        }
        protected virtual CheckBox CellHeightCheck
        {
            get
            {
                if (_CellHeightCheck == null)
                    _CellHeightCheck = new CheckBox();
                return _CellHeightCheck;
            }
        }

        /// <summary>
        /// Cell background color selector. It is registered as a handler together with its checkbox
        /// and clear button.
        /// </summary>
        protected virtual PopupColorSelector CellBgColor
        {
            get
            {
                if (_CellBgColor == null)
                {
                    _CellBgColor = new PopupColorSelector(this);
                    _CellBgColor.Name = "cellBgColor";
                    _CellBgColor.Width = new Unit("54px");
                    _CellBgColor.Text = GetField("ColorNotSet", "Not set");
                    _CellBgColor.ToolTip = GetField("BackgroundColor", "Tooltip", "Select background color");
                    _CellBgColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _CellBgColor;
            }
        }
        protected virtual CheckBox CellBgColorCheck
        {
            get
            {
                if (_CellBgColorCheck == null)
                    _CellBgColorCheck = new CheckBox();
                return _CellBgColorCheck;
            }
        }

        /// <summary>
        /// Cell background image selector, set up like the color selectors but with the image
        /// not-set text and tooltip.
        /// </summary>
        protected virtual PopupBgImageSelector CellBgImage
        {
            get
            {
                if (_CellBgImage == null)
                {
                    _CellBgImage = new PopupBgImageSelector(this);
                    _CellBgImage.Name = "cellBgImage";
                    _CellBgImage.Width = new Unit("54px");
                    _CellBgImage.Text = GetField("BgImageNotSet", "Not set");
                    _CellBgImage.ToolTip = GetField("BgImage", "Tooltip", "Select background image");
                    _CellBgImage.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _CellBgImage;
            }
        }
        protected virtual CheckBox CellBgImageCheck
        {
            get
            {
                if (_CellBgImageCheck == null)
                    _CellBgImageCheck = new CheckBox();
                return _CellBgImageCheck;
            }
        }
        /// <summary>
        /// Padding selector for the current cell, 150px wide. In the cell grid it spans two columns
        /// instead of the usual label and editor pair.
        /// </summary>
        protected virtual PopupPaddingSelector CellPaddingDetails
        {
            get
            {
                if (_CellPaddingDetails == null)
                {
                    _CellPaddingDetails = new PopupPaddingSelector(this);
                    _CellPaddingDetails.Text = GetField("CellPadding", "Cell Padding");
                    _CellPaddingDetails.Name = "cellPaddingDetails";
                    _CellPaddingDetails.Style[HtmlTextWriterStyle.Width] = "150px";                  
                }
                return _CellPaddingDetails;
            }
        }
        protected virtual CheckBox CellPaddingDetailsCheck
        {
            get
            {
                if (_CellPaddingDetailsCheck == null)
                    _CellPaddingDetailsCheck = new CheckBox();
                return _CellPaddingDetailsCheck;
            }
        }

        /// <summary>
        /// Table background image selector. Its row is built inside the table-properties column
        /// whenever this getter returns non-null.
        /// </summary>
        protected virtual PopupBgImageSelector TableBgImage
        {
            get
            {
                if (_TableBgImage == null)
                {
                    _TableBgImage = new PopupBgImageSelector(this);
                    _TableBgImage.Name = "tableBgImage";
                    _TableBgImage.Width = new Unit("54px");
                    _TableBgImage.Text = GetField("BgImageNotSet", "Not set");
                    _TableBgImage.ToolTip = GetField("BgImage", "Tooltip", "Select background image");
                    _TableBgImage.Style[HtmlTextWriterStyle.Cursor] = "pointer";
                }
                return _TableBgImage;
            }
        }

        #endregion
        /// <summary>
        /// Returning false marks this popup as not attached to a button. The base class decides
        /// what that changes.
        /// </summary>
        protected override bool AttachedToButton
        {
            get { return false; }
        }
        /// <summary>
        /// Fixed English title, not passed through GetField like the other captions.
        /// </summary>
        protected override string DefaultTitle
        {
            get { return "Table properties"; }
        }
        /// <summary>
        /// Builds the whole popup body as one outer table t with up to three rows, then adds it to
        /// Content. Row one is the insert and remove toolbar (spanning 3 columns), row two holds
        /// the table properties, the appearance div and the row buttons, and row three is the
        /// current-cell fieldset. Each getter it calls builds its control as a side effect, and the
        /// unit toggles and clear buttons are created here, not elsewhere.
        /// </summary>
        protected override void OkCancelFillContent()
        {
            // The layout tables use HTML cellspacing and cellpadding attributes instead of CSS.
            // The outer table gets 2px padding, and most nested tables use 0 so their contents sit
            // flush.
            Table t = new Table();
            t.Attributes.Add("cellspacing", "0");
            t.Attributes.Add("cellpadding", "2");
            HtmlGenericControl hgc;

            // With the default getter this check is always true. It is false only when a subclass
            // returns null, and then the toolbar row is not built.
            if (TableAppearancePlace != null)
            {
                TableRow tr = new TableRow();
                t.Rows.Add(tr);
                TableCell tc = new TableCell(); tr.Cells.Add(tc);
                // Spans all three columns of the main row below, so the toolbar runs across the
                // full width.
                tc.ColumnSpan = 3;
                tc.HorizontalAlign = HorizontalAlign.Left; tc.VerticalAlign = VerticalAlign.Middle;
                // A nested single-row table keeps the label, toggle and buttons on one line. Each
                // part gets its own cell, added left to right.
                Table t2 = new Table(); tc.Controls.Add(t2); t2.Attributes.Add("cellspacing", "0"); t2.Attributes.Add("cellpadding", "0");
                TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                // The toolbar reads as "insert, remove [before/after] current cell", followed by
                // the Columns and Span button groups, all inside this block.
                if (BeforeAfter != null)
                {
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    // When IsHebrew() is true the 2px gap goes on the right instead of the left.
                    // The same switch is repeated for each of the three label cells.
                    if (!IsHebrew()) tc2.Style[HtmlTextWriterStyle.PaddingLeft] = "2px"; else tc2.Style[HtmlTextWriterStyle.PaddingRight] = "2px";
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tc2.Controls.Add(new LiteralControl(GetField("InsertRemove", "insert, remove")));
                    tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    tc2.HorizontalAlign = HorizontalAlign.Center; tc2.VerticalAlign = VerticalAlign.Middle;
                    if (!IsHebrew()) tc2.Style[HtmlTextWriterStyle.PaddingLeft] = "2px"; else tc2.Style[HtmlTextWriterStyle.PaddingRight] = "2px";
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tc2.Controls.Add(BeforeAfter);
                    tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    if (!IsHebrew()) tc2.Style[HtmlTextWriterStyle.PaddingLeft] = "2px"; else tc2.Style[HtmlTextWriterStyle.PaddingRight] = "2px";
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tc2.Controls.Add(new LiteralControl(GetField("CurrentCell", "current cell")));
                    // The Columns caption is added when either button exists, and each button gets
                    // its own cell only if it is non-null. A null plus button therefore leaves
                    // just the minus button after the caption.
                    if (IncrCells != null || DecrCells != null)
                    {
                        tc2 = new TableCell(); tr2.Cells.Add(tc2);
                        tc2.VerticalAlign = VerticalAlign.Middle;
                        if (!IsHebrew()) tc2.Style[HtmlTextWriterStyle.PaddingLeft] = "5px";
                        // Left padding is set only when IsHebrew() is false, and the right padding
                        // is 10px when it is true and 5px otherwise.
                        tc2.Style[HtmlTextWriterStyle.PaddingRight] = IsHebrew() ? "10px" : "5px";
                        hgc = new HtmlGenericControl("span");
                        hgc.Style[HtmlTextWriterStyle.MarginLeft] = "10px";
                        hgc.Style[HtmlTextWriterStyle.FontWeight] = "bold";
                        tc2.Controls.Add(hgc);
                        hgc.Controls.Add(new LiteralControl(GetField("Columns", "Columns")));
                        hgc.Controls.Add(new LiteralControl(":"));
                        // Each button gets its own cell after the caption cell, so the caption,
                        // plus and minus form separate columns of the toolbar row.
                        if (IncrCells != null) { tc2 = new TableCell(); tr2.Cells.Add(tc2); tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle; tc2.Controls.Add(IncrCells); }
                        if (DecrCells != null) { tc2 = new TableCell(); tr2.Cells.Add(tc2); tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle; tc2.Controls.Add(DecrCells); }
                    }
                    // Span group for column span. It uses the same caption-then-buttons pattern as
                    // Columns, but its right padding is a flat 5px.
                    if (Icolspan != null || Dcolspan != null)
                    {
                        tc2 = new TableCell(); tr2.Cells.Add(tc2);
                        tc2.VerticalAlign = VerticalAlign.Middle;
                        if (!IsHebrew()) tc2.Style[HtmlTextWriterStyle.PaddingLeft] = "5px";
                        tc2.Style[HtmlTextWriterStyle.PaddingRight] = "5px";
                        hgc = new HtmlGenericControl("span");
                        hgc.Style[HtmlTextWriterStyle.MarginLeft] = "10px";
                        hgc.Style[HtmlTextWriterStyle.FontWeight] = "bold";
                        tc2.Controls.Add(hgc);
                        hgc.Controls.Add(new LiteralControl(GetField("Span", "Span")));
                        hgc.Controls.Add(new LiteralControl(":"));
                        if (Icolspan != null) { tc2 = new TableCell(); tr2.Cells.Add(tc2); tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle; tc2.Controls.Add(Icolspan); }
                        if (Dcolspan != null) { tc2 = new TableCell(); tr2.Cells.Add(tc2); tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle; tc2.Controls.Add(Dcolspan); }
                    }
                }
            }
            // With the default getters every operand is non-null, so the row is built. The
            // operands are evaluated left to right, and the first non-null one short-circuits the
            // rest.
            if (TableWidth != null || TableHeight != null || CellPadding != null || CellSpacing != null || BorderCollapse != null ||
                TableBorderWidth != null || TableBorderColor != null || TableBorderStyle != null || TableBgColor != null ||
                TableID != null || TableCSS != null || Alignment != null || TableAppearancePlace != null)
            {
                // This row has three cells in order: the label and editor grid, the
                // TableAppearancePlace div, and the rows and span buttons. The toolbar and cell
                // rows above and below each span 3 columns to line up with them.
                TableRow tr = new TableRow();
                t.Rows.Add(tr);
                TableCell tc = new TableCell(); tr.Cells.Add(tc);
                #region Table properties
                tc.HorizontalAlign = HorizontalAlign.Left; tc.VerticalAlign = VerticalAlign.Top;
                // Grid of label and editor pairs, one row per non-null table input. The row order
                // here (width, height, padding, spacing, collapse, border, background, CSS, ID,
                // alignment) is the order shown to the user.
                Table t2 = new Table(); tc.Controls.Add(t2);
                t2.Attributes.Add("cellspacing", "0");
                t2.Attributes.Add("cellpadding", "2");

                // The width row nests a second table so the text box and its unit toggle sit side
                // by side in the editor cell without wrapping.
                if (TableWidth != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("Width", "Width")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    // This inner table uses 0 spacing and padding so the box and toggle touch.
                    Table t3 = new Table(); tc2.Controls.Add(t3); t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    TableRow tr3 = new TableRow(); t3.Rows.Add(tr3);
                    TableCell tc3 = new TableCell(); tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(TableWidth);
                    tc3 = new TableCell(); tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle; tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    // A new toggle is created on every call to this method and replaces any
                    // earlier instance in the field. DescribeComponent registers whichever
                    // instance it finds.
                    TableWidthUnitToggle = new PopupUnitToggle();
                    TableWidthUnitToggle.Name = "tableWidthUnitToggle";
                    tc3.Controls.Add(TableWidthUnitToggle);
                }
                // Height row, built the same way as width, with its own toggle named
                // tableHeightUnitToggle.
                if (TableHeight != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("Height", "Height")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    Table t3 = new Table(); tc2.Controls.Add(t3);
                    t3.Attributes.Add("cellspacing", "0");
                    t3.Attributes.Add("cellpadding", "0");
                    TableRow tr3 = new TableRow(); t3.Rows.Add(tr3);
                    TableCell tc3 = new TableCell(); tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(TableHeight);
                    tc3 = new TableCell(); tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle; tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableHeightUnitToggle = new PopupUnitToggle();
                    TableHeightUnitToggle.Name = "tableHeightUnitToggle";
                    tc3.Controls.Add(TableHeightUnitToggle);
                }
                // Plain rows such as this one have a label cell with a localized caption and a
                // colon, then an editor cell holding the text box directly, with no inner table.
                if (CellPadding != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("CellPadding", "Cell Padding")));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    CellPadding.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(CellPadding);
                }
                if (CellSpacing != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("CellSpacing", "Cell Spacing")));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    CellSpacing.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(CellSpacing);
                }
                if (BorderCollapse != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BorderCollapse", "Border Collapse")));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    BorderCollapse.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(BorderCollapse);
                }
                // Border width row for the two-character TableBorderWidth box.
                if (TableBorderWidth != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BorderWidth", "Border width")));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    TableBorderWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(TableBorderWidth);
                }
                // Color rows nest a table so the selector and its clear button sit side by side in
                // the editor cell.
                if (TableBorderColor != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BorderColor", "Border color")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    Table t3 = new Table(); tc2.Controls.Add(t3); t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    TableRow tr3 = new TableRow(); t3.Rows.Add(tr3);
                    TableCell tc3 = new TableCell(); tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableBorderColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(TableBorderColor);
                    tc3 = new TableCell(); tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle; tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    // The clear button is created fresh here, and its Name matches its
                    // registration key. Its tooltip comes from GetField like the captions.
                    TableBorderColorClear = new UnformatButton();
                    TableBorderColorClear.Name = "tableBorderColorClear";
                    TableBorderColorClear.ToolTip = GetField("RemoveBorderColor", "Tooltip", "Remove border color");
                    tc3.Controls.Add(TableBorderColorClear);
                }
                // Border style row for the BorderStyle select.
                if (TableBorderStyle != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BorderStyle", "Border style")));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    TableBorderStyle.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(TableBorderStyle);
                }
                // Background color row: selector plus a clear button, as for the border color.
                if (TableBgColor != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BackgroundColor", "Background color")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    Table t3 = new Table(); tc2.Controls.Add(t3); t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    TableRow tr3 = new TableRow(); t3.Rows.Add(tr3);
                    TableCell tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle; tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableBgColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(TableBgColor);
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle; tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableBgColorClear = new UnformatButton();
                    TableBgColorClear.Name = "tableBgColorClear";
                    TableBgColorClear.ToolTip = GetField("RemoveBackgroundColor", "Tooltip", "Remove background color");
                    tc3.Controls.Add(TableBgColorClear);
                }
                // Background image row, built like the color rows, with the clear button
                // tableBgImageClear created here.
                if (TableBgImage != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BgImage", "Background image")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell();
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr2.Cells.Add(tc2);
                    Table t3 = new Table(); tc2.Controls.Add(t3); t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    TableRow tr3 = new TableRow(); t3.Rows.Add(tr3);
                    TableCell tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle; tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableBgImage.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(TableBgImage);
                    tc3 = new TableCell(); tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle; tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    TableBgImageClear = new UnformatButton();
                    TableBgImageClear.Name = "tableBgImageClear";
                    TableBgImageClear.ToolTip = GetField("RemoveBgImage", "Tooltip", "Remove background image");
                    tc3.Controls.Add(TableBgImageClear);
                }
                // In the CSS, ID and alignment rows the second cell is added to the row before it
                // is styled. The other rows style it first, but the rendered result is the same.
                if (TableCSS != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("CSS", "CSS class")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    TableCSS.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(TableCSS);
                }
                if (TableID != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("ID", "ID")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    TableID.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(TableID);
                }
                // Last row of the grid: the table alignment select.
                if (Alignment != null)
                {
                    TableRow tr2 = new TableRow(); t2.Rows.Add(tr2);
                    TableCell tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    hgc = new HtmlGenericControl("span");
                    tc2.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("Alignment", "Alignment")));
                    tc2.Controls.Add(new LiteralControl(": "));
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2 = new TableCell(); tr2.Cells.Add(tc2);
                    tc2.HorizontalAlign = HorizontalAlign.Left; tc2.VerticalAlign = VerticalAlign.Middle;
                    tc2.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    Alignment.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc2.Controls.Add(Alignment);
                }
                #endregion
                // Second cell of the main row. It is added even when TableAppearancePlace is null,
                // so the row keeps three cells and the column layout stays aligned.
                tc = new TableCell(); tr.Cells.Add(tc);
                tc.HorizontalAlign = HorizontalAlign.Left; tc.VerticalAlign = VerticalAlign.Top;
                if (TableAppearancePlace != null)
                {
                    tc.Controls.Add(TableAppearancePlace);
                }
                // Third cell, centered, holding the row and row span buttons stacked vertically.
                tc = new TableCell(); tr.Cells.Add(tc);
                tc.HorizontalAlign = HorizontalAlign.Center; tc.VerticalAlign = VerticalAlign.Middle;
                tc.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                if (TableAppearancePlace != null)
                {
                    // The row buttons are laid out only if the appearance div exists, matching the
                    // DescribeComponent rule that registers them only under that condition.
                    if (IncrRows != null || DecrRows != null)
                    {
                        hgc = new HtmlGenericControl("div");
                        hgc.Style[HtmlTextWriterStyle.FontWeight] = "bold";
                        tc.Controls.Add(hgc);
                        hgc.Controls.Add(new LiteralControl(GetField("Rows", "Rows")));
                        hgc.Controls.Add(new LiteralControl(":"));
                        hgc.Style[HtmlTextWriterStyle.MarginBottom] = "2px";
                        if (IncrRows != null)
                        {
                            tc.Controls.Add(IncrRows);
                            // Display block puts each button on its own line, so plus sits above
                            // minus in the narrow column.
                            IncrRows.Style[HtmlTextWriterStyle.Display] = "block";
                        }
                        if (DecrRows != null)
                        {
                            tc.Controls.Add(DecrRows);
                            DecrRows.Style[HtmlTextWriterStyle.Display] = "block";
                        }
                    }
                    // The row span group gets a 5px top margin to separate it from the Rows group
                    // above it.
                    if (Irowspan != null || Drowspan != null)
                    {
                        hgc = new HtmlGenericControl("div");
                        hgc.Style[HtmlTextWriterStyle.FontWeight] = "bold";
                        tc.Controls.Add(hgc);
                        hgc.Controls.Add(new LiteralControl(GetField("Span", "Span")));
                        hgc.Controls.Add(new LiteralControl(":"));
                        hgc.Style[HtmlTextWriterStyle.MarginBottom] = "2px";
                        hgc.Style[HtmlTextWriterStyle.MarginTop] = "5px";
                        if (Irowspan != null)
                        {
                            tc.Controls.Add(Irowspan);
                            Irowspan.Style[HtmlTextWriterStyle.Display] = "block";
                        }
                        if (Drowspan != null)
                        {
                            tc.Controls.Add(Drowspan);
                            Drowspan.Style[HtmlTextWriterStyle.Display] = "block";
                        }
                    }
                }
            }
            // Third row of the outer table, spanning all 3 columns, holding the fieldset with the
            // Apply line and a two-column grid of cell editors.
            if (CellPropertiesFieldset != null)
            {
                TableRow tr = new TableRow();
                t.Rows.Add(tr);
                TableCell tc = new TableCell();
                tc.ColumnSpan = 3;
                tr.Cells.Add(tc);
                tc.HorizontalAlign = HorizontalAlign.Left;
                tc.VerticalAlign = VerticalAlign.Middle;
                // A center element is added after the fieldset's legend, and all cell content goes
                // inside it. Each call to this method adds another one.
                HtmlGenericControl center = new HtmlGenericControl("center");
                tc.Controls.Add(CellPropertiesFieldset);
                CellPropertiesFieldset.Controls.Add(center);
                Table t2 = new Table();
                t2.Attributes.Add("cellspacing", "0"); t2.Attributes.Add("cellpadding", "0");
                t2.Style[HtmlTextWriterStyle.MarginTop] = "5px";
                t2.Style[HtmlTextWriterStyle.MarginBottom] = "5px";
                center.Controls.Add(t2);
                TableRow tr2;
                TableCell tc2;
                // The Apply line is built only if both the button and the target select exist. It
                // reads "[Apply] checked properties to [target]".
                if (Apply != null && ApplyTo != null)
                {
                    tr2 = new TableRow(); t2.Rows.Add(tr2);
                    // ColumnSpan 6 on the first cell of the Apply row. The cell grid row built
                    // later contains two cells.
                    tc2 = new TableCell(); tr2.Cells.Add(tc2); tc2.ColumnSpan = 6;

                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    t3.Style[HtmlTextWriterStyle.MarginBottom] = "10px";
                    tc2.Controls.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc4 = new TableCell();
                    tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc4);
                    Apply.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc4.Controls.Add(Apply);
                    tc4 = new TableCell();
                    tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tc4.Style[HtmlTextWriterStyle.PaddingLeft] = "2px";
                    tc4.Style[HtmlTextWriterStyle.PaddingRight] = "2px";
                    tr3.Cells.Add(tc4);
                    tc4.Controls.Add(new LiteralControl(GetField("CheckedPropertiesTo", "checked properties to")));
                    tc4 = new TableCell();
                    tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc4);
                    ApplyTo.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc4.Controls.Add(ApplyTo);
                }
                // Temporary holders: each cell editor below is built as a one-row table with three
                // cells (checkbox, label, editor) and collected here, and its cells are moved into
                // the final two-column grid afterwards.
                Collection<Table> ListOfTable = new Collection<Table>();


                #region new table cell

                // Each cell editor block follows the same steps: create a one-row table, add it to
                // ListOfTable, then add the checkbox cell, the label cell and the editor cell in
                // that order.
                if (CellHorizontalAlignment != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    // The checkbox cell is added even when the checkbox getter returns null. It
                    // then stays empty, and every entry still has three cells, so the columns line
                    // up.
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    // When present, the checkbox is vertically centered so it lines up with the
                    // label and the editor in the same row.
                    if (CellHorizontalAlignmentCheck != null)
                    {
                        CellHorizontalAlignmentCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellHorizontalAlignmentCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    tc3.Controls.Add(new LiteralControl(GetField("CellHorizontalAlignment", "Alignment")));
                    tc3.Controls.Add(new LiteralControl(": "));
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    CellHorizontalAlignment.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(CellHorizontalAlignment);
                }

                // Vertical alignment entry, same three-cell shape as the horizontal one.
                if (CellVerticalAlignment != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellVerticalAlignmentCheck != null)
                    {
                        CellVerticalAlignmentCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellVerticalAlignmentCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    tc3.Controls.Add(new LiteralControl(GetField("CellVerticalAlignment", "Vertical Alignment")));
                    tc3.Controls.Add(new LiteralControl(": "));
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    CellVerticalAlignment.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(CellVerticalAlignment);
                }
                // Width entry. Its editor cell nests another table so the text box and
                // cellWidthUnitToggle share the cell.
                if (CellWidth != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellWidthCheck != null)
                    {
                        CellWidthCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellWidthCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    hgc = new HtmlGenericControl("span"); tc3.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("Width", "Width")));
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Controls.Add(new LiteralControl(": "));

                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    // Inner table for the box and toggle pair, using 0 spacing as in the table
                    // width row.
                    Table t4 = new Table(); tc3.Controls.Add(t4); t4.Attributes.Add("cellspacing", "0"); t4.Attributes.Add("cellpadding", "0");
                    TableRow tr4 = new TableRow(); t4.Rows.Add(tr4);
                    TableCell tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    CellWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc4.Controls.Add(CellWidth);
                    tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle; tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    // Created on each call, like the table toggles. DescribeComponent registers it
                    // only inside the CellWidth block.
                    CellWidthUnitToggle = new PopupUnitToggle();
                    CellWidthUnitToggle.Name = "cellWidthUnitToggle";
                    tc4.Controls.Add(CellWidthUnitToggle);

                }
                // Height entry, mirroring width, with cellHeightUnitToggle.
                if (CellHeight != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellHeightCheck != null)
                    {
                        CellHeightCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellHeightCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    hgc = new HtmlGenericControl("span");
                    tc3.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("Height", "Height")));
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;tc3.Controls.Add(new LiteralControl(": "));
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    Table t4 = new Table(); tc3.Controls.Add(t4);
                    t4.Attributes.Add("cellspacing", "0"); t4.Attributes.Add("cellpadding", "0");
                    TableRow tr4 = new TableRow(); t4.Rows.Add(tr4);
                    TableCell tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    CellHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc4.Controls.Add(CellHeight);
                    tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    CellHeightUnitToggle = new PopupUnitToggle();
                    CellHeightUnitToggle.Name = "cellHeightUnitToggle";
                    tc4.Controls.Add(CellHeightUnitToggle);

                }
                // Border width entry, with no inner table because the text box alone fills the
                // editor cell.
                if (CellBorderWidth != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellBorderWidthCheck != null)
                    {
                        CellBorderWidthCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellBorderWidthCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    hgc = new HtmlGenericControl("span");
                    tc3.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BorderWidth", "Border width")));
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Controls.Add(new LiteralControl(": "));
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    CellBorderWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(CellBorderWidth);
                }
                // Border color entry: selector and clear button share the editor cell through an
                // inner table.
                if (CellBorderColor != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellBorderColorCheck != null)
                    {
                        CellBorderColorCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellBorderColorCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    hgc = new HtmlGenericControl("span");
                    tc3.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BorderColor", "Border color")));
                    tc3.Controls.Add(new LiteralControl(": "));
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    Table t4 = new Table(); tc3.Controls.Add(t4); t4.Attributes.Add("cellspacing", "0"); t4.Attributes.Add("cellpadding", "0");
                    TableRow tr4 = new TableRow(); t4.Rows.Add(tr4);
                    TableCell tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    CellBorderColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc4.Controls.Add(CellBorderColor);
                    tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    // Clear button for the cell border color, created here and registered only
                    // when CellBorderColor is non-null.
                    CellBorderColorClear = new UnformatButton();
                    CellBorderColorClear.Name = "cellBorderColorClear";
                    CellBorderColorClear.ToolTip = GetField("RemoveBorderColor", "Tooltip", "Remove border color");
                    tc4.Controls.Add(CellBorderColorClear);
                }
                // Border style entry using the cell's own BorderStyle select.
                if (CellBorderStyle != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellBorderStyleCheck != null)
                    {
                        CellBorderStyleCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellBorderStyleCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    hgc = new HtmlGenericControl("span");
                    tc3.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BorderStyle", "Border style")));
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Controls.Add(new LiteralControl(": "));
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    CellBorderStyle.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(CellBorderStyle);
                }

                // Background color entry with its clear button, built like the border color entry.
                if (CellBgColor != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellBgColorCheck != null)
                    {
                        CellBgColorCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellBgColorCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    hgc = new HtmlGenericControl("span");
                    tc3.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BackgroundColor", "Background color")));
                    tc3.Controls.Add(new LiteralControl(": "));
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);

                    Table t4 = new Table(); tc3.Controls.Add(t4); t4.Attributes.Add("cellspacing", "0"); t4.Attributes.Add("cellpadding", "0");
                    TableRow tr4 = new TableRow(); t4.Rows.Add(tr4);
                    TableCell tc4 = new TableCell(); ; tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    CellBgColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc4.Controls.Add(CellBgColor);
                    tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                    CellBgColorClear = new UnformatButton();
                    CellBgColorClear.Name = "cellBgColorClear";
                    CellBgColorClear.ToolTip = GetField("RemoveBackgroundColor", "Tooltip", "Remove background color");
                    tc4.Controls.Add(CellBgColorClear);
                }
                // Background image entry with its clear button; the steps match the color entries.
                if (CellBgImage != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellBgImageCheck != null)
                    {
                        CellBgImageCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellBgImageCheck);

                    }
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    hgc = new HtmlGenericControl("span");
                    tc3.Controls.Add(hgc);
                    hgc.Controls.Add(new LiteralControl(GetField("BgImage", "Background image")));
                    tc3.Controls.Add(new LiteralControl(": "));
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);

                    Table t4 = new Table();

                    tc3.Controls.Add(t4);

                    t4.Attributes.Add("cellspacing", "0");

                    t4.Attributes.Add("cellpadding", "0");


                    TableRow tr4 = new TableRow();

                    t4.Rows.Add(tr4);

                    TableCell tc4 = new TableCell();

                    tc4.HorizontalAlign = HorizontalAlign.Left;

                    tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";

                    tr4.Cells.Add(tc4);

                    CellBgImage.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";

                    tc4.Controls.Add(CellBgImage);

                    tc4 = new TableCell(); tc4.HorizontalAlign = HorizontalAlign.Left; tc4.VerticalAlign = VerticalAlign.Middle;
                    tc4.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr4.Cells.Add(tc4);
                   
                    CellBgImageClear = new UnformatButton();
                    CellBgImageClear.Name = "cellBgImageClear";
                    CellBgImageClear.ToolTip = GetField("RemoveBgImage", "Tooltip", "Remove background image");
                    tc4.Controls.Add(CellBgImageClear);
                }
                // Padding entry. It has a checkbox cell and one cell spanning 2 columns, so it is
                // as wide as the label and editor cells of the other entries.
                if (CellPaddingDetails != null)
                {
                    Table t3 = new Table();
                    t3.Attributes.Add("cellspacing", "0"); t3.Attributes.Add("cellpadding", "0");
                    ListOfTable.Add(t3);
                    TableRow tr3 = new TableRow();
                    t3.Rows.Add(tr3);
                    TableCell tc3;
                    tc3 = new TableCell();
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3);
                    if (CellPaddingDetailsCheck != null)
                    {
                        CellPaddingDetailsCheck.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                        tc3.Controls.Add(CellPaddingDetailsCheck);

                    }
                    tc3 = new TableCell();
                    // ColumnSpan 2 stands in for the label and editor cells, because the padding
                    // selector carries its own text from GetField.
                    tc3.ColumnSpan = 2;
                    CellPaddingDetails.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
                    tc3.Controls.Add(CellPaddingDetails);
                    tc3.HorizontalAlign = HorizontalAlign.Left; tc3.VerticalAlign = VerticalAlign.Middle;
                    tc3.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    tr3.Cells.Add(tc3); 
                }

                #endregion

                // Splits the entries into two columns, rounding up for the left one. With all 10
                // entries len is 5, so entries 0 to 4 go left and 5 to 9 go right. With 9 entries
                // len is still 5, and the last right-hand row gets a filler cell. With none, len
                // is 0 and both columns stay empty.
                int len = (ListOfTable.Count + 1) / 2;

                tr2 = new TableRow(); t2.Rows.Add(tr2);
                tc2 = new TableCell(); tr2.Cells.Add(tc2); tc2.VerticalAlign = VerticalAlign.Top;
                // Left column table. Its cellspacing of 2 puts a small gap between the moved
                // cells.
                Table leftTable = new Table(); leftTable.Attributes.Add("cellspacing", "2"); leftTable.Attributes.Add("cellpadding", "0");
                tc2.Controls.Add(leftTable);

                tc2 = new TableCell(); tr2.Cells.Add(tc2); tc2.VerticalAlign = VerticalAlign.Top;
                // Right column table, with the same spacing as the left one.
                Table t5 = new Table(); t5.Attributes.Add("cellspacing", "2"); t5.Attributes.Add("cellpadding", "0");
                tc2.Controls.Add(t5);

                // Row i of the left column takes entry i, and the same row of the right column
                // takes entry i + len. The two columns therefore read top to bottom, not across.
                for (int i = 0; i < len; i++)
                {
                    int j = i + len;
                    TableRow tr4 = new TableRow();
                    leftTable.Rows.Add(tr4);
                    // Adding a cell to another row detaches it from its old parent in ASP.NET,
                    // which shrinks this Cells collection. The loop keeps taking index 0 until the
                    // temporary row is empty. If the add did not remove the cell from the old row,
                    // the count would never fall and the loop would not end.
                    while (ListOfTable[i].Rows[0].Cells.Count > 0)
                    {
                        TableCell tc7 = ListOfTable[i].Rows[0].Cells[0];
                        // Each moved cell gets a 25px height, so left and right rows have the same
                        // height whatever their editor.
                        tc7.Style[HtmlTextWriterStyle.Height] = "25px";
                        tr4.Cells.Add(tc7);
                    }
                    TableRow tr3 = new TableRow();
                    t5.Rows.Add(tr3);
                    // Only the right column can run out of entries, because len rounds up, and at
                    // most its last row needs the filler.
                    if (j < ListOfTable.Count)
                    {
                        while (ListOfTable[j].Rows[0].Cells.Count > 0)
                        {
                            TableCell tc5 = ListOfTable[j].Rows[0].Cells[0];
                            tc5.Style[HtmlTextWriterStyle.Height] = "25px";
                            tr3.Cells.Add(tc5);
                        }
                    }
                    else
                    {
                        // Filler for an odd count. For example, with 7 entries len is 4, so row 3
                        // on the right has j = 7, which equals the count, and it gets this empty
                        // cell.
                        TableCell tc5 = new TableCell();
                        tc5.Style[HtmlTextWriterStyle.Height] = "25px";
                        tr3.Cells.Add(tc5);
                        // Spans 3 columns to match the checkbox, label and editor cells of a full
                        // entry. The padding entry's 1 + 2 layout gives the same width.
                        tc5.ColumnSpan = 3;
                    }
                }
            }
            // Only the finished outer table is passed to Content. The temporary tables in
            // ListOfTable are never added and are discarded once their cells have been moved.
            Content.Add(t);
        }
        /// <summary>
        /// Reads the ClientID of the table inputs, and of the cell inputs while the fieldset
        /// exists, before base.OnPreRender runs. The table border color, background color and image
        /// selectors and the cell color and image selectors are not read here.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (Alignment != null)
            {
                // Reading ClientID makes ASP.NET settle the control's client ID at this point. The
                // local variable only receives the value.
                string s = Alignment.ClientID;
            }
            if (TableCSS != null)
            {
                string s = TableCSS.ClientID;
            }
            if (TableID != null)
            {
                string s = TableID.ClientID;
            }
            if (TableWidth != null)
            {
                string s = TableWidth.ClientID;
            }
            if (TableHeight != null)
            {
                string s = TableHeight.ClientID;
            }
            if (CellPadding != null)
            {
                string s = CellPadding.ClientID;
            }
            if (CellSpacing != null)
            {
                string s = CellSpacing.ClientID;
            }
            if (BorderCollapse != null)
            {
                string s = BorderCollapse.ClientID;
            }
            if (TableAppearancePlace != null)
            {
                string s = TableAppearancePlace.ClientID;
            }
            if (TableBorderWidth != null)
            {
                string s = TableBorderWidth.ClientID;
            }
            if (TableBorderStyle != null)
            {
                string s = TableBorderStyle.ClientID;
            }
            // Cell inputs are read only while the fieldset exists, which matches the condition
            // DescribeComponent uses when it registers them.
            if (CellPropertiesFieldset != null)
            {
                if (ApplyTo != null)
                {
                    string s = ApplyTo.ClientID;
                }
                if (CellHorizontalAlignment != null)
                {
                    string s = CellHorizontalAlignment.ClientID;
                }
                if (CellVerticalAlignment != null)
                {
                    string s = CellVerticalAlignment.ClientID;
                }
                if (CellBorderWidth != null)
                {
                    string s = CellBorderWidth.ClientID;
                }
                if (CellBorderStyle != null)
                {
                    string s = CellBorderStyle.ClientID;
                }
                if (CellWidth != null)
                {
                    string s = CellWidth.ClientID;
                }
                if (CellHeight != null)
                {
                    string s = CellHeight.ClientID;
                }
            }
            // The base call comes last, after the ClientID reads above.
            base.OnPreRender(e);
        }
        /// <summary>
        /// Registers the inputs under fixed keys. Value-holding controls go into RegisteredFields,
        /// and buttons and selectors into RegisteredHandlers. The descriptor also receives
        /// defaultTable. The base call at the end runs after both lists have been filled.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // Text boxes and selects are registered only when their ClientID is non-empty. The
            // same nested check is used for each field below.
            if (Alignment != null)
                if (Alignment.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("alignment", Alignment));
            if (TableCSS != null)
                if (TableCSS.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("tableCSS", TableCSS));
            // The table ID box is registered under the key "ID", not "tableID". The key must stay
            // exactly as it is for it to match.
            if (TableID != null)
                if (TableID.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("ID", TableID));
            if (TableWidth != null)
                if (TableWidth.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("width", TableWidth));
            if (TableHeight != null)
                if (TableHeight.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("height", TableHeight));
            // DefaultTable never returns null, so this always adds the defaultTable property,
            // using the object's JavaScriptObject value.
            if (DefaultTable != null)
                descriptor.AddProperty("defaultTable", DefaultTable.JavaScriptObject);


            // Toolbar and row buttons are registered only when the appearance div exists, which is
            // the same condition under which OkCancelFillContent lays them out.
            if (TableAppearancePlace != null)
            {
                if (BeforeAfter != null) RegisteredHandlers.Add(new RegisteredField("beforeAfter", BeforeAfter));
                if (IncrCells != null) RegisteredHandlers.Add(new RegisteredField("incrCells", IncrCells));
                if (DecrCells != null) RegisteredHandlers.Add(new RegisteredField("decrCells", DecrCells));
                if (Icolspan != null) RegisteredHandlers.Add(new RegisteredField("icolspan", Icolspan));
                if (Dcolspan != null) RegisteredHandlers.Add(new RegisteredField("dcolspan", Dcolspan));
                if (IncrRows != null) RegisteredHandlers.Add(new RegisteredField("incrRows", IncrRows));
                if (DecrRows != null) RegisteredHandlers.Add(new RegisteredField("decrRows", DecrRows));
                if (Irowspan != null) RegisteredHandlers.Add(new RegisteredField("irowspan", Irowspan));
                if (Drowspan != null) RegisteredHandlers.Add(new RegisteredField("drowspan", Drowspan));
            }
            // These toggles are null until OkCancelFillContent has created them. If this method
            // runs before the fill, they are left unregistered.
            if (TableWidthUnitToggle != null) RegisteredHandlers.Add(new RegisteredField("tableWidthUnitToggle", TableWidthUnitToggle));
            if (TableHeightUnitToggle != null) RegisteredHandlers.Add(new RegisteredField("tableHeightUnitToggle", TableHeightUnitToggle));
            if (CellPadding != null)
                if (CellPadding.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("cellPadding", CellPadding));
            if (CellSpacing != null)
                if (CellSpacing.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("cellSpacing", CellSpacing));
            if (BorderCollapse != null)
                if (BorderCollapse.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("borderCollapse", BorderCollapse));
            if (TableAppearancePlace != null)
                if (TableAppearancePlace.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("tableAppearancePlace", TableAppearancePlace));
            if (TableBorderWidth != null)
                if (TableBorderWidth.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("tableBorderWidth", TableBorderWidth));
            // Color and image selectors go into RegisteredHandlers without a ClientID check. Their
            // clear buttons are likewise null unless the fill created them.
            if (TableBorderColor != null) RegisteredHandlers.Add(new RegisteredField("tableBorderColor", TableBorderColor));
            if (TableBorderColorClear != null) RegisteredHandlers.Add(new RegisteredField("tableBorderColorClear", TableBorderColorClear));
            if (TableBorderStyle != null)
                if (TableBorderStyle.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("tableBorderStyle", TableBorderStyle));
            if (TableBgColor != null) RegisteredHandlers.Add(new RegisteredField("tableBgColor", TableBgColor));
            if (TableBgColorClear != null) RegisteredHandlers.Add(new RegisteredField("tableBgColorClear", TableBgColorClear));
            if (TableBgImage != null) RegisteredHandlers.Add(new RegisteredField("tableBgImage", TableBgImage));
            if (TableBgImageClear != null) RegisteredHandlers.Add(new RegisteredField("tableBgImageClear", TableBgImageClear));
            // Everything in the current-cell section depends on the fieldset, matching its layout
            // condition in OkCancelFillContent.
            if (CellPropertiesFieldset != null)
            {
                if (ApplyTo != null)
                    if (ApplyTo.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("applyTo", ApplyTo));
                // Apply is registered even when ApplyTo is null, although the Apply line is laid
                // out only when both exist.
                if (Apply != null) RegisteredHandlers.Add(new RegisteredField("apply", Apply));
                if (CellHorizontalAlignment != null)
                {
                    // The cell alignment selects are registered without the ClientID length check
                    // that the text boxes use. Each checkbox is registered only inside its
                    // editor's block.
                    RegisteredFields.Add(new RegisteredField("cellHorizontalAlign", CellHorizontalAlignment));
                    if (CellHorizontalAlignmentCheck != null) RegisteredFields.Add(new RegisteredField("cellHorizontalAlignCheck", CellHorizontalAlignmentCheck));
                }
                if (CellVerticalAlignment != null)
                {
                    RegisteredFields.Add(new RegisteredField("cellVerticalAlign", CellVerticalAlignment));
                    if (CellVerticalAlignmentCheck != null) RegisteredFields.Add(new RegisteredField("cellVerticalAlignCheck", CellVerticalAlignmentCheck));
                }
                if (CellBorderWidth != null)
                {
                    if (CellBorderWidth.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("cellBorderWidth", CellBorderWidth));
                    if (CellBorderWidthCheck != null) RegisteredFields.Add(new RegisteredField("cellBorderWidthCheck", CellBorderWidthCheck));
                }
                if (CellBorderColor != null)
                {
                    // Cell color and image selectors and their clear buttons are handlers, while
                    // their checkboxes are fields. A null selector skips all three registrations.
                    RegisteredHandlers.Add(new RegisteredField("cellBorderColor", CellBorderColor));
                    if (CellBorderColorCheck != null) RegisteredFields.Add(new RegisteredField("cellBorderColorCheck", CellBorderColorCheck));
                    if (CellBorderColorClear != null) RegisteredHandlers.Add(new RegisteredField("cellBorderColorClear", CellBorderColorClear));
                }
                if (CellBorderStyle != null)
                {
                    if (CellBorderStyle.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("cellBorderStyle", CellBorderStyle));
                    if (CellBorderStyleCheck != null) RegisteredFields.Add(new RegisteredField("cellBorderStyleCheck", CellBorderStyleCheck));
                }

                if (CellWidth != null)
                {
                    if (CellWidth.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("cellWidth", CellWidth));
                    if (CellWidthCheck != null) RegisteredFields.Add(new RegisteredField("cellWidthCheck", CellWidthCheck));
                    // The unit toggle is registered together with its text box and checkbox, and
                    // only if OkCancelFillContent has already created it.
                    if (CellWidthUnitToggle != null) RegisteredHandlers.Add(new RegisteredField("cellWidthUnitToggle", CellWidthUnitToggle));
                }
                if (CellHeight != null)
                {
                    if (CellHeight.ClientID.Length > 0) RegisteredFields.Add(new RegisteredField("cellHeight", CellHeight));
                    if (CellHeightCheck != null) RegisteredFields.Add(new RegisteredField("cellHeightCheck", CellHeightCheck));
                    if (CellHeightUnitToggle != null) RegisteredHandlers.Add(new RegisteredField("cellHeightUnitToggle", CellHeightUnitToggle));
                }
                if (CellBgColor != null)
                {
                    RegisteredHandlers.Add(new RegisteredField("cellBgColor", CellBgColor));
                    if (CellBgColorCheck != null) RegisteredFields.Add(new RegisteredField("cellBgColorCheck", CellBgColorCheck));
                    if (CellBgColorClear != null) RegisteredHandlers.Add(new RegisteredField("cellBgColorClear", CellBgColorClear));
                }
                if (CellBgImage != null)
                {
                    RegisteredHandlers.Add(new RegisteredField("cellBgImage", CellBgImage));
                    if (CellBgImageCheck != null) RegisteredFields.Add(new RegisteredField("cellBgImageCheck", CellBgImageCheck));
                    if (CellBgImageClear != null) RegisteredHandlers.Add(new RegisteredField("cellBgImageClear", CellBgImageClear));
                }
                if (CellPaddingDetails != null)
                {
                    // The padding selector is registered as a handler; only its checkbox goes into
                    // RegisteredFields.
                    RegisteredHandlers.Add(new RegisteredField("cellPaddingDetails", CellPaddingDetails));
                    if (CellPaddingDetailsCheck != null) RegisteredFields.Add(new RegisteredField("cellPaddingDetailsCheck", CellPaddingDetailsCheck));
                }
            }
            // Called last, after both lists and the defaultTable property have been filled.
            base.DescribeComponent(descriptor);
        }
    }
}
