/*
 * Groups three fore-color toolbar buttons into one ButtonsGroup. The constructor fills the Buttons
 * collection in a fixed order: the fixed-color button, then a selector linked to it by ID, then
 * the clear button.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {

	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
    using System.Web;

	#region Html 
	
	[ButtonsList(true)]
	public class ForeColorGroup : ButtonsGroup {
		#region members
		
		#region Html 
		
		/// <summary>
		/// Returns the base collection unchanged. The attributes hide it from the property grid,
		/// designer serialization and IntelliSense, so the buttons added in the constructor are not
		/// written out as markup.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PersistenceMode ( PersistenceMode.Attribute )]
        [EditorBrowsable(EditorBrowsableState.Never)]
		[NotifyParentProperty(false)]
        public override Collection<CommonButton> Buttons
		{
			get
			{
				return base.Buttons;
			}
		}
		#endregion
		
		#endregion

		/// <summary>
		/// this constructor doesn't require any parameter
		/// </summary>
		public ForeColorGroup()
		{
            FixedForeColor _fixedForeColor = new FixedForeColor();
			// The ID is set before the selector is built, because the selector copies it into
			// FixedColorButtonID when it is created.
			_fixedForeColor.ID = "FixedForeColor";
			Buttons.Add( _fixedForeColor );
            Buttons.Add(new ForeColorSelector { FixedColorButtonID = _fixedForeColor.ID });
			Buttons.Add( new ForeColorClear() );
		}
		
		#endregion
	}
}
