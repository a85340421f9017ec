/*
 * Serves as the abstract base for popups that edit an HTML input element's attributes. It lays out
 * a table with a title row over two cells: one nested table for width, height, tooltip and CSS
 * class, and one for ID, name, value and checked state. Each editor control is created on first
 * access and cached, so the instance added to the layout is the same one prepared in OnPreRender
 * and registered in DescribeComponent. A subclass can remove a row by overriding the control
 * property to return null. DescribeComponent passes the registered controls plus the type and
 * default values to the client script.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Input popup
    /// </summary>
    [ToolboxItem(false)]
	[ParseChildren(true)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.InputProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
	public abstract class InputProperties : OkCancelPopup
	{
        /// <summary>
        /// Cached so every read returns the control already placed in the table. A subclass that
        /// overrides the property to return null drops the ID row and its "ID" registration.
        /// </summary>
        private TextBox _ElementID;
        /// <summary>
        /// ID of element
        /// </summary>
        protected virtual TextBox ElementID
        {
            get
            {
                if (_ElementID == null)
                {
                    _ElementID = new TextBox();
                    _ElementID.Style["width"] = "100px";
                    // Caps typed input at 255 characters, the same limit as the other text fields
                    // except width and height.
                    _ElementID.MaxLength = 255;
                }
                return _ElementID;
            }
        }

        /// <summary>
        /// Feeds the CSS row in the left nested table and the "CSS" client field.
        /// </summary>
        private TextBox _ElementCSS;
        /// <summary>
        /// CSS class of element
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
        /// Feeds the Width row, which is followed by a "px" suffix in the layout.
        /// </summary>
        private TextBox _InputWidth;
        /// <summary>
        /// Width of input
        /// </summary>
        protected virtual TextBox InputWidth
        {
            get
            {
                if (_InputWidth == null)
                {
                    _InputWidth = new TextBox();
                    _InputWidth.Style["width"] = "30px";
                    // Four characters allow values up to "9999". Nothing here checks that the text
                    // is numeric.
                    _InputWidth.MaxLength = 4;
                }
                return _InputWidth;
            }
        }

        /// <summary>
        /// Mirrors InputWidth for height, with the same four-character limit and "px" suffix.
        /// </summary>
        private TextBox _InputHeight;
        /// <summary>
        /// Height of input
        /// </summary>
        protected virtual TextBox InputHeight
        {
            get
            {
                if (_InputHeight == null)
                {
                    _InputHeight = new TextBox();
                    _InputHeight.Style["width"] = "30px";
                    _InputHeight.MaxLength = 4;
                }
                return _InputHeight;
            }
        }

        /// <summary>
        /// Backs the tooltip row. It is registered for the client under the name "tooltip", not
        /// "Title".
        /// </summary>
        private TextBox _Title;
        /// <summary>
        /// [Tooltip]
        /// </summary>
        protected virtual TextBox Title
        {
            get
            {
                if (_Title == null)
                {
                    _Title = new TextBox();
                    _Title.Style["width"] = "100px";
                    _Title.MaxLength = 255;
                }
                return _Title;
            }
        }

        /// <summary>
        /// Backs the Name row in the attributes table and the "name" client field.
        /// </summary>
        private TextBox _InputName;
        /// <summary>
        /// Name of input
        /// </summary>
        protected virtual TextBox InputName
        {
            get
            {
                if (_InputName == null)
                {
                    _InputName = new TextBox();
                    _InputName.Style["width"] = "100px";
                    _InputName.MaxLength = 255;
                }
                return _InputName;
            }
        }

        /// <summary>
        /// Unlike the other editors, this is a raw input element rather than a TextBox, so its
        /// width, length limit and type are set through Style and Attributes.
        /// </summary>
        private HtmlGenericControl _InputValue;
        /// <summary>
        /// Value of input, caption of button
        /// </summary>
        protected virtual HtmlGenericControl InputValue
        {
            get
            {
                if (_InputValue == null)
                {
                    _InputValue = new HtmlGenericControl("input");
                    _InputValue.Style["width"] = "100px";
                    _InputValue.Attributes.Add("maxlength", "255");
                    _InputValue.Attributes.Add("type", "text");
                }
                return _InputValue;
            }
        }

        /// <summary>
        /// checkbox element
        /// </summary>
        protected virtual HtmlGenericControl InputCheckbox
        {
            get
            {
                // Null by default, so OkCancelFillContent, OnPreRender and DescribeComponent skip
                // the Checked row. A subclass enables it by returning a control.
                return null;
            }
        }

        /// <summary>
        /// Is popup attached to some button
        /// </summary>
        protected override bool AttachedToButton
        {
            get
            {
                // Overrides the base value with false.
                return false;
            }
        }

        /// <summary>
        /// Default title
        /// </summary>
        protected override string DefaultTitle
        {
            // This fixed string is overridden from the base class. The per-type heading shown in
            // the content comes from InputTitle instead.
            get { return "Input properties"; }
        }

        /// <summary>
        /// Title of input
        /// </summary>
        protected abstract string InputTitle
        {
            get;
        }


        /// <summary>
        /// Type of input
        /// </summary>
        public abstract string InputType
        {
            get;
        }


        /// <summary>
        /// Default width
        /// </summary>
        protected virtual int DefaultWidth
        {
            // -1 is sent to the client as defaultWidth unless a subclass overrides it. What the
            // script does with it is handled there.
            get { return -1; }
        }

        /// <summary>
        /// Default height
        /// </summary>
        protected virtual int DefaultHeight
        {
            get { return -1; }
        }

        /// <summary>
        /// Default value
        /// </summary>
        protected virtual string DefaultValue
        {
            // Empty unless overridden. For example, the button popup returns "Button", which
            // reaches the client as defaultValue.
            get { return ""; }
        }



		/// <summary>
        /// Fills content
        /// </summary>
		protected override void OkCancelFillContent()
		{
			// Builds the whole form and adds it to Content as a single table. Every optional row
			// depends on its control property being non-null, checked in a fixed order: width,
			// height, tooltip, CSS, then ID, name, value, checked.
			Table content = new Table();
            content.Attributes.Add("cellspacing", "0");
            content.Attributes.Add("cellpadding", "2");

            HtmlGenericControl label;

			TableRow tr = new TableRow();
			content.Rows.Add(tr);

			TableCell td = new TableCell();
			tr.Cells.Add(td);
			td.HorizontalAlign = HorizontalAlign.Left;
			td.VerticalAlign = VerticalAlign.Top;
			// Spans both cells of the next row, so the title sits over the style and attributes
			// columns.
			td.ColumnSpan = 2;

			label = new HtmlGenericControl("span");
			label.Attributes.Add("class", "name");
			td.Controls.Add(label);
			// Shows the subclass-supplied InputTitle, for example the result of GetField("Button",
			// "Button") for buttons.
			label.Controls.Add(new LiteralControl(InputTitle));

			// Runs after the earlier settings, so the title cell is left-aligned and vertically
			// middle, replacing the Top set above.
			td.HorizontalAlign = HorizontalAlign.Left;
			td.VerticalAlign = VerticalAlign.Middle;

            //style row
			tr = new TableRow();
			// This second outer row holds two cells: the style table built here and the attributes
			// table added further down.
			content.Rows.Add(tr);

			td = new TableCell();
			tr.Cells.Add(td);
			td.HorizontalAlign = HorizontalAlign.Left;
			td.VerticalAlign = VerticalAlign.Top;

			// Nesting separate tables keeps each column's label and input cells aligned on their
			// own, whatever the number of rows on the other side.
			Table cssTable = new Table();
            cssTable.Attributes.Add("cellspacing", "0");
            cssTable.Attributes.Add("cellpadding", "2");
			td.Controls.Add(cssTable);

			TableRow cssTR;
			TableCell cssTD;

			// Each block below adds a label cell with "text: " and a nowrap input cell. nowrap
			// keeps an input and its unit suffix on one line.
			if (InputWidth != null)
			{
				cssTR = new TableRow();
				cssTable.Rows.Add(cssTR);

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				label = new HtmlGenericControl("span");
				cssTD.Controls.Add(label);
				label.Controls.Add(new LiteralControl(GetField("Width", "Width")));
				cssTD.Controls.Add(new LiteralControl(": "));
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;
                cssTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				InputWidth.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				cssTD.Controls.Add(InputWidth);
				// Shows the unit so users type a bare number. At most four characters fit before
				// it.
				cssTD.Controls.Add(new LiteralControl("px"));
			}

			if (InputHeight != null)
			{
				cssTR = new TableRow();
				cssTable.Rows.Add(cssTR);

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				label = new HtmlGenericControl("span");
				cssTD.Controls.Add(label);
                label.Controls.Add(new LiteralControl(GetField("Height", "Height")));
				cssTD.Controls.Add(new LiteralControl(": "));
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;
                cssTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				InputHeight.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				cssTD.Controls.Add(InputHeight);
				cssTD.Controls.Add(new LiteralControl("px"));
			}

			// The tooltip row has no unit suffix, unlike width and height.
			if (Title != null)
			{
				cssTR = new TableRow();
				cssTable.Rows.Add(cssTR);

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				label = new HtmlGenericControl("span");
				cssTD.Controls.Add(label);
				// The two GetField arguments differ in case here, unlike the other labels.
				label.Controls.Add(new LiteralControl(GetField("Tooltip", "ToolTip")));
				cssTD.Controls.Add(new LiteralControl(": "));
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;
                cssTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				Title.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				cssTD.Controls.Add(Title);
			}

			// The CSS class row is the last one in the style column.
			if (ElementCSS != null)
			{
				cssTR = new TableRow();
				cssTable.Rows.Add(cssTR);

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				label = new HtmlGenericControl("span");
				cssTD.Controls.Add(label);
				label.Controls.Add(new LiteralControl(GetField("CSS", "CSS class")));
				cssTD.Controls.Add(new LiteralControl(": "));
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;

				cssTD = new TableCell();
				cssTR.Cells.Add(cssTD);
				cssTD.HorizontalAlign = HorizontalAlign.Left;
				cssTD.VerticalAlign = VerticalAlign.Middle;
                cssTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				ElementCSS.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				cssTD.Controls.Add(ElementCSS);
			}

            //attributes cell
			td = new TableCell();
			// This second cell goes on the same outer row as the style cell, to its right.
			tr.Cells.Add(td);
			td.HorizontalAlign = HorizontalAlign.Left;
			td.VerticalAlign = VerticalAlign.Top;

			Table attributesTable = new Table();
            attributesTable.Attributes.Add("cellspacing", "0");
            attributesTable.Attributes.Add("cellpadding", "2");
			td.Controls.Add(attributesTable);

			TableRow attributesTR;
			TableCell attributesTD;

			// These rows match the style column's pattern, with labels from GetField.
			if (ElementID != null)
			{
				attributesTR = new TableRow();
				attributesTable.Rows.Add(attributesTR);

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				label = new HtmlGenericControl("span");
				attributesTD.Controls.Add(label);
				label.Controls.Add(new LiteralControl(GetField("ID", "ID")));
				attributesTD.Controls.Add(new LiteralControl(": "));
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;
                attributesTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				ElementID.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				attributesTD.Controls.Add(ElementID);
			}

			if (InputName != null)
			{
				attributesTR = new TableRow();
				attributesTable.Rows.Add(attributesTR);

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				label = new HtmlGenericControl("span");
				attributesTD.Controls.Add(label);
				label.Controls.Add(new LiteralControl(GetField("Name", "Name")));
				attributesTD.Controls.Add(new LiteralControl(": "));
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;
                attributesTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				InputName.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				attributesTD.Controls.Add(InputName);
			}

			// This row edits the raw input element, which was given its own width and maxlength
			// when it was created.
			if (InputValue != null)
			{
				attributesTR = new TableRow();
				attributesTable.Rows.Add(attributesTR);

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				label = new HtmlGenericControl("span");
				attributesTD.Controls.Add(label);
				label.Controls.Add(new LiteralControl(GetField("Value", "Value")));
				attributesTD.Controls.Add(new LiteralControl(": "));
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;
                attributesTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				InputValue.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				attributesTD.Controls.Add(InputValue);
			}

			// Reached only when a subclass supplies a checkbox, as CheckBoxProperties does.
			if (InputCheckbox != null)
			{
				attributesTR = new TableRow();
				attributesTable.Rows.Add(attributesTR);

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				label = new HtmlGenericControl("span");
				attributesTD.Controls.Add(label);
				label.Controls.Add(new LiteralControl(GetField("Checked", "Checked")));
				attributesTD.Controls.Add(new LiteralControl(": "));
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;

				attributesTD = new TableCell();
				attributesTR.Cells.Add(attributesTD);
				attributesTD.HorizontalAlign = HorizontalAlign.Left;
				attributesTD.VerticalAlign = VerticalAlign.Middle;
                attributesTD.Style[System.Web.UI.HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				InputCheckbox.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				attributesTD.Controls.Add(InputCheckbox);
			}


			// The title row and both columns go into Content together as one table.
			Content.Add(content);
		}


		/// <summary>
		/// On PreRender
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			// Reading ClientID on each existing control makes ASP.NET ensure it has an ID before
			// base prerendering. The value read is not otherwise used here.
			if (ElementID != null)
			{
				string cmp = ElementID.ClientID;
			}
			if (ElementCSS != null)
			{
				string cmp = ElementCSS.ClientID;
			}
			if (Title != null)
			{
				string cmp = Title.ClientID;
			}
			if (InputWidth != null)
			{
				string cmp = InputWidth.ClientID;
			}
			if (InputHeight != null)
			{
				string cmp = InputHeight.ClientID;
			}
			if (InputName != null)
			{
				string cmp = InputName.ClientID;
			}
			if (InputValue != null)
			{
				string cmp = InputValue.ClientID;
			}
			if (InputCheckbox != null)
			{
				string cmp = InputCheckbox.ClientID;
			}

			// The base call comes after every editor has been touched.
			base.OnPreRender(e);
		}

		/// <summary>
        /// Adds properties and fields to javascript class
        /// </summary>
        /// <param name="descriptor">JS descriptor</param>
		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor)
		{
			//Adding of fields.
			if (ElementID != null && ElementID.ClientID.Length > 0)
			{
				// Each registration pairs a client-side field name with a control, but only when
				// the control exists and has a non-empty ClientID. Names used here are ID, CSS,
				// tooltip, width, height, name, value and checkbox.
				RegisteredFields.Add(new RegisteredField("ID", ElementID));
			}

			if (ElementCSS != null && ElementCSS.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("CSS", ElementCSS));
			}

			if (Title != null && Title.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("tooltip", Title));
			}

			if (InputWidth != null && InputWidth.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("width", InputWidth));
			}

			if (InputHeight != null && InputHeight.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("height", InputHeight));
			}

			if (InputName != null && InputName.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("name", InputName));
			}

			if (InputValue != null && InputValue.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("value", InputValue));
			}

			// Skipped in the base class because InputCheckbox returns null unless it is
			// overridden.
			if (InputCheckbox != null && InputCheckbox.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("checkbox", InputCheckbox));
			}



			// Type and default values come from the subclass overrides. For a checkbox this sends
			// "checkbox", -1, -1 and an empty string.
			descriptor.AddProperty("inputType", InputType);
			descriptor.AddProperty("defaultWidth", DefaultWidth);
			descriptor.AddProperty("defaultHeight", DefaultHeight);
			descriptor.AddProperty("defaultValue", DefaultValue);

			// Fields are registered and properties added before the base call.
			base.DescribeComponent(descriptor);
		}
	}
}
