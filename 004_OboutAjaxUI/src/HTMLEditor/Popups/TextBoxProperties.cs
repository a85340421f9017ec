/*
 * Specializes the shared input-properties popup for single-line text fields, reusing the common
 * InputProperties client script and pinning the input type to "text".
 */
using System.Web.UI;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;


namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.TextBoxProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
    [ParseChildren(true), ToolboxItem(false)]
    public class TextBoxProperties : InputProperties
    {        
        public TextBoxProperties()
        {            
        }
        
        protected override string InputTitle
        {
            get
            {
                // The popup title is looked up through GetField, with the same string passed as
                // both arguments.
                return this.GetField("TextBox", "TextBox");
            }
            
        }
        
        /// <summary>
        /// The type is sealed and always returns "text", so the DefaultValue attribute matches the
        /// only possible value and subclasses cannot change it.
        /// </summary>
        [DefaultValue("text")]
        public sealed override string InputType
        {
            get
            {
                return "text";
            }
        }
        
    }
}
