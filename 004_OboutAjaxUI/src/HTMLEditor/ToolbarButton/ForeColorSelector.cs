/*
 * Declares the fore-color variant of ColorSelector as a toolbar control whose client behavior
 * comes from the shared toolbar buttons script. It adds nothing to its base on the server side.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
    using System.Web;

	#region Server side 
	
	/// <summary>
	/// Summary description for ForeColorSelector
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
    [ButtonsList(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ForeColorSelector", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class ForeColorSelector : ColorSelector
    {
        public ForeColorSelector()
        {
            
        }
    }
	#endregion
}
