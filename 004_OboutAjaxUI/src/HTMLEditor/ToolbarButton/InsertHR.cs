namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {

	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// insert an horizontal rule at the cursor position
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ButtonsList(true)]
	[RequiredScript( typeof(CommonToolkitScripts) )]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.InsertHR", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class InsertHR : MethodButton
	{
		#region implement abstract property
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null 
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert horizontal rule"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 31; }
		}
		#endregion
		
		protected override void OnPreRender ( System.EventArgs e )
		{
			RegisterButtonImages("ed_rule");
			base.OnPreRender(e);
		}
	}
	#endregion
}
