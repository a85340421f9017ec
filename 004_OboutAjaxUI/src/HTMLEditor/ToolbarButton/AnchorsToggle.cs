/*
 * Defines a Design-mode toggle button for anchor indication that differs from Bold only in its
 * tooltip, its fixed number and how it supplies its image name.
 */
#region Using directives

using System.ComponentModel;
using System.Web.UI;

#endregion

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	/// <summary>
	/// ToggleButton which switches 'Anchors indication' mode
	/// </summary>
	[RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.AnchorsToggle",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	[ButtonsList(true)]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	[PersistChildren(false)]
	public class AnchorsToggle : ToggleButton
	{
		#region Overriden properties

		#region DefaultToolTip

		/// <seealso cref="M:ToggleButton.DefaultToolTip"/>
		public override string DefaultToolTip
		{
			get
			{
				return "Toggle Anchors indication";
			}
		}
		#endregion

		#region NumberInGlobal

		/// <seealso cref="M:ImageButton.NumberInGlobal"/>
		protected override int NumberInGlobal
		{
			get
			{
				return 6;
			}
		}
		#endregion

		#region BaseImageName

		/// <seealso cref="M:ImageButton.BaseImageName"/>
		protected override string BaseImageName
		{
			get
			{
				// Supplies the image base name through the BaseImageName override instead of
				// calling RegisterButtonImages in OnPreRender as Bold does, so this class
				// registers no images directly.
				return "ed_format_anchors";
			}
		}
		#endregion

		#endregion

	}
}
