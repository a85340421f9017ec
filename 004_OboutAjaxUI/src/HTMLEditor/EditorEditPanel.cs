/*
 * Adapts the edit panel for use inside the editor. It fixes the CSS class to one value and
 * supplies a default context menu when none is named by ID. When its owner names a popup holder,
 * it makes the owner build its child controls before its own popup-holder handling runs. The
 * constructor and the CssClass getter use the same class name, so the reported class does not
 * change.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Web.UI.Design.WebControls;

namespace Obout.Ajax.UI.HTMLEditor
{
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.EditorEditPanel", "Obout.Ajax.UI.HTMLEditor.Front.Editor.js")]
    [TypeDescriptionProvider(typeof(InnerEditPanelTypeDescriptionProvider))]
    [RequiredScript(typeof(EditPanel))]
    [RequiredScript(typeof(Toolbar))]
    [ClientCssResource("Obout.Ajax.UI.HTMLEditor.Front.Editor.css")]
    [ToolboxItem(false)]
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    public class EditorEditPanel : EditPanel
    {

        //  Default constructor
        public EditorEditPanel()
            : base()
        {
            base.CssClass = "oae_editor_editpanel";
        }

        /// <summary>
        /// Exposes the base class's child-control creation publicly, so other controls can force
        /// this panel's children to exist.
        /// </summary>
        public void EnsureChildControls()
        {
            base.EnsureChildControls();
        }

        internal override void ensureOnPopupHolderID()
        {
            // The owner's children are built first, so the base handling below runs with them
            // already in place.
            if (this.owner != null && this.owner.PopupHolderID.Length > 0)
            {
                this.owner.EnsureChildControls();
            }
            base.ensureOnPopupHolderID();
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Context Menu")]
        public override ContextMenu.ContextMenu ContextMenu
        {
            get
            {
                // Any menu other than a DefaultContextMenu is replaced on read unless
                // ContextMenuID is set; naming a menu by ID keeps the current one.
                if (!(base.ContextMenu is ContextMenu.DefaultContextMenu) && this.ContextMenuID.Length == 0)
                {
                    base.ContextMenu = new ContextMenu.DefaultContextMenu();
                    base.ContextMenu.owner = this;
                }
                return base.ContextMenu;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue("oae_editor_editpanel")]
        public override string CssClass
        {
            get
            {
                return "oae_editor_editpanel";
            }
        }

    }
}
