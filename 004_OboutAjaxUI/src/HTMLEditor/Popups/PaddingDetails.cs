/*
 * Builds the padding popup: four small text boxes, one per side, laid out in two columns. Top and
 * left sit in the first column and right and bottom in the second, each row holding a localized
 * label, a colon and its box. The boxes are created lazily by their getters and are shared by the
 * layout step and the client description step. DescribeComponent registers each box under a
 * lowercase side name, which ties the server-side inputs to the client component.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// Popup for padding details
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PaddingDetails", "Obout.Ajax.UI.HTMLEditor.Popups.PaddingDetails.js")]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	public class PaddingDetails : OkCancelPopup
	{
		/// <summary>
		/// Backing fields for the side boxes; always go through the properties, which create a box
		/// on first access.
		/// </summary>
		private TextBox _Right;
		private TextBox _Top;
		private TextBox _Left;
		private TextBox _Bottom;
		/// <summary>
		/// Each side getter builds its box on first access: 30 by 15 pixels and at most 4
		/// characters. A value like "12px" or "1000" fits, while a longer entry is cut off by the
		/// browser's maxlength.
		/// </summary>
		protected virtual TextBox Left
		{
			get
			{
				if (_Left == null)
				{
					_Left = new TextBox();
					_Left.Style["width"] = "30px";
					_Left.Style["height"] = "15px";
					_Left.MaxLength = 4;
				}
				return _Left;
			}
		}
		/// <summary>
		/// Same lazy construction as Left, for the bottom side.
		/// </summary>
		protected virtual TextBox Bottom
		{
			get
			{
				if (_Bottom == null)
				{
					_Bottom = new TextBox();
					_Bottom.Style["width"] = "30px";
					_Bottom.Style["height"] = "15px";
					_Bottom.MaxLength = 4;
				}
				return _Bottom;
			}
		}
		protected virtual TextBox Right
		{
			get
			{
				if (_Right == null)
				{
					_Right = new TextBox();
					_Right.Style["width"] = "30px";
					_Right.Style["height"] = "15px";
					_Right.MaxLength = 4;
				}
				return _Right;
			}
		}
		protected virtual TextBox Top
		{
			get
			{
				if (_Top == null)
				{
					_Top = new TextBox();
					_Top.Style["width"] = "30px";
					_Top.Style["height"] = "15px";
					_Top.MaxLength = 4;
				}
				return _Top;
			}
		}

        protected override bool AttachedToButton
        {
            get { return false; }
        }

		protected override string DefaultTitle
		{
            get { return this.GetField("Padding", "Padding"); }
		}
		protected override void OkCancelFillContent()
		{
			// The outer table has a single row whose two cells each host an inner table, which
			// gives the two-column layout.
			Table table0 = new Table();
			table0.Attributes.Add("border", "0");
			table0.Attributes.Add("cellspacing", "0");
            table0.Attributes.Add("cellpadding", "2");

			HtmlGenericControl innerSpan;
			TableRow tr = new TableRow();
			table0.Rows.Add(tr);
			TableCell td = new TableCell();
			tr.Cells.Add(td);
			td.HorizontalAlign = HorizontalAlign.Left;
			td.VerticalAlign = VerticalAlign.Top;

			Table table1 = new Table();
			table1.Attributes.Add("border", "0");
			table1.Attributes.Add("cellspacing", "0");
            table1.Attributes.Add("cellpadding", "2");
			td.Controls.Add(table1);

			// Top row: a span with the localized label, a colon, then the box in a nowrap cell so
			// the label and input stay on one line.
			if (this.Top != null)
			{
				TableRow innerTr = new TableRow();
				table1.Rows.Add(innerTr);
				TableCell innerTd = new TableCell();
				innerTr.Cells.Add(innerTd);
				innerSpan = new HtmlGenericControl("span");
				innerTd.Controls.Add(innerSpan);
                innerSpan.Controls.Add(new LiteralControl(this.GetField("VerPosition", "Top", "Top")));
				innerTd.HorizontalAlign = HorizontalAlign.Left;
				innerTd.VerticalAlign = VerticalAlign.Middle;
				innerTd.Controls.Add(new LiteralControl(": "));
                TableCell innerTd1 = new TableCell();
                innerTd1.HorizontalAlign = HorizontalAlign.Left;
                innerTd1.VerticalAlign = VerticalAlign.Middle;
				innerTd1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				innerTr.Cells.Add(innerTd1);
				// Middle vertical alignment lines the input up with the label text beside it.
				this.Top.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				innerTd1.Controls.Add(this.Top);
			}
			if (this.Left != null)
			{
				TableRow innerTr = new TableRow();
				table1.Rows.Add(innerTr);
				TableCell innerTd = new TableCell();
				innerTr.Cells.Add(innerTd);
				innerSpan = new HtmlGenericControl("span");
				innerTd.Controls.Add(innerSpan);
                innerSpan.Controls.Add(new LiteralControl(this.GetField("HorPosition", "Left", "Left")));
				innerTd.HorizontalAlign = HorizontalAlign.Left;
				innerTd.VerticalAlign = VerticalAlign.Middle;
				innerTd.Controls.Add(new LiteralControl(": "));
				TableCell innerTd1 = new TableCell();
				innerTd1.HorizontalAlign = HorizontalAlign.Left;
				innerTd1.VerticalAlign = VerticalAlign.Middle;
				innerTd1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				innerTr.Cells.Add(innerTd1);
				this.Left.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				innerTd1.Controls.Add(this.Left);

			}



			// Second outer cell for the right-hand column. A fresh inner table is assigned to
			// table1; the first inner table is already attached to the first cell, so it is not
			// lost.
			td = new TableCell();
			tr.Cells.Add(td);
			td.HorizontalAlign = HorizontalAlign.Left;
			td.VerticalAlign = VerticalAlign.Top;

			table1 = new Table();
			table1.Attributes.Add("border", "0");
			table1.Attributes.Add("cellspacing", "0");
            table1.Attributes.Add("cellpadding", "2");
			td.Controls.Add(table1);


			// The right and bottom rows mirror the top and left rows, drawing their labels from
			// the HorPosition and VerPosition groups.
			if (this.Right != null)
			{
				TableRow innerTr = new TableRow();
				table1.Rows.Add(innerTr);
				TableCell innerTd = new TableCell();
				innerTr.Cells.Add(innerTd);
				innerSpan = new HtmlGenericControl("span");
				innerTd.Controls.Add(innerSpan);
                innerSpan.Controls.Add(new LiteralControl(this.GetField("HorPosition", "Right", "Right")));
				innerTd.HorizontalAlign = HorizontalAlign.Left;
				innerTd.VerticalAlign = VerticalAlign.Middle;
				innerTd.Controls.Add(new LiteralControl(": "));
				TableCell innerTd1 = new TableCell();
				innerTd1.HorizontalAlign = HorizontalAlign.Left;
				innerTd1.VerticalAlign = VerticalAlign.Middle;
				innerTd1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				innerTr.Cells.Add(innerTd1);
				this.Right.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				innerTd1.Controls.Add(this.Right);
			}
			if (this.Bottom != null)
			{
				TableRow innerTr = new TableRow();
				table1.Rows.Add(innerTr);
				TableCell innerTd = new TableCell();
				innerTr.Cells.Add(innerTd);
				innerSpan = new HtmlGenericControl("span");
				innerTd.Controls.Add(innerSpan);
                innerSpan.Controls.Add(new LiteralControl(this.GetField("VerPosition", "Bottom", "Bottom")));
				innerTd.HorizontalAlign = HorizontalAlign.Left;
				innerTd.VerticalAlign = VerticalAlign.Middle;
				innerTd.Controls.Add(new LiteralControl(": "));
				TableCell innerTd1 = new TableCell();
				innerTd1.HorizontalAlign = HorizontalAlign.Left;
				innerTd1.VerticalAlign = VerticalAlign.Middle;
                innerTd1.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				innerTr.Cells.Add(innerTd1);
				this.Bottom.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				innerTd1.Controls.Add(this.Bottom);
			}

			// Only the outer table is added to Content; the inner tables and boxes reach the page
			// as its descendants.
			this.Content.Add(table0);
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			if (Right != null)
			{
				string clid = Right.ClientID;
			}
			if (Top != null)
			{
				string clid = Top.ClientID;
			}
			if (Left != null)
			{
				string clid = Left.ClientID;
			}
			if (Bottom != null)
			{
				string clid = Bottom.ClientID;
			}
			base.OnPreRender(e);
		}

		/// <summary>
		/// Registers each box whose client ID is nonempty, in the order right, top, left, bottom.
		/// This happens before the base call, so the list is already filled when the base
		/// description runs.
		/// </summary>
		protected override void  DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor)
		{
			if (Right != null && Right.ClientID.Length > 0)
				this.RegisteredFields.Add(new RegisteredField("right", Right));
			if (Top != null && Top.ClientID.Length > 0)
				this.RegisteredFields.Add(new RegisteredField("top", Top));
			if (Left != null && Left.ClientID.Length > 0)
				this.RegisteredFields.Add(new RegisteredField("left", Left));
			if (Bottom != null && Bottom.ClientID.Length > 0)
				this.RegisteredFields.Add(new RegisteredField("bottom", Bottom));
			base.DescribeComponent(descriptor);
		}
	}
}
