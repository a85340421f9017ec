/*
 * Defines a status image button whose default tool tip describes switching full screen on and off,
 * and which is available in Design, Html and Preview modes. ImageButton receives its base image
 * name and a fixed NumberInGlobal value. The button also swaps in a private Style subclass that
 * floats it to the trailing edge of the toolbar, according to the current UI culture's text
 * direction.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {

	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
    using System.Web;

	#region Html 
	[ParseChildren(true)]
	[PersistChildren(false)]
	[ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.FullScreen", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class FullScreen : ImageButton
	{
		#region implement abstract property
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				return "Switch FullScreen on/off"; 
			}
		}
		
		protected override string BaseImageName
		{
			get{ return "ed_fullscreen"; }
		}
		
		protected override int NumberInGlobal
		{
			get{ return 18; }
		}

		/// <seealso cref="CommonButton#IsStatus"/>
		protected override bool IsStatus
		{
			get
			{
				return true;
			}
		}
		#endregion
		#region implement abstract methode
		/// <seealso cref="Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton#ActiveModesIds"/>
		public sealed override Collection<ActiveModeType> ActiveModes
		{
			get
			{ 
				// A new collection is built on every read, so a caller that changes the returned
				// collection does not change the button's modes.
				return new Collection<ActiveModeType>{ActiveModeType.Design,ActiveModeType.Html,ActiveModeType.Preview}; 
			}
		}
		
		/// <returns>
		/// true if ActiveModesIds is different than "0;1;2"
		/// </returns>
		protected override bool DoooSerializeActiveModesIds()
		{
			// Returns false only when ActiveModesIds is exactly "0;1;2", so that value is not
			// serialized. Any other string is persisted.
			return (ActiveModesIds != "0;1;2");
		}
		
		#endregion
		
		#region overridden methods
		/// <summary>
		/// creates an instance of a custom Style class that will overwrite the one from the ImageButton
		/// </summary>
		protected override Style CreateControlStyle()
		{
            // The style is backed by the control's ViewState, so its values travel with the
            // control's state in the same way as the standard style.
            FullScreenStyle style = new FullScreenStyle(ViewState);
			return style;
		}
		
		#endregion
		
		private sealed class FullScreenStyle : Style
		{
			public FullScreenStyle (StateBag state) : base(state){}
			
			protected override void FillStyleAttributes ( CssStyleCollection attributes, System.Web.UI.IUrlResolutionService urlResolver )
			{
				base.FillStyleAttributes ( attributes, urlResolver );
				// Floats left in a right-to-left UI culture and right otherwise, which in both
				// cases is the trailing side of the toolbar.
				attributes.Add ( "float", 
					(System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? "left" : "right"));
			}
		}
	}
	#endregion
}
