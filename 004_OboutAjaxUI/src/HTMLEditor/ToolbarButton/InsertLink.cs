/*
 * Declares a popup toolbar button for inserting or editing a URL link, with NumberInGlobal fixed
 * at 34. RelatedPopup creates a LinkProperties popup on first read and reuses it. OnPreRender
 * registers images under "ed_link", and the client side comes from the shared toolbar buttons
 * script.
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
	/// insert a link to an external URL at the cursor position
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
    [ButtonsList(true)]
    [RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.InsertLink", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class InsertLink : OpenPopupButton
	{
		#region implement abstract property
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null 
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Insert/Edit URL link"; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 34; }
		}
		#endregion
		
		#region new methods
		public override Popup RelatedPopup
		{
			get
			{
				// A LinkProperties popup is built only when the base has none, so a popup set
				// earlier through the base is kept.
				if ( base.RelatedPopup == null )
				{
					base.RelatedPopup = new Popups.LinkProperties();
				}
				return base.RelatedPopup;
			}
		}
		#endregion

		protected override void OnPreRender ( System.EventArgs e )
		{
			// Images are registered on every pre-render, before the base pre-render runs.
			RegisterButtonImages("ed_link");
			base.OnPreRender(e);
		}
	}
	#endregion
}
