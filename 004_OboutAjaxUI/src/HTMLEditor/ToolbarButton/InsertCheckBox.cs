namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Obout.Ajax.UI.HTMLEditor;
	using Obout.Ajax.UI.HTMLEditor.Popups;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// insert a check box element at the cursor position
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ButtonsList(true)]
	public class InsertCheckBox : InsertInput
	{
		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null 
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert/Edit CheckBox"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 25; }
		}
		#endregion
		
		#region new methods
		public override Popup RelatedPopup
		{
			get
			{
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new Popups.CheckBoxProperties();
				}
				return base.RelatedPopup;
			}
		}
		
		protected override string BaseImageName
		{
			get
			{
				return "ed_InsertCheckBox";
			}
		}
		#endregion
	}
	#endregion
}
