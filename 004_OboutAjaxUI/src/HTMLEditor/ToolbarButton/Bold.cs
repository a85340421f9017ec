/*
 * Defines a two-state toolbar button that is enabled only in Design mode. It takes its client
 * behaviour from ToggleButton and supplies a tooltip, a fixed number and an image base name at
 * pre-render.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Web.UI;

#endregion


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	/// <summary>
	/// ToggleButton which switches ON/OFF bold format
	/// </summary>
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource(
		"Obout.Ajax.UI.HTMLEditor.ToolbarButton.Bold",
		"Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	[ButtonsList(true)]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class Bold : ToggleButton
	{
		#region Overriden properties

		#region DefaultToolTip

		/// <seealso cref="ToggleButton.DefaultToolTip"/>
		public override string DefaultToolTip
		{
			get
			{
				return "Bold";
			}
		}
		#endregion

		#region NumberInGlobal

		/// <seealso cref="M:ImageButton.NumberInGlobal"/>
		protected override int NumberInGlobal
		{
			get
			{
				// Fixed value reported to ImageButton. Each button class shown here returns a
				// different one: Bold 0, AnchorsToggle 6, ApplyFormat 7, BackColorClear 8,
				// BulletedList 9.
				return 0;
			}
		}
		#endregion

		#endregion

		#region Overriden methods

		#region OnPreRender

		/// <seealso cref="CommonButton.OnPreRender"/>
		protected override void OnPreRender(EventArgs e)
		{
			RegisterButtonImages("ed_format_bold");
			base.OnPreRender(e);
		}
		#endregion

		#endregion

	}
}
