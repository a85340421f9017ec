/*
 * Declares a method toolbar button with "Increase Indent" as its default tool tip and a
 * NumberInGlobal of 22. Its images are registered under "ed_indent_more" during pre-render, before
 * the base pre-render runs. Its client side comes from the shared toolbar buttons script.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web;

    #region Html

    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.IncreaseIndent", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class IncreaseIndent : MethodButton
    {
        #region implement abstract properties
        /// <summary>
        /// default tool tip used in case of ToolTip/Label == null 
        /// </summary>
        public override string DefaultToolTip
        {
            get
            {
                return "Increase Indent";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 22; }
        }
        #endregion

        protected override void OnPreRender(System.EventArgs e)
        {
            RegisterButtonImages("ed_indent_more");
            base.OnPreRender(e);
        }
    }
    #endregion
}
