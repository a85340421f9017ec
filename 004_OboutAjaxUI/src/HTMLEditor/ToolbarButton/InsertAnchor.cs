/*
 * Declares a popup toolbar button for inserting or editing an anchor, using the "ed_anchor" base
 * image name. RelatedPopup creates an AnchorProperties popup only when the base holds none and
 * then returns the base's popup, so a single instance serves every later read.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Obout.Ajax.UI.HTMLEditor.Popups;
    using System.Web;

	#region Html 
	
	/// <summary>
	/// insert a anchor at the cursor position
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ButtonsList(true)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.InsertAnchor", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class InsertAnchor : OpenPopupButton
	{
		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert/Edit anchor"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 23; }
		}
		#endregion
		
		#region new methods
		public override Popup RelatedPopup
		{
			get
			{
				// A null base popup is the only trigger for creation; a popup assigned through the
				// base beforehand prevents it.
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new Popups.AnchorProperties();
				}
				return base.RelatedPopup;
			}
		}
		
		protected override string BaseImageName
		{
			get
			{
				return "ed_anchor";
			}
		}
		#endregion
	}
	#endregion
}
