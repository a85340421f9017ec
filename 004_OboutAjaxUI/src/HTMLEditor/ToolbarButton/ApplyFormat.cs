/*
 * Defines a one-click Design-mode toolbar button whose click behaviour comes from MethodButton and
 * its client script. The server side only sets its tooltip, fixed number and image base name.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Web.UI;

#endregion

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	/// <summary>
	/// MethodButton which applies format from clipboard to selected content
	/// </summary>
	[RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.ApplyFormat",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	[ButtonsList(true)]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class ApplyFormat : MethodButton
	{
		#region Overriden properties

		#region DefaultToolTip

		/// <seealso cref="MethodButton.DefaultToolTip"/>
		public override string DefaultToolTip
		{
			get
			{
				return "Apply format";
			}
		}
		#endregion

		#region NumberInGlobal

		/// <seealso cref="M:ImageButton.NumberInGlobal"/>
		protected override int NumberInGlobal
		{
			get
			{
				return 7;
			}
		}
		#endregion

		#endregion

		#region Overriden methods

		#region OnPreRender

		/// <seealso cref="ImageButton.OnPreRender"/>
		protected override void OnPreRender(EventArgs e)
		{
			// Passes the image base name to RegisterButtonImages before the base pre-render step
			// runs, the same pattern used by Bold, BackColorClear and BulletedList.
			RegisterButtonImages("ed_brush");
			base.OnPreRender(e);
		}
		#endregion

		#endregion
	}
}
