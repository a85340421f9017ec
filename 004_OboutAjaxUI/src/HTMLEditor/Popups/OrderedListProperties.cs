/*
 * Builds the server side of the list properties dialog: a table with a Start box and a Type
 * select, both created on first read and cached. OkCancelFillContent lays them out, OnPreRender
 * forces their client IDs, and DescribeComponent registers them and passes ListTagName to the
 * descriptor as tagName. Each piece is virtual and checked for null, so a subclass such as
 * BulletedListProperties can replace the type list, drop Start by returning null, or change the
 * tag.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ToolboxItem(false), ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.OrderedListProperties", "Obout.Ajax.UI.HTMLEditor.Popups.OrderedListProperties.js")]
    public class OrderedListProperties : OkCancelPopup
    {
        #region Components

        HtmlSelect _ListType;
        TextBox _Start;
        
        #endregion

        #region Constructor

        public OrderedListProperties()
        {
        }

        #endregion

        #region Modified Properties

        /// <summary>
        /// The first item has an empty value, so choosing Not set yields an empty string; the
        /// others are CSS list-style-type keywords, so choosing Lower Roman, for example, yields
        /// lower-roman. The width also comes from GetField, with 200px as its third argument.
        /// </summary>
        protected virtual HtmlSelect ListType
        {
            get
            {
                if (_ListType == null)
                {
                    _ListType = new HtmlSelect();

                    _ListType.Style["width"] = GetField("ListType", "FieldWidth", "200px");

                    _ListType.Items.Add(new ListItem(GetField("ListType", "NotSet", "Not set"), ""));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "Decimal", "Decimal (1, 2, 3, etc.)"), "decimal"));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "ZeroDecimal", "Zero Decimal (01, 02, 03, etc.)"), "decimal-leading-zero"));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "LowerRoman", "Lower Roman (i, ii, iii, etc.)"), "lower-roman"));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "UpperRoman", "Upper Roman (I, II, III, etc.)"), "upper-roman"));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "LowerAlpha", "Lower Alpha (a, b, c, etc.)"), "lower-alpha"));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "UpperAlpha", "Upper Alpha (A, B, C, etc.)"), "upper-alpha"));
                }
                return _ListType;
            }
        }

        /// <summary>
        /// MaxLength 4 lets the browser accept at most four characters, such as 9999; only the
        /// length is limited here.
        /// </summary>
        protected virtual TextBox Start
        {
            get
            {
                if (_Start == null)
                {
                    _Start = new TextBox();
                    _Start.Style["width"] = "30px";
                    _Start.Style["height"] = "15px";

                    _Start.MaxLength = 4;
                }
                return _Start;
            }
        }

        /// <summary>
        /// Sent to the client as tagName by DescribeComponent; an override returning null leaves
        /// that property out.
        /// </summary>
        protected virtual string ListTagName
        {
            get { return "OL"; }
        }

        protected sealed override bool AttachedToButton
        {
            get
            {
                return false;
            }
        }

        protected override string DefaultTitle
        {
            get { return "Ordered List properties"; }
        }

        #endregion
        
        #region Operations

        /// <summary>
        /// Rows are added Start first, then Type, and each is skipped when its property is null.
        /// The finished table goes into Content only after both rows are in place.
        /// </summary>
        protected override void OkCancelFillContent()
        {
            Table t = new Table();

            t.Attributes.Add("cellspacing", "0");
            t.Attributes.Add("cellpadding", "2");

            HtmlGenericControl t3;
            TableRow r;
            TableCell c;

            if (Start != null)
            {
                r = new TableRow();
                t.Rows.Add(r);

                t3 = new HtmlGenericControl("span");

                c = new TableCell();
                r.Cells.Add(c);
                c.HorizontalAlign = HorizontalAlign.Left;
                c.Controls.Add(t3);

                t3.Controls.Add(new LiteralControl(GetField("Start", "Start")));
                c.Controls.Add(new LiteralControl(":"));

                c = new TableCell();
                r.Cells.Add(c);
                c.HorizontalAlign = HorizontalAlign.Left;
                c.Controls.Add(Start);
            }

            if (ListType != null)
            {
                r = new TableRow();
                t.Rows.Add(r);

                t3 = new HtmlGenericControl("span");

                c = new TableCell();
                r.Cells.Add(c);
                c.HorizontalAlign = HorizontalAlign.Left;
                c.Controls.Add(t3);

                t3.Controls.Add(new LiteralControl(GetField("ListType", "Type")));
                c.Controls.Add(new LiteralControl(":"));

                c = new TableCell();
                r.Cells.Add(c);
                c.HorizontalAlign = HorizontalAlign.Left;
                c.Controls.Add(ListType);
            }

            Content.Add(t);
        }

        /// <summary>
        /// The values are discarded. Reading ClientID makes ASP.NET assign an automatic ID to a
        /// control in the tree without one, so the ClientID length checks in DescribeComponent
        /// pass.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (ListType != null)
            {
                string f1 = ListType.ClientID;
            }
            if (Start != null)
            {
                string f2 = Start.ClientID;
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// Registers listType and start when they are present and have a non-empty ClientID, and
        /// adds tagName (OL here, UL in the bulleted subclass). All of this happens before
        /// base.DescribeComponent runs.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            if (ListType != null && ListType.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("listType", ListType));
            }
            if (Start != null && Start.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("start", Start));
            }
            if (ListTagName != null)
            {
                descriptor.AddProperty("tagName", ListTagName);
            }

            base.DescribeComponent(descriptor);
        }

        #endregion
    }
}
