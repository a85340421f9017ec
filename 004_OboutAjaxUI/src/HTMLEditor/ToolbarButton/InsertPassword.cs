/*
 * Password-field variant of InsertInput. RelatedPopup creates a PasswordProperties popup on first
 * read, and the base class reads that popup's InputType and sends it to the client. The button's
 * images use the "ed_InsertPassword" base name.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Obout.Ajax.UI.HTMLEditor;
	using Obout.Ajax.UI.HTMLEditor.Popups;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// insert a password element at the cursor position
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
    [ButtonsList(true)]
	public class InsertPassword : InsertInput
	{
		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null 
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert/Edit Password field"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 36; }
		}
		#endregion
		
		#region new methods
		public override Popup RelatedPopup
		{
			get
			{
				// The popup is created only while the base holds none. Because
				// InsertInput.InputType reads this property, describing the component is enough to
				// create the popup.
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new Popups.PasswordProperties();
				}
				return base.RelatedPopup;
			}
		}
		
		protected override string BaseImageName
		{
			get
			{
				return "ed_InsertPassword";
			}
		}
		#endregion
	}
	#endregion
}
