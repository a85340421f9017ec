/*
 * Defines the not-editable marking button on top of MethodButton, bound to its client type in the
 * shared toolbar-buttons script. Unlike most buttons here, it names its images through the
 * BaseImageName property instead of registering them in pre-render.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents MakeNotEditable button
    /// </summary>

    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.MakeNotEditable", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [System.Web.UI.ParseChildren(true)]
    [System.Web.UI.PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class MakeNotEditable : MethodButton
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Mark selection as not editable";
            }
        }

        protected override int NumberInGlobal
        {
            // This is a fixed value read by the base class; no other button in this set returns
            // 48.
            get { return 48; }
        }

        protected override string BaseImageName
        {
            get
            {
                return "ed_notEditable";
            }
        }
    }
}
