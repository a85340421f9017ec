using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// Represents the popup that shows the properties of a table cell
	/// in the HTMLEditor
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.CellProperties",
		"Obout.Ajax.UI.HTMLEditor.Popups.TableProperties.js")]
	[ParseChildren(true)]
    [ToolboxItem(false)]
    public class CellProperties : TableProperties
    {
		#region Override inherited properties

		/// <summary>
		/// This property is set to <b>null</b>, since this popup does not make
		/// use of it.
		/// </summary>
		public sealed override DefaultTable DefaultTable
		{
			get
			{
				return null;
			}
		}

		// Table(s)' properties

		/// <value>
		/// The weird thing about this popup is that it actually has two separate
		/// types of properties: one corresponding to the table, and one corresponding to
		/// the cells.
		/// For a consistent interpretation within the client-side functions, the table
		/// properties will have the <b>Table</b> prefix.
		///
		/// <b>Alignment</b> is not used by the cell properties
		/// </value>
		protected sealed override HtmlSelect Alignment
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>TableCSS</b> is not used by the cell properties
		/// </value>
		protected sealed override TextBox TableCSS
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>TableID</b> is not used by the cell properties
		/// </value>
		protected sealed override TextBox TableID
		{
			get
			{
				return null;
			}
		}

		// Table's dimensions

		/// <value>
		/// <b>TableWidth</b> is not used by the cell properties
		/// </value>
		protected sealed override TextBox TableWidth
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>TableHeight</b> is not used by the cell properties
		/// </value>
		protected sealed override TextBox TableHeight
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellPadding</b> is not used by the cell properties
		/// </value>
		protected sealed override TextBox CellPadding
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellSpacing</b> is not used by the cell properties
		/// </value>
		protected sealed override TextBox CellSpacing
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>BeforeAfter</b> is not used by the cell properties
		/// </value>
		protected sealed override PopupToggleButton BeforeAfter
		{
			get { return null; }
		}

		/// <value>
		/// <b>BorderCollapse</b> is not used by the cell properties
		/// </value>
		protected sealed override HtmlSelect BorderCollapse
		{
			get { return null; }
		}

		/// <value>
		/// <b>TableAppearancePlace</b> is not used by the cell properties
		/// </value>
		protected sealed override HtmlGenericControl TableAppearancePlace
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>IncrCells</b> is not used by the cell properties
		/// </value>
		protected sealed override PlusButton IncrCells
		{
			get { return null; }
		}

		/// <value>
		/// <b>DecrCells</b> is not used by the cell properties
		/// </value>
		protected sealed override MinusButton DecrCells
		{
			get { return null; }
		}

		/// <value>
		/// <b>Icolspan</b> is not used by the cell properties
		/// </value>
		protected sealed override PlusButton Icolspan
		{
			get { return null; }
		}

		/// <value>
		/// <b>Dcolspan</b> is not used by the cell properties
		/// </value>
		protected sealed override MinusButton Dcolspan
		{
			get { return null; }
		}

		/// <value>
		/// <b>IncrRows</b> is not used by the cell properties
		/// </value>
		protected sealed override PlusButton IncrRows
		{
			get { return null; }
		}

		/// <value>
		/// <b>DecrRows</b> is not used by the cell properties
		/// </value>
		protected sealed override MinusButton DecrRows
		{
			get { return null; }
		}

		/// <value>
		/// <b>Irowspan</b> is not used by the cell properties
		/// </value>
		protected sealed override PlusButton Irowspan
		{
			get { return null; }
		}

		/// <value>
		/// <b>Drowspan</b> is not used by the cell properties
		/// </value>
		protected sealed override MinusButton Drowspan
		{
			get { return null; }
		}

		// Table border appearance

		/// <value>
		/// <b>TableBorderWidth</b> is not used by the cell properties
		/// </value>
		protected sealed override TextBox TableBorderWidth
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>TableBorderColor</b> is not used by the cell properties
		/// </value>
		protected sealed override PopupColorSelector TableBorderColor
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>TableBorderStyle</b> is not used by the cell properties
		/// </value>
		protected sealed override HtmlSelect TableBorderStyle
		{
			get
			{
				return null;
			}
		}

		// Table background

		/// <value>
		/// <b>TableBgColor</b> is not used by the cell properties
		/// </value>
		protected sealed override PopupColorSelector TableBgColor
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>TableBgImage</b> is not used by the cell properties
		/// </value>
		protected sealed override PopupBgImageSelector TableBgImage
		{
			get
			{
				return null;
			}
		}

		HtmlGenericControl _CellProperties;
		/// <value>
		/// Returns a <b>DIV</b> control, although this is not used directly.
		/// However, the control properties change.
		/// </value>
		protected override HtmlGenericControl CellPropertiesFieldset
		{
			get
			{
				if( _CellProperties == null )
				{
					_CellProperties = new HtmlGenericControl( "div" );
				}

				return _CellProperties;
			}
		}

		/// <value>
		/// <b>Apply</b> is not used by the cell properties
		/// </value>
		protected sealed override PopupBGIButton Apply
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>ApplyTo</b> is not used by the cell properties
		/// </value>
		protected sealed override HtmlSelect ApplyTo
		{
			get
			{
				return null;
			}
		}

		// the "change" flags for the cell properties

		/// <value>
		/// <b>CellHorizontalAlignmentCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellHorizontalAlignmentCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellVerticalAlignmentCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellVerticalAlignmentCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellBorderWidthCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellBorderWidthCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellBorderColorCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellBorderColorCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellBorderStyleCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellBorderStyleCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellWidthCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellWidthCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellHeightCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellHeightCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellBgColorCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellBgColorCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellBgImageCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellBgImageCheck
		{
			get
			{
				return null;
			}
		}

		/// <value>
		/// <b>CellPaddingDetailsCheck</b> is not used by the cell properties
		/// </value>
		protected sealed override CheckBox CellPaddingDetailsCheck
		{
			get
			{
				return null;
			}
		}

		/// <summary>Gets the default title bar string</summary>
		protected override string DefaultTitle
		{
			get { return "Cell properties"; }
		}

		#endregion
    }
}
