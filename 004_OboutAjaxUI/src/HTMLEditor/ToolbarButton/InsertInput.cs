/*
 * Abstract base for popup buttons that insert form input elements. InputType is read from the
 * related popup, and DescribeComponent passes it to the client component as "inputType" before the
 * base class adds its own properties.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Obout.Ajax.UI.HTMLEditor;
	using Obout.Ajax.UI.HTMLEditor.Popups;
	using Obout.Ajax.UI.HTMLEditor.ToolbarButton;
    using System.Web;

	#region Html 
	
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.InsertInput", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public abstract class InsertInput : OpenPopupButton
	{
		/// <summary>
		/// set the type of the field of the popup
		/// </summary>
		#region properties
		[Category ( "Appearance" )]
		public string InputType
		{
			get 
			{ 
				// The related popup must be an InputProperties for this to yield a type.
				// Subclasses create their popup on demand, so this read may be the one that builds
				// it.
				return (RelatedPopup as InputProperties).InputType;
			}
		}
		#endregion

		protected override void DescribeComponent ( ScriptComponentDescriptor descriptor )
		{
			descriptor.AddProperty ( "inputType", InputType );
			base.DescribeComponent(descriptor);
		}	
	}
	#endregion
}
