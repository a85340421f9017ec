/*
 * Specialises InsertInput for text boxes. It supplies the tooltip, a fixed global number and a
 * TextBoxProperties popup created on first read. It names its images through the BaseImageName
 * property rather than in pre-render.
 */
using System.Web.UI;
using System.ComponentModel;
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Insert TextBox button
    /// </summary>
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class InsertTextBox : InsertInput
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Insert/Edit TextBox";
            }
        }


        protected override int NumberInGlobal
        {
            get { return 42; }
        }

        public override Popups.Popup RelatedPopup
        {
            get
            {
                // A popup is built only if none is held yet, so repeated reads share one instance
                // held by the base.
                if (base.RelatedPopup == null)
                {
                    base.RelatedPopup = new Obout.Ajax.UI.HTMLEditor.Popups.TextBoxProperties();
                }
                return base.RelatedPopup;
            }
        }

        protected override string BaseImageName { get { return "ed_InsertTextBox"; } }

    }
}
