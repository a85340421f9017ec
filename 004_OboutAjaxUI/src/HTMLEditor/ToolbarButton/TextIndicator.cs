/*
 * A toolbar box that shows the sample text "Aa" in a one-cell table styled with the
 * "textindicator" CSS class, and is active only in design mode. CreateChildControls builds that
 * table into Content and stores its cell, which DescribeComponent then hands to the client
 * component as "innerCell". The control's own style comes from a nested Style subclass that adds a
 * text cursor and floats the box according to the current UI culture's reading direction.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obout.Ajax.UI.HTMLEditor.ToolbarButton;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [
    ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.TextIndicator", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    RequiredScript(typeof(CommonToolkitScripts)),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxItem(false)
    ]
    public class TextIndicator : BoxButton
    {
        /// <summary>
        /// Assigned only in CreateChildControls; DescribeComponent reads its ClientID, so it is
        /// null until child controls have been created.
        /// </summary>
        private TableCell cell;

        /// <summary>
        /// Sealed and built anew on each read, so derived classes and callers cannot change the
        /// active modes; adding to the returned collection has no lasting effect.
        /// </summary>
        public sealed override Collection<ActiveModeType> ActiveModes
        {
            get
            {
                return new Collection<ActiveModeType>() { ActiveModeType.Design };
            }
        }

        /// <summary>
        /// Serialization of the ids is requested whenever ActiveModesIds is any string other than
        /// "0".
        /// </summary>
        protected override bool DoooSerializeActiveModesIds()
        {
            return ActiveModesIds != "0";
        }

        public override string DefaultToolTip
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// A zero-spacing, zero-margin, full-height table centres the letters vertically and
        /// horizontally; it is added to Content before base.CreateChildControls runs.
        /// </summary>
        protected override void CreateChildControls()
        {
            Table t = new Table();
            t.Attributes.Add("cellspacing", "0");
            t.Attributes.Add("cellpadding", "0");
            t.Style[HtmlTextWriterStyle.Margin] = "0px";
            t.Style[HtmlTextWriterStyle.Padding] = "0px";
            t.Style[HtmlTextWriterStyle.Height] = "100%";

            TableRow r = new TableRow();
            t.Rows.Add(r);

            cell = new TableCell();
            r.Cells.Add(cell);

            cell.VerticalAlign = VerticalAlign.Middle;
            cell.HorizontalAlign = HorizontalAlign.Center;
            cell.CssClass = "textindicator";
            cell.Controls.Add(new LiteralControl("Aa"));
            cell.ID = "letters";

            Content.Add(t);

            base.CreateChildControls();
        }

        /// <summary>
        /// Padding is reapplied here on every render, so any padding set earlier on Style is
        /// replaced by 1px.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            this.Style[HtmlTextWriterStyle.Padding] = "1px";
            base.OnPreRender(e);
        }

        /// <summary>
        /// Content is emptied before the designer rebuild, so it starts from an empty list.
        /// </summary>
        internal override void CreateChilds(DesignerWithMapPath designer)
        {
            this.Content.Clear();
            base.CreateChilds(designer);
        }

        /// <summary>
        /// Needs the cell created by CreateChildControls; the client receives it under the name
        /// "innerCell".
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            descriptor.AddElementProperty("innerCell", this.cell.ClientID);
            base.DescribeComponent(descriptor);
        }

        /// <summary>
        /// Wraps the control's ViewState, so values set through Style persist with the control, and
        /// adds fixed attributes after the base ones.
        /// </summary>
        private sealed class TextIndicatorStyle : Style
        {
            public TextIndicatorStyle(StateBag state)
                : base(state)
            {
            }

            protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver)
            {
                base.FillStyleAttributes(attributes, urlResolver);
                attributes.Add("cursor", "text");
                // In a right-to-left culture the box floats left with a right margin; otherwise it
                // floats right with a left margin, so the 2px gap always faces the neighbouring
                // content.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
                {
                    attributes.Add("float", "left");
                    attributes.Add("margin-right", "2px");
                }
                else
                {
                    attributes.Add("float", "right");
                    attributes.Add("margin-left", "2px");
                }
            }
        }

        /// <summary>
        /// Replaces the default style object so the extra CSS from TextIndicatorStyle is rendered.
        /// </summary>
        protected override Style CreateControlStyle()
        {
            TextIndicatorStyle style = new TextIndicatorStyle(this.ViewState);
            return style;
        }
    }
}
