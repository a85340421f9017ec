/*
 * Declares a popup toolbar button for inserting or editing an image, with NumberInGlobal fixed at
 * 33. RelatedPopup creates an ImageProperties popup on first read, and OnPreRender registers
 * images under "ed_image" before the base class's pre-render.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Obout.Ajax.UI.HTMLEditor.Popups;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// insert an image at the cursor position
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ButtonsList(true)]
	public class InsertImage : OpenPopupButton
	{
		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null 
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert/Edit image"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 33; }
		}
		#endregion
		
		#region new methods
		public override Popup RelatedPopup
		{
			get
			{
				// The popup is created only while the base holds none; after that, the same
				// instance is returned on every read.
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new Popups.ImageProperties();
				}
				return base.RelatedPopup;
			}
		}
		#endregion

		protected override void OnPreRender ( System.EventArgs e )
		{
			RegisterButtonImages("ed_image");
			base.OnPreRender(e);
		}

	}
	#endregion
}
