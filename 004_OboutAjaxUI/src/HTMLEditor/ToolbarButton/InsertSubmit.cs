/*
 * Specialises InsertInput for submit buttons. It supplies the tooltip, a fixed global number and a
 * SubmitProperties popup created on first read. It names its images through BaseImageName instead
 * of registering them in pre-render.
 */
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Represents Insert Submit button
    /// </summary>
    [ButtonsList(true)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    public class InsertSubmit : InsertInput
    {
        public override string DefaultToolTip
        {
            get
            {
                return "Insert/Edit Submit button";
            }
        }

        protected override int NumberInGlobal
        {
            get { return 40; }
        }

        public override Popups.Popup RelatedPopup
        {
            get
            {
                // The popup is created lazily, only while the base property still reports null,
                // and is reused after that.
                if (base.RelatedPopup == null)
                {
                    base.RelatedPopup = new Obout.Ajax.UI.HTMLEditor.Popups.SubmitProperties();
                }
                return base.RelatedPopup;
            }
        }


        protected override string BaseImageName { get { return "ed_InsertSubmit"; } }


    }
}
