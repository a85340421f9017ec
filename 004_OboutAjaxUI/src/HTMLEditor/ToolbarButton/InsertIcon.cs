namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Obout.Ajax.UI.HTMLEditor.Popups;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// insert an icon from the library of icons set in the EditorComplete control
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ButtonsList(true)]
    [RequiredScript(typeof(OpenPopupButton))]
	public class InsertIcon : OpenPopupButton
	{
		public override Popup RelatedPopup
		{
			get
			{
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new Popups.Icons();
				}
				
				return base.RelatedPopup;
			}
		}

		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert predefined icon"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 32; }
		}

		protected override string BaseImageName
		{
			get{ return "ed_insertIcon"; }
		}
		#endregion
	}
	#endregion
}
