using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
#pragma warning disable 1591
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// This class implements the functionality for all the other popups that have a caller button that opens them within an iframe in HtmlEditor
    /// </summary>
    [RequiredScript(typeof(CommonToolkitScripts))]
    [System.Web.UI.PersistChildren(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PopupBGIButton", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ToolboxItem(false)]
    public class PopupBGIButton : PopupBoxButton
    {
        private HtmlGenericControl _textSpan;

        /// <summary>
        /// Constructor. 
        /// </summary>
        public PopupBGIButton()
            : base(System.Web.UI.HtmlTextWriterTag.Div)
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param tagname="tag">The tag that will be rendered by this control</param>
        public PopupBGIButton(System.Web.UI.HtmlTextWriterTag tag)
            : base(tag)
        {

        }

        /// <summary>
        /// The text that gets displayed in the button
        /// </summary>
        [DefaultValue("")]
        [Category("Appearance")]
        public virtual string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _text = "";
       
        /// <summary>
        /// Reference to the Span that contains the text in the button
        /// </summary>
        protected HtmlGenericControl TextSpan
        {
            get { return _textSpan; }
        }

        /// <summary>
        /// CreateChildControls implementation
        /// </summary>
        protected override void CreateChildControls()
        {
            _textSpan = new HtmlGenericControl("span");
            _textSpan.ID = "";
            Table table = new Table();
            table.Attributes.Add("cellspacing", "0");
            table.Attributes.Add("cellpadding", "0");
            TableRow tr = new TableRow();
            table.Rows.Add(tr);
            TableCell td = new TableCell();
            tr.Cells.Add(td);
            td.VerticalAlign = VerticalAlign.Middle;
            td.HorizontalAlign = HorizontalAlign.Center;
            td.CssClass = "oae_popup_bgibutton";
            LiteralControl LC = new LiteralControl(Text);
            _textSpan.Controls.Add(LC);
            td.Controls.Add(_textSpan);
            Content.Add(table);
            base.CreateChildControls();
        }

        /// <summary>
        /// OnPreRender Implementation. 
        /// </summary>
        /// <param tagname="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        /// <summary>
        /// Overrides the DescribeComponent method in order to set to the TextSpanId
        /// property expected by the client javascript side 
        /// </summary>
        /// <param tagname="descriptor"></param>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            descriptor.AddProperty("textSpanID", TextSpan.ClientID);
            base.DescribeComponent(descriptor);
        }
    }
}
#pragma warning restore 1591
