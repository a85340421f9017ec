/*
 * Declares a popup toolbar button whose default tool tip is "Import document" and whose base image
 * name is "ed_importDocument". RelatedPopup creates an ImportDocumentPopup on first read and
 * returns the stored instance after that.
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
	/// Import a Word/Excel document
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ButtonsList(true)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ImportDocument", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class ImportDocument : OpenPopupButton
	{
		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Import document"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 21; }
		}
		#endregion

		#region new methods
		public override Popup RelatedPopup
		{
			get
			{
				// The popup is created only when the base holds none, so a popup assigned earlier
				// through the base property is kept.
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new ImportDocumentPopup();
				}
				
				return base.RelatedPopup;
			}
		}
		
		protected override string BaseImageName
		{
			get
			{
				return "ed_importDocument";
			}
		}
		#endregion
	}
	#endregion
}
