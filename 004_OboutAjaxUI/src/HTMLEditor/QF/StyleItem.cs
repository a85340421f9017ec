/*
 * One style of the quick-formatting panel: the style's title shown with the style's declarations,
 * naming to its client the tag and class it applies.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.QF
{
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.QF.StyleItem", "Obout.Ajax.UI.HTMLEditor.QF.QuickFormatting.js")]
    public class StyleItem : ToolbarButton.BoxButton
    {
        public StyleItem()
        {
            CssClass = "oae_styleitem";
        }

        public string ElementTagName { get; set; }

        public string ClassName { get; set; }

        public string TitleName { get; set; }

        public string StylesString { get; set; }

        public override string DefaultToolTip
        {
            get { return ""; }
        }

        protected override void CreateChildControls()
        {
            HtmlGenericControl title = new HtmlGenericControl("span");
            if (!string.IsNullOrEmpty(StylesString))
                title.Attributes["style"] = StylesString;
            title.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(TitleName)));
            Content.Add(title);
            base.CreateChildControls();
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            descriptor.AddProperty("tagName", ElementTagName);
            descriptor.AddProperty("className", ClassName);
        }
    }
}
