/*
 * Renders a read-only counter box as a BoxButton. CreateChildControls builds a one-row table that
 * holds a label taken from resources and a read-only text input, then adds the table to Content.
 * Pre-render writes the input's client ID, and DescribeComponent passes that ID to the client
 * component, so both need CreateChildControls to have run first. The control keeps itself to
 * Design mode, and its style comes from a private Style subclass backed by ViewState.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Threading;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.PlainTextCounter", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
	[ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class PlainTextCounter : BoxButton
    {
        /// <summary>
        /// This is assigned only in CreateChildControls and read later by OnPreRender and
        /// DescribeComponent.
        /// </summary>
        private HtmlGenericControl input;
		
		public PlainTextCounter()
        {
        }

        /// <summary>
        /// A new collection holding only Design is built on every read, so changes made to a
        /// returned collection are not kept.
        /// </summary>
        public sealed override Collection<ActiveModeType> ActiveModes
        {
            get
            {
                return new Collection<ActiveModeType>() { ActiveModeType.Design };
                
            }
        }

        /// <summary>
        /// Active-mode IDs are serialised only when they differ from "0".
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

		protected override void CreateChildControls()
        {
            // Direction is set only outside design time. It is rtl when a language resource was
            // found and the current UI culture is right-to-left, and ltr in every other case.
            if (!IsDesign)
            {
                if (_rm.LanguageFound && Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
                {
                    Style[HtmlTextWriterStyle.Direction] = "rtl";
                }
                else {
                    Style[HtmlTextWriterStyle.Direction] = "ltr";
                }
            
            }
			Table t1 = new Table();
            t1.Attributes.Add("cellspacing","0");
            t1.Attributes.Add("cellpadding","0");
            t1.Style[HtmlTextWriterStyle.Margin] = "0px";
            t1.Style[HtmlTextWriterStyle.Padding] = "0px";
            t1.Style[HtmlTextWriterStyle.Height] = "100%";

            t1.Style[HtmlTextWriterStyle.BackgroundColor] = "transparent";

            TableRow r1 = new TableRow();
            t1.Rows.Add(r1);

            TableCell c1 = new TableCell();
            r1.Cells.Add(c1);
            c1.VerticalAlign = VerticalAlign.Middle;
            c1.HorizontalAlign = HorizontalAlign.Center;
            c1.Style[HtmlTextWriterStyle.BackgroundColor] = "transparent";
            c1.CssClass = "counterlabel";
			// The first cell shows the label text looked up with the keys "Label" and "Text".
			c1.Controls.Add(new LiteralControl(GetFromResource("Label", "Text")));

            c1 = new TableCell();
            r1.Cells.Add(c1);
            c1.VerticalAlign = VerticalAlign.Middle;
            c1.HorizontalAlign = HorizontalAlign.Center;
            c1.Style[HtmlTextWriterStyle.BackgroundColor] = "transparent";

            input = new HtmlGenericControl("input");
            // The 3px gap uses the same right-to-left test as the direction above: a right margin
            // when the test holds, a left margin otherwise.
            if (_rm.LanguageFound && Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                input.Style[HtmlTextWriterStyle.MarginRight] = "3px";
            }
            else {

                input.Style[HtmlTextWriterStyle.MarginLeft] = "3px";
            }
            input.Attributes.Add("type", "text");
            input.Attributes.Add("readonly", "readonly");
            input.Attributes.Add("class", "counterinput");
            c1.Controls.Add(input);

            Content.Add(t1);
            base.CreateChildControls();
        }

        #region PlainTextCounterStyle inner class
        /// <summary>
        /// This style is backed by the control's ViewState and adds a text cursor, a transparent
        /// background and a float after the base attributes.
        /// </summary>
        private sealed class PlainTextCounterStyle : Style
        {
            public PlainTextCounterStyle(StateBag state)
                : base(state) { }

            protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver)
            {
                base.FillStyleAttributes(attributes, urlResolver);
                attributes.Add("cursor", "text");
                attributes.Add("background-color", "transparent");
                // This float tests only the UI culture, not whether a language resource was found.
                // It gives left for right-to-left cultures and right otherwise.
                attributes.Add("float", Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? "left" : "right");
            }
        }
        #endregion

        /// <summary>
        /// Fires PreRender event of the control
        /// </summary>
        /// <param name="e">EventArgs</param>
		protected override void OnPreRender(EventArgs e)
        {
			// The ClientID is written as an explicit id attribute, so the rendered input carries
			// the same ID that DescribeComponent hands to the client.
			if (input.ClientID.Length > 0) {
                input.Attributes.Add("id", input.ClientID);
            }
            Style[HtmlTextWriterStyle.Padding] = "1px";
			base.OnPreRender(e);
        }

        internal override void CreateChilds(DesignerWithMapPath designer) {
            // Content is emptied before the base class rebuilds children for the designer.
            Content.Clear();
            base.CreateChilds(designer);
        }
		
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // The client component receives the input element under the property name "input".
            descriptor.AddElementProperty("input", input.ClientID);
            base.DescribeComponent(descriptor);
        }
        
        protected override Style CreateControlStyle()
        {
            PlainTextCounterStyle _style = new PlainTextCounterStyle(ViewState);
            return _style;
        }

    }
}
