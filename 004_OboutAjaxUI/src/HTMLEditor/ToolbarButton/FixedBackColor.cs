/*
 * A fixed background-colour button whose default colour is #FFFF00. On init it swaps in a
 * MethodButtonInternal with no CSS class as its inner MethodButton. At pre-render it sets that
 * inner button's number to 15 and assigns the "ed_backcolor" images before the base pre-render
 * runs.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Select Button on the Toolbar for specialized list.
    /// </summary>
    [PersistChildren(false)]
    [ParseChildren(true)]
    [ToolboxItem(false)]
    [ButtonsList(false)]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.FixedBackColor", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class FixedBackColor : FixedColorButton
    {
        /// <summary>
        /// This is the backing field for DefaultColor. Its initial value is kept equal to the
        /// DefaultValue attribute, so the designer treats the starting colour as the default.
        /// </summary>
        private string _defaultColor = "#FFFF00";

        public override string DefaultToolTip
        {
            get
            {
                return "Background color";
            }
        }
        
        [DefaultValue("#FFFF00")]
        public override string DefaultColor
        {
            get
            {
				return _defaultColor;
            }
            set 
            {
				_defaultColor = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);   
            // This replaces whatever MethodButton held once base.OnInit has returned.
            MethodButton = new MethodButtonInternal();
            MethodButton.CssClass = "";
        }
        protected override void OnPreRender(EventArgs e)
        {
            // EnsureChildControls runs first so the child controls exist before the inner button
            // is configured. The next line relies on MethodButton still being the
            // MethodButtonInternal set in OnInit; otherwise the as cast gives null and the
            // assignment throws.
            EnsureChildControls();
            (MethodButton as MethodButtonInternal).SetNumberInGlobal = 15;
            MethodButton.AssignButtonImages("ed_backcolor");
            base.OnPreRender(e);
        }
    }
}
