/*
 * A colour button for the text foreground colour, which registers the "ed_color_fg" images before
 * running the base pre-render step.
 */
using System;
using System.Web.UI;
using System.ComponentModel;


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	[ToolboxItem(false)]
	[ParseChildren(true)]
	[PersistChildren(false)]
	[ButtonsList(false)]
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ForeColor", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class ForeColor : ColorButton
	{
		protected override void OnPreRender(EventArgs e)
		{
			RegisterButtonImages("ed_color_fg");
			base.OnPreRender(e);
		}
	}
}
