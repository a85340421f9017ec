/*
 * Renders a toolbar separator as an image button that is active only in Design mode. Its images
 * are registered under "ed_sep" at pre-render. CreateControlStyle substitutes a private Style that
 * makes the separator transparent and 13 pixels wide, gives it a text cursor and floats it toward
 * the leading edge for the current UI culture.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {

	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Web;
	
	#region Html 
	
	/// <summary>
	/// display a vertical separator
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[RequiredScript( typeof(CommonToolkitScripts) )]
	[ButtonsList(true)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.HorizontalSeparator", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class HorizontalSeparator : ImageButton
	{
		protected override void OnPreRender ( System.EventArgs e )
		{
			RegisterButtonImages("ed_sep");
			base.OnPreRender(e);
		}


		protected override Style CreateControlStyle()
		{
            HorizontalSeparatorStyle style = new HorizontalSeparatorStyle(ViewState);
			return style;
		}

		#region implement abstract methode
		/// <seealso cref="Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton#ActiveModesIds"/>
		public sealed override Collection<ActiveModeType> ActiveModes
		{
			get
			{ 
				// Design is the only mode listed, and a new collection is returned on every read.
				return new Collection<ActiveModeType>{ActiveModeType.Design}; 
			}
		}
		
		/// <returns>
		/// true if ActiveModesIds is different than "0"
		/// </returns>
		protected override bool DoooSerializeActiveModesIds()
		{
			// Returns true only when ActiveModesIds differs from "0", so the single-mode value "0"
			// is not serialized.
			return (ActiveModesIds != "0");
		}
		#endregion

		#region implement abstract properties
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{ 
				// Returns an empty tool tip rather than null.
				return ""; 
			}
		}
		
		protected override int NumberInGlobal
		{
			get{ return 4; }
		}
		#endregion
		
		private sealed class HorizontalSeparatorStyle : Style
		{
			public HorizontalSeparatorStyle (StateBag state) : base(state){}
			
			protected override void FillStyleAttributes ( CssStyleCollection attributes, System.Web.UI.IUrlResolutionService urlResolver )
			{
				base.FillStyleAttributes ( attributes, urlResolver );
				// These attributes are added after the base attributes have been filled from the
				// view-state-backed style.
				attributes.Add("background-color","transparent");
				attributes.Add("cursor","text");
				attributes.Add("width","13px");
				// Floats right in a right-to-left UI culture and left otherwise, which is the
				// opposite side from FullScreen and HtmlTextCounter.
				attributes.Add ( "float", 
					(System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? "right" : "left")); 
			}
		}
	}
	
	#endregion
}
