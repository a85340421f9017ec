/*
 * Declares a method toolbar button whose default tool tip is "Copy format" and whose
 * NumberInGlobal is fixed at 19. At pre-render it registers its images under the "ed_pipette" base
 * name, then lets the base class continue.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {

	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// allow user to copy formatting
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[RequiredScript( typeof(CommonToolkitScripts) )]
    [ButtonsList(true)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.GetFormat", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class GetFormat : MethodButton
	{
		#region implement abstract properties
		public override string DefaultToolTip
		{
			get
			{ 
				return "Copy format"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 19; }
		}
		#endregion
		
		/// <summary>
		/// Runs on every request before rendering. The base image name is the only value this
		/// button passes in, so changing it changes which images are registered.
		/// </summary>
		protected override void OnPreRender ( System.EventArgs e )
		{
			RegisterButtonImages("ed_pipette");
			base.OnPreRender(e);
		}
	}
	#endregion
}
