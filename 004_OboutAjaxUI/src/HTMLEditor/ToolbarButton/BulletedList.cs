/*
 * Defines a one-click Design-mode toolbar button for bulleted lists that sets only its tooltip,
 * fixed number and image base name. The click behaviour is left to MethodButton and its client
 * script.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Web.UI;

#endregion

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	/// <summary>
	/// MethodButton which makes selected text as the bulleted list
	/// </summary>
	[RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.BulletedList",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	[ButtonsList(true)]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class BulletedList : MethodButton
	{
		#region Overriden properties

		#region DefaultToolTip

		/// <seealso cref="M:ImageButton.DefaultToolTip"/>
		public override string DefaultToolTip
		{
			get
			{
				return "Bulleted List";
			}
		}
		#endregion

		#region NumberInGlobal

		/// <seealso cref="M:ImageButton.NumberInGlobal"/>
		protected override int NumberInGlobal
		{
			get
			{
				return 9;
			}
		}
		#endregion

		#endregion

		#region Overriden methods

		#region OnPreRender

		/// <seealso cref="ImageButton.OnPreRender"/>
		protected override void OnPreRender(EventArgs e)
		{
			// Images are registered under this base name before the base pre-render runs, as in
			// ApplyFormat and BackColorClear.
			RegisterButtonImages("ed_list_bullet");
			base.OnPreRender(e);
		}
		#endregion
		#endregion

	}
}
