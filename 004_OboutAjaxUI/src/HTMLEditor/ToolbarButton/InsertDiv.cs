namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Obout.Ajax.UI.HTMLEditor.Popups;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// Apply a class, Insert a div, Edit an element containing block level (div, p, ...)
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ButtonsList(true)]
	public class InsertDiv : OpenPopupButton
	{
		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null 
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert Div"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 26; }
		}
		#endregion

		#region new methods
		public override Popup RelatedPopup
		{
			get
			{
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new DivProperties();
				}
				return base.RelatedPopup;
			}
		}
		#endregion

		protected override void OnPreRender ( System.EventArgs e )
		{
			RegisterButtonImages("ed_InsertDiv");
			base.OnPreRender(e);
		}
	}
		#endregion
}
