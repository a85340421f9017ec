/*
 * Defines the ordered-list button on top of MethodButton, bound to its client type in the shared
 * toolbar-buttons script. It supplies a tooltip and a fixed global number and registers its images
 * during pre-render.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents OrderedList button
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.OrderedList", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class OrderedList : MethodButton 
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Ordered List";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 49; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // This registers the image set keyed by this base name before the base pre-render step
            // runs.
            RegisterButtonImages("ed_list_num");
            base.OnPreRender(e);
        }
    }
}
