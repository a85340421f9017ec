/*
 * Defines a one-click Design-mode button for clearing background color, with its tooltip, fixed
 * number and image base name. It is marked ButtonsList(false) and is placed by BackColorGroup
 * instead, which adds it last after the fixed-color and selector buttons.
 */
#region Using directives

using System;
using System.ComponentModel;

using System.Web.UI;
using Obout.Ajax.UI.HTMLEditor.Popups;

#endregion

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	/// <summary>
	/// MethodButton which clears (resets) background color
	/// </summary>
	[ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.BackColorClear",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ButtonsList(false)]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class BackColorClear : MethodButton
	{
		#region Overriden properties

		#region DefaultToolTip

		/// <seealso cref="MethodButton.DefaultToolTip"/>
		public override string DefaultToolTip
		{
			get
			{
				return "Clear background color";
			}
		}
		#endregion

		#region NumberInGlobal
        
		/// <seealso cref="M:ImageButton.NumberInGlobal"/>
        protected override int NumberInGlobal
        {
            get
            {
                return 8;
            }
        }
        #endregion

		#endregion

		#region Overriden methods

		#region OnPreRender

		/// <seealso cref="ImageButton.OnPreRender"/>
		protected override void OnPreRender(EventArgs e)
		{
			// Registers images under this base name before delegating to the base pre-render, the
			// same order used by the other MethodButton subclasses here.
			RegisterButtonImages("ed_color_bg_clear");
			base.OnPreRender(e);
		}
		#endregion

		#endregion
	}
}
