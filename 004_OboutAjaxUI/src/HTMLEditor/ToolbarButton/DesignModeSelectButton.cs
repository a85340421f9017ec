/*
 * An abstract select button whose ActiveModes is fixed to design mode alone, so derived drop-downs
 * such as the font name and size lists are tied to just that mode.
 */
using System.Collections.ObjectModel;
using System.Web.UI;


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Select Button on the Toolbar,
    /// enable only in design mode.
    /// </summary>
    [RequiredScript(typeof(CommonToolkitScripts))]
    [PersistChildren(false)]
    [ParseChildren(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.DesignModeSelectButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public abstract class DesignModeSelectButton : SelectButton
    {
		public sealed override Collection<ActiveModeType> ActiveModes
		{
			get
			{
				// The property is sealed, so no derived select button can add other modes. A fresh
				// one-item collection is returned on every read.
				return new Collection<ActiveModeType>
				{ 
					ActiveModeType.Design 
				};
			}
		}

        protected override bool DoooSerializeActiveModesIds()
        {
            // Returns false only when ActiveModesIds equals "0"; otherwise it returns true.
            return ActiveModesIds != "0";
        }
    }
}
