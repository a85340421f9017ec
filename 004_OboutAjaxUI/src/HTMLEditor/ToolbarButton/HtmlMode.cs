namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// Summary description for ActiveMode
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.HtmlMode", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class HtmlMode : ModeButton
	{
		#region override properties
		/// <summary>
		/// the current mode; always Html
		/// </summary>
		[DefaultValue( ActiveModeType.Html )]
		public sealed override ActiveModeType ActiveMode
		{
			get { return ActiveModeType.Html; }
		}

		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "HTML text"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 20; }
		}
		#endregion
		
		protected override void OnPreRender ( System.EventArgs e )
		{
			RegisterButtonImages("ed_html");
			base.OnPreRender(e);
		}
	}
	
	#endregion
}
