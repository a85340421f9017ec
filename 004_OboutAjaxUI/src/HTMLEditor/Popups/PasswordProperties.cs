using System.ComponentModel;
using System.Web.UI;
namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// The Password Properties popup  
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.PasswordProperties", "Obout.Ajax.UI.HTMLEditor.Popups.InputProperties.js")]
    [ToolboxItem(false)]
    [ParseChildren(true)]
    public class PasswordProperties : InputProperties
    {
        #region Constructors

        /// <summary>
        /// Create a new instance of the PasswordProperties class
        /// </summary>
        public PasswordProperties() { }

        #endregion

        #region Properties

        protected override string InputTitle
		{
            get { return this.GetField("Password", "Password field"); }
		}


        /// <summary>
        /// This will always return password. 
        /// </summary>
        [DefaultValue("password")]
        public sealed override string InputType
        {
            get { return "password"; }
        }

        #endregion

    }
}
