/*
 * Defines the undo image button for the editor popups, giving the PopupImageButton base its image
 * name and CSS class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;


namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ParseChildren(true), PersistChildren(false), ToolboxItem(false)]
    public class UndoButton : PopupImageButton
    {
        public UndoButton()
        {
            this.CssClass = ("oae_popup_imagebutton_tr");            
        }

        protected override string BaseImageName
        {
            get
            {
                return ("ed_undo");
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Set before the base pre-render step runs, so the attribute is already present for
            // whatever that step does.
            this.Attributes.Add("align", "middle");
            base.OnPreRender(e);
        }

    }
}
