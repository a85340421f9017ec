/*
 * Keeps one set of insert-table defaults and turns them into script text for the client editor.
 * Size properties are Units whose setters normalise them to pixels, or to percentages no larger
 * than 100%. Each colour is stored twice: as a Color that the designer edits through a
 * Design-prefixed property, and as "#RRGGBB" text exposed through a plain string property. Every
 * setter of such a pair writes both fields so that they stay in step. JavaScriptObject reads only
 * the public getters, so what a setter stored, including the text form of each colour, is exactly
 * what reaches the browser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// A helper class that is used to define default values for a Table inserted using the HTMLEditor.
    /// </summary>
    public class DefaultTable
    {
        #region Members

        /// <summary>
        /// Padding and spacing start at the int default of 0, which matches the DefaultValue(0)
        /// attributes on their properties. The designer compares a property against its
        /// DefaultValue to decide whether to persist it, so an initializer and its attribute must
        /// change together.
        /// </summary>
        private int _CellPadding;
        private int _CellSpacing;
        /// <summary>
        /// Rows and columns start as a 3 by 4 grid. Their setters accept any int with no range
        /// check, so zero or negative counts pass straight into the script object.
        /// </summary>
        private int _Rows = 3;
        private int _Columns = 4;
        private BorderCollapseStyles _BorderCollapse = BorderCollapseStyles.Collapse;
        /// <summary>
        /// Field initializers bypass the setters, so these starting Units must already be in
        /// normalised form; 100% matches the DefaultValue("100%") on TableWidth.
        /// </summary>
        private Unit _TableWidth = new Unit("100%");
        private Unit _TableHeight = Unit.Empty;
        private Unit _TableBorderWidth = Unit.Empty;
        /// <summary>
        /// Each colour is a pair: the Color field and the underscore-suffixed string holding its
        /// "#RRGGBB" text. An empty Color is paired with empty text, as here.
        /// </summary>
        private Color _TableBorderColor = Color.Empty;
        private String _TableBorderColor_ = "";
        private Color _TableBackgroundColor = Color.Empty;
        private String _TableBackgroundColor_ = "";
        private BorderStyles _TableBorderStyle = BorderStyles.None;
        private String _TableBackgroundImage = "";
        /// <summary>
        /// This field has no initializer, so it starts at the enum's zero value, while the property
        /// declares BlockAlignStyles.Empty as its DefaultValue.
        /// </summary>
        private BlockAlignStyles _TableAlignment;
        private Unit _CellWidth = Unit.Empty;
        private Unit _CellHeight = Unit.Empty;
        /// <summary>
        /// Cell borders start as 1px solid black. The Color.Black field and its "#000000" text
        /// agree with each other and with the DefaultValue attributes on DesignCellBorderColor and
        /// CellBorderColor.
        /// </summary>
        private Unit _CellBorderWidth = new Unit(1);
        private Color _CellBorderColor = Color.Black;
        private String _CellBorderColor_ = "#000000";
        private Color _CellBackgroundColor = Color.Empty;
        private String _CellBackgroundColor_ = "";
        private BorderStyles _CellBorderStyle = BorderStyles.Solid;
        private String _CellBackgroundImage = "";
        private String _TableClass = "";

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the cell padding of the table.
        /// </summary>
        /// <value>Represents the cell padding of the table.</value>
        [DefaultValue(0)]

        [Description("Cell Padding")]
        [NotifyParentProperty(true)]
        public virtual int CellPadding
        {
            get
            {
                return _CellPadding;
            }
            set
            {
                _CellPadding = value;
            }
        }


        /// <summary>
        /// Gets or sets the cell spacing of the table.
        /// </summary>
        /// <value>Represents the cell spacing of the table.</value>
        [NotifyParentProperty(true)]

        [Description("Cell Spacing")]
        [DefaultValue(0)]
        public virtual int CellSpacing
        {
            get
            {
                return _CellSpacing;
            }
            set
            {
                _CellSpacing = value;
            }
        }

        /// <summary>
        /// Gets or sets the rows number of the table.
        /// </summary>
        /// <value>Represents the numbers of rows in the table.</value>
        [Description("Table's rows number")]
        [NotifyParentProperty(true)]
        [DefaultValue(3)]
        public virtual int Rows
        {
            get
            {
                return _Rows;
            }
            set
            {
                _Rows = value;
            }
        }

        /// <summary>
        /// Gets or sets the columns number of the table.
        /// </summary>
        /// <value>Represents the numbers of columns in the table.</value>
        [NotifyParentProperty(true)]

        [Description("Table's columns number")]
        [DefaultValue(4)]
        public virtual int Columns
        {
            get
            {
                return _Columns;
            }
            set
            {
                _Columns = value;
            }
        }

        /// <summary>
        /// Gets or sets the border collapse of the table.
        /// </summary>
        /// <value>Represents the border collapse of the table.</value>
        [Description("Table's border collapse")]
        [NotifyParentProperty(true)]
        [DefaultValue(BorderCollapseStyles.Collapse)]
        public virtual BorderCollapseStyles BorderCollapse
        {
            get
            {
                return _BorderCollapse;
            }
            set
            {
                _BorderCollapse = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the table.
        /// </summary>
        /// <value>Represents the width of the table.</value>
        [NotifyParentProperty(true)]

        [Description("Table's width")]
        [DefaultValue(typeof(Unit), "100%")]
        public virtual Unit TableWidth
        {
            get
            {
                return _TableWidth;
            }
            // Stores the value and then normalises it. A percentage above 100 becomes exactly
            // 100%. Any unit other than pixel or percent keeps its number but is relabelled as
            // pixels, with no conversion of the amount.
            set
            {
                _TableWidth = value;
                if ((_TableWidth.Type == UnitType.Percentage) && (_TableWidth.Value > 100.0f))
                {
                    _TableWidth = new Unit("100%");
                }
                else
                {
                    if ((_TableWidth.Type != UnitType.Pixel) && (_TableWidth.Type != UnitType.Percentage))
                    {
                        // For example, 150% is clamped to 100%, 2em becomes 2px and 80% is kept
                        // unchanged.
                        _TableWidth = new Unit(_TableWidth.Value, UnitType.Pixel);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the table.
        /// </summary>
        /// <value>Represents the height of the table.</value>
        [Description("Table's height")]
        [NotifyParentProperty(true)]

        [DefaultValue(typeof(Unit), "")]
        public virtual Unit TableHeight
        {
            get
            {
                return _TableHeight;
            }
            // Uses the same normalisation as TableWidth: percentages over 100 clamp to 100%, and
            // other non-pixel units become pixels of the same number.
            set
            {
                _TableHeight = value;
                if ((_TableHeight.Type == UnitType.Percentage) && (_TableHeight.Value > 100.0f))
                {
                    _TableHeight = new Unit("100%");
                }
                else
                {
                    if ((_TableHeight.Type != UnitType.Pixel) && (_TableHeight.Type != UnitType.Percentage))
                    {
                        _TableHeight = new Unit(_TableHeight.Value, UnitType.Pixel);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the table's border.
        /// </summary>
        /// <value>Represents the width of the table's border.</value>
        [NotifyParentProperty(true)]

        [Description("Table's border width (px)")]
        [DefaultValue(typeof(Unit), "")]
        public virtual Unit TableBorderWidth
        {
            get
            {
                return _TableBorderWidth;
            }
            // Only pixels are kept here, and percentages are relabelled too. For example, 50%
            // becomes 50px and 3pt becomes 3px, with the number carried over unchanged.
            set
            {
                _TableBorderWidth = value;
                if (_TableBorderWidth.Type != UnitType.Pixel)
                {
                    _TableBorderWidth = new Unit(_TableBorderWidth.Value, UnitType.Pixel);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of the table.
        /// </summary>
        /// <value>Represents the border color of the table.</value>
        [TypeConverter(typeof(ColorConverter))]
        [DesignOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(Color), "Empty")]
        [NotifyParentProperty(true)]
        [Description("Table's border color")]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        public virtual Color DesignTableBorderColor
        {
            get
            {
                return _TableBorderColor;
            }
            // Rebuilds the text from the red, green and blue bytes, two uppercase hex digits each,
            // and drops alpha; R=255, G=128, B=0 gives "#FF8000". Color.Empty maps to an empty
            // string rather than "#000000".
            set
            {
                _TableBorderColor = value;
                if (value.IsEmpty)
                {
                    _TableBorderColor_ = "";
                }
                else
                {
                    _TableBorderColor_ = "#" + _TableBorderColor.R.ToString("X2") + _TableBorderColor.G.ToString("X2") + _TableBorderColor.B.ToString("X2");
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of the table.
        /// </summary>
        /// <value>Represents the border color of the table.</value>
        [Browsable(false)]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public virtual String TableBorderColor
        {
            get
            {
                return _TableBorderColor_;
            }
            // Acts only on text whose first character is '#'. Any other text, including an empty
            // string, leaves both fields as they were. The digits are parsed into the Color field
            // and the text is stored. The Color is then replaced by a named colour with the same
            // RGB, if one exists.
            set
            {
                String str = value;
                if ((str.IndexOf('#') == 0))
                {
                    try
                    {
                        str = str.Substring(1);
                        // The digits are read as one unsigned number and cast to int for
                        // Color.FromArgb, which takes alpha from the top byte. Six digits such as
                        // FF8000 give 0x00FF8000, that is R=255, G=128, B=0 with alpha 0. Non-hex
                        // characters, nothing after '#', or a value too large for 32 bits throw
                        // here, before any field is written, so the catch leaves the previous
                        // colour intact.
                        uint hex = uint.Parse(str, NumberStyles.HexNumber);
                        // The doubled assignment targets the same field, so it amounts to a single
                        // assignment.
                        _TableBorderColor = _TableBorderColor = Color.FromArgb((int)hex);
                        // The text keeps the caller's digits and letter case, so "#ff8000" stays
                        // lowercase here, whereas the design setter writes uppercase.
                        _TableBorderColor_ = "#" + str;
                        // Enum.GetValues returns an untyped Array, and copying it into a
                        // KnownColor[] gives the loop a typed array to index.
                        Array types = Enum.GetValues(typeof(KnownColor));
                        KnownColor[] copy = new KnownColor[types.Length];
                        Array.Copy(types, copy, types.Length);
                        // Scans KnownColor in enum order and takes the first entry whose red,
                        // green and blue match, ignoring alpha. The chosen Color then carries that
                        // entry's name and alpha. System colours are in the list and take their
                        // values from current system settings, so the first match can differ
                        // between machines. If nothing matches, the unnamed FromArgb colour stays.
                        for (int i = 0; (i < copy.Length); i++)
                        {
                            KnownColor c = copy[i];
                            Color col = Color.FromKnownColor(c);
                            if (((col.R == _TableBorderColor.R) && (col.G == _TableBorderColor.G))
                                        && (col.B == _TableBorderColor.B))
                            {
                                _TableBorderColor = col;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Design-time twin of TableBackgroundColor. DesignOnly and hidden serialisation mean this
        /// Color is edited in the property grid but not persisted. The non-browsable string
        /// property holds the value that is saved and emitted to the client.
        /// </summary>
        [TypeConverter(typeof(ColorConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DesignOnly(true)]
        [DefaultValue(typeof(Color), "Empty")]
        [NotifyParentProperty(true)]
        [Description("Table's background color")]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        public virtual Color DesignTableBackgroundColor
        {
            get
            {
                return _TableBackgroundColor;
            }
            // Unlike the cell border setter, an empty Color maps to empty text, so clearing the
            // background in the designer sends '' to the client instead of "#000000".
            set
            {
                _TableBackgroundColor = value;
                if (value.IsEmpty)
                {
                    _TableBackgroundColor_ = "";
                }
                else
                {
                    _TableBackgroundColor_ = "#" + _TableBackgroundColor.R.ToString("X2") + _TableBackgroundColor.G.ToString("X2") + _TableBackgroundColor.B.ToString("X2");
                }
            }
        }

        /// <summary>
        /// Text side of the table background pair. Its setter follows the same parse-then-match
        /// steps as TableBorderColor, so an empty string or text without a leading '#' is ignored
        /// and cannot clear a colour once one is set.
        /// </summary>
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public virtual String TableBackgroundColor
        {
            get
            {
                return _TableBackgroundColor_;
            }
            set
            {
                String str = value;
                if ((str.IndexOf('#') == 0))
                {
                    try
                    {
                        str = str.Substring(1);
                        uint hex = uint.Parse(str, NumberStyles.HexNumber);
                        _TableBackgroundColor = _TableBackgroundColor = Color.FromArgb((int)hex);
                        _TableBackgroundColor_ = "#" + str;
                        Array types = Enum.GetValues(typeof(KnownColor));
                        KnownColor[] copy = new KnownColor[types.Length];
                        Array.Copy(types, copy, types.Length);
                        // As in TableBorderColor, the first KnownColor with equal red, green and
                        // blue replaces the parsed colour, and alpha is ignored.
                        for (int i = 0; (i < copy.Length); i++)
                        {
                            KnownColor c = copy[i];
                            Color col = Color.FromKnownColor(c);
                            if (((col.R == _TableBackgroundColor.R) && (col.G == _TableBackgroundColor.G))
                                        && (col.B == _TableBackgroundColor.B))
                            {
                                _TableBackgroundColor = col;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of the table's border.
        /// </summary>
        /// <value>Represents the style of the table's border.</value>
        [NotifyParentProperty(true)]

        [Description("Style of Table's border")]
        [DefaultValue(BorderStyles.None)]
        public virtual BorderStyles TableBorderStyle
        {
            get
            {
                return _TableBorderStyle;
            }
            // Stored as given. JavaScriptObject sends the lowercased enum name, or '' for Empty.
            set
            {
                _TableBorderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the background image of the table.
        /// </summary>
        /// <value>Represents the background image of the table.</value>
        [Description("Table's background image")]
        [NotifyParentProperty(true)]

        [DefaultValue("")]
        public virtual String TableBackgroundImage
        {
            get
            {
                return _TableBackgroundImage;
            }
            // Any string is accepted, including null. Concatenation treats null as empty, so a
            // null image appears as '' in the script object.
            set
            {
                _TableBackgroundImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the cell.
        /// </summary>
        /// <value>Represents the width of the cell.</value>
        [Description("Cell's width")]
        [DefaultValue(typeof(Unit), "")]
        [NotifyParentProperty(true)]
        public virtual Unit CellWidth
        {
            get
            {
                return _CellWidth;
            }
            // Uses the same clamp and relabel as TableWidth: 120% becomes 100%, and 10pt becomes
            // 10px.
            set
            {
                _CellWidth = value;
                if ((_CellWidth.Type == UnitType.Percentage) && (_CellWidth.Value > 100.0f))
                {
                    _CellWidth = new Unit("100%");
                }
                else
                {
                    if ((_CellWidth.Type != UnitType.Pixel) && (_CellWidth.Type != UnitType.Percentage))
                    {
                        _CellWidth = new Unit(_CellWidth.Value, UnitType.Pixel);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the cell.
        /// </summary>
        /// <value>Represents the height of the cell.</value>
        [NotifyParentProperty(true)]

        [Description("Cell's height")]
        [DefaultValue(typeof(Unit), "")]
        public virtual Unit CellHeight
        {
            get
            {
                return _CellHeight;
            }
            // Same normalisation as CellWidth: percentages above 100 become 100%, and other
            // non-pixel units become pixels with the same number.
            set
            {
                _CellHeight = value;
                if ((_CellHeight.Type == UnitType.Percentage) && (_CellHeight.Value > 100.0f))
                {
                    _CellHeight = new Unit("100%");
                }
                else
                {
                    if ((_CellHeight.Type != UnitType.Pixel) && (_CellHeight.Type != UnitType.Percentage))
                    {
                        _CellHeight = new Unit(_CellHeight.Value, UnitType.Pixel);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the cell's border.
        /// </summary>
        /// <value>Represents the width of the cell's border.</value>
        [NotifyParentProperty(true)]

        [Description("Cell's border width (px)")]
        [DefaultValue(typeof(Unit), "1px")]
        public virtual Unit CellBorderWidth
        {
            get
            {
                return _CellBorderWidth;
            }
            // Forces pixels in the same way as TableBorderWidth; the 1px default already meets
            // this rule.
            set
            {
                _CellBorderWidth = value;
                if (_CellBorderWidth.Type != UnitType.Pixel)
                {
                    _CellBorderWidth = new Unit(_CellBorderWidth.Value, UnitType.Pixel);
                }
            }
        }

        /// <summary>
        /// Gets or sets the border color of the cell.
        /// </summary>
        /// <value>Represents the border color of the cell.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(Color), "Black")]
        [NotifyParentProperty(true)]
        [Description("Cell's border color")]
        [TypeConverter(typeof(ColorConverter))]
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        [DesignOnly(true)]
        public virtual Color DesignCellBorderColor
        {
            get
            {
                return _CellBorderColor;
            }
            // Builds the hex text in the same way as DesignTableBorderColor. Color.Black, the
            // default, gives "#000000", which is why the two default fields agree.
            set
            {
                _CellBorderColor = value;
                _CellBorderColor_ = "#" + _CellBorderColor.R.ToString("X2") + _CellBorderColor.G.ToString("X2") + _CellBorderColor.B.ToString("X2");
            }
        }

        /// <summary>
        /// Gets or sets the border color of the cell.
        /// </summary>
        /// <value>Represents the border color of the cell.</value>
        [DefaultValue("#000000")]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public virtual String CellBorderColor
        {
            get
            {
                return _CellBorderColor_;
            }
            // Only this colour setter treats an empty string as a request to clear: both fields
            // become empty and the method returns before the '#' test. Other text follows the
            // parse-then-match steps of TableBorderColor.
            set
            {
                String str = value;
                if ((str.Length == 0))
                {
                    _CellBorderColor_ = "";
                    _CellBorderColor = Color.Empty;
                    return;
                }
                if ((str.IndexOf('#') == 0))
                {
                    try
                    {
                        str = str.Substring(1);
                        uint hex = uint.Parse(str, NumberStyles.HexNumber);
                        _CellBorderColor = _CellBorderColor = Color.FromArgb((int)hex);
                        _CellBorderColor_ = "#" + str;
                        Array types = Enum.GetValues(typeof(KnownColor));
                        KnownColor[] copy = new KnownColor[types.Length];
                        Array.Copy(types, copy, types.Length);
                        for (int i = 0; (i < copy.Length); i++)
                        {
                            KnownColor c = copy[i];
                            Color col = Color.FromKnownColor(c);
                            if (((col.R == _CellBorderColor.R) && (col.G == _CellBorderColor.G))
                                        && (col.B == _CellBorderColor.B))
                            {
                                _CellBorderColor = col;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the cell.
        /// </summary>
        /// <value>Represents the background color of the cell.</value>
        [Editor(typeof(ColorEditor), typeof(UITypeEditor))]

        [TypeConverter(typeof(ColorConverter))]
        [DesignOnly(true)]
        [Description("Cell's background color")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(typeof(Color), "Empty")]
        [NotifyParentProperty(true)]
        public virtual Color DesignCellBackgroundColor
        {
            get
            {
                return _CellBackgroundColor;
            }
            // Empty maps to '' as in DesignTableBackgroundColor, so the default cell background
            // stays empty on both the Color side and the text side.
            set
            {
                _CellBackgroundColor = value;
                if (value.IsEmpty)
                {
                    _CellBackgroundColor_ = "";
                }
                else
                {
                    _CellBackgroundColor_ = "#" + _CellBackgroundColor.R.ToString("X2") + _CellBackgroundColor.G.ToString("X2") + _CellBackgroundColor.B.ToString("X2");
                }
            }
        }

        /// <summary>
        /// Text side of the cell background pair. It has no empty-string branch, so '' leaves the
        /// stored colour unchanged, unlike CellBorderColor.
        /// </summary>
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Browsable(false)]
        public virtual String CellBackgroundColor
        {
            get
            {
                return _CellBackgroundColor_;
            }
            set
            {
                String str = value;
                if ((str.IndexOf('#') == 0))
                {
                    try
                    {
                        str = str.Substring(1);
                        // Short forms are not expanded: "#F00" parses to 0xF00, giving R=0, G=15,
                        // B=0, while the text keeps "#F00".
                        uint hex = uint.Parse(str, NumberStyles.HexNumber);
                        _CellBackgroundColor = _CellBackgroundColor = Color.FromArgb((int)hex);
                        _CellBackgroundColor_ = "#" + str;
                        Array types = Enum.GetValues(typeof(KnownColor));
                        KnownColor[] copy = new KnownColor[types.Length];
                        Array.Copy(types, copy, types.Length);
                        for (int i = 0; (i < copy.Length); i++)
                        {
                            KnownColor c = copy[i];
                            Color col = Color.FromKnownColor(c);
                            if (((col.R == _CellBackgroundColor.R) && (col.G == _CellBackgroundColor.G))
                                        && (col.B == _CellBackgroundColor.B))
                            {
                                _CellBackgroundColor = col;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of the cell's border.
        /// </summary>
        /// <value>Represents the style of the cell's border.</value>
        [NotifyParentProperty(true)]

        [Description("Style of Cell's border")]
        [DefaultValue(BorderStyles.Solid)]
        public virtual BorderStyles CellBorderStyle
        {
            get
            {
                return _CellBorderStyle;
            }
            // Defaults to Solid, which is emitted as 'solid'. Empty is emitted as ''.
            set
            {
                _CellBorderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the background image of the cell.
        /// </summary>
        /// <value>Represents the background image of the cell.</value>
        [NotifyParentProperty(true)]

        [DefaultValue("")]
        [Description("Cell's background image")]
        public virtual String CellBackgroundImage
        {
            get
            {
                return _CellBackgroundImage;
            }
            // Stored as given, with no check; a null value is emitted as '', just as for
            // TableBackgroundImage.
            set
            {
                _CellBackgroundImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the table's alignment.
        /// </summary>
        /// <value>Represents the table's alignment.</value>
        [Description("Table alignment")]
        [NotifyParentProperty(true)]

        [DefaultValue(BlockAlignStyles.Empty)]
        public virtual BlockAlignStyles TableAlignment
        {
            get
            {
                return _TableAlignment;
            }
            // JavaScriptObject turns only BlockAlignStyles.Empty into ''. Every other value,
            // including the zero value the field starts with, is sent as its lowercased enum name.
            set
            {
                _TableAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the table's CSS class.
        /// </summary>
        /// <value>Represents the table's CSS class.</value>
        [NotifyParentProperty(true)]

        [DefaultValue("")]
        [Description("Table's CSS class")]
        public virtual String TableClass
        {
            get
            {
                return _TableClass;
            }
            // Passed through unchanged, so a value with several space-separated class names
            // reaches the client as a single string.
            set
            {
                _TableClass = value;
            }
        }

        /// <summary>
        /// Gets the default table settings as a JavaScript object literal.
        /// </summary>
        /// <value>Represents the default table settings as a JavaScript object literal.</value>
        public String JavaScriptObject
        {
            // Builds the literal by concatenating one key per setting in a fixed order, with every
            // value in single quotes, so numbers arrive as strings that the client must convert.
            // Each value is read through its public virtual getter, so a subclass that overrides a
            // property changes what is emitted.
            get
            {
                // With all defaults the result starts {cellPadding: '0', cellSpacing: '0', rows:
                // '3', columns: '4', borderCollapse: 'collapse', tableWidth: '100%',tableHeight:
                // '', and later contains cellBorderWidth: '1px', cellBorderColor: '#000000',
                // cellBorderStyle: 'solid'.
                String result = "{";
                result = (result + (("cellPadding: '" + CellPadding.ToString() + "', ")));
                result = (result + (("cellSpacing: '" + CellSpacing.ToString() + "', ")));
                result = (result + (("rows: '" + Rows.ToString() + "', ")));
                result = (result + (("columns: '" + Columns.ToString() + "', ")));
                // Enums are written as their names lowercased with ToLower, which follows the
                // current culture. Empty becomes an empty string.
                result = (result + (("borderCollapse: '" + ((BorderCollapse == BorderCollapseStyles.Empty)
                        ? ("") : (BorderCollapse.ToString().ToLower())) + "', ")));
                // Unit.ToString gives the number with its unit, such as '100%' or '1px', and ''
                // for an empty Unit. This entry has no space after its comma, which the script
                // parser ignores.
                result = (result + (("tableWidth: '" + TableWidth.ToString() + "',")));
                result = (result + (("tableHeight: '" + TableHeight.ToString() + "', ")));
                result = (result + (("tableBorderWidth: '" + TableBorderWidth.ToString() + "', ")));
                // Colours come from the string properties, not the Color fields, so the client
                // sees the text exactly as it was last stored, including the caller's letter case.
                result = (result + (("tableBorderColor: '" + TableBorderColor + "', ")));
                result = (result + (("tableBorderStyle: '" + ((TableBorderStyle == BorderStyles.Empty)
                        ? ("") : (TableBorderStyle.ToString().ToLower())) + "', ")));
                result = (result + (("tableBackgroundColor: '" + TableBackgroundColor + "', ")));
                result = (result + (("tableBackgroundImage: '" + EscapeScriptString(TableBackgroundImage) + "', ")));
                result = (result + (("tableAlignment: '" + ((TableAlignment == BlockAlignStyles.Empty)
                        ? ("") : (TableAlignment.ToString().ToLower())) + "', ")));
                result = (result + (("tableClass: '" + EscapeScriptString(TableClass) + "', ")));
                result = (result + (("cellWidth: '" + CellWidth.ToString() + "', ")));
                result = (result + (("cellHeight: '" + CellHeight.ToString() + "', ")));
                result = (result + (("cellBorderWidth: '" + CellBorderWidth.ToString() + "', ")));
                result = (result + (("cellBorderColor: '" + CellBorderColor + "', ")));
                result = (result + (("cellBorderStyle: '" + ((CellBorderStyle == BorderStyles.Empty)
                        ? ("") : (CellBorderStyle.ToString().ToLower())) + "', ")));
                result = (result + (("cellBackgroundColor: '" + CellBackgroundColor + "', ")));
                // The last entry has no trailing comma before the closing brace, so adding a key
                // after it means adding a comma here.
                result = (result + (("cellBackgroundImage: '" + EscapeScriptString(CellBackgroundImage) + "'")));
                result = (result + (("}")));
                return result;
            }
        }

        private static String EscapeScriptString(String value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        #endregion
    }
}
