#region Using directives

using System.Web.UI;
using System.ComponentModel;

#endregion

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	/// <summary>
	/// ColorButton which is used to select background color
	/// </summary>
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.BackColorSelector",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	[ButtonsList(false)]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class BackColorSelector : ColorSelector
    {
    }
}
