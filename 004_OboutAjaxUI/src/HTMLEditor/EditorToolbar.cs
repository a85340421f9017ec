/*
 * Base class for toolbars that render either inside the editor or on their own. A view-state flag,
 * false by default, records which case applies and is passed to the client component. When the
 * flag is false, Render wraps the toolbar in a table whose cell class is the subclass's
 * ToolbarType. When the owner editor names a popup holder, its child controls are built before any
 * button lookup.
 */
using System;
using System.Collections.ObjectModel;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor
{
    [RequiredScript(typeof(Toolbar))]
    [RequiredScript(typeof(EditPanel))]
    [ClientCssResource("Obout.Ajax.UI.HTMLEditor.Front.Editor.css")]
    [TypeDescriptionProvider(typeof(InnerEditorToolbarTypeDescriptionProvider))]
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    public abstract class EditorToolbar : Toolbar
    {
        /// <summary>
        /// Kept only in this field, not in view state, so it has to be set again on each request.
        /// </summary>
        private Editor _owner;

        protected abstract string ToolbarType
        {
            get;
        }

        internal bool insideEditorControl
        {
            get
            {
                // A missing entry reads as false, so a toolbar never given the flag renders its
                // own wrapper table.
                return (bool)(this.ViewState["insideEditorControl"] ?? false);
            }
            set
            {
                this.ViewState["insideEditorControl"] = value;
            }
        }

        internal Editor owner
        {
            get
            {
                return this._owner;
            }
            set
            {
                this._owner = value;
            }
        }

        public override Collection<Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton> GetButtonsByType(Type type)
        {
            // The owner's child controls are built before searching, so buttons created during
            // that step are included in the result.
            if (this.owner != null && this.owner.PopupHolderID.Length > 0)
            {
                this.owner.EnsureChildControls();
            }
            return base.GetButtonsByType(type);
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);
            descriptor.AddProperty("insideEditorControl", this.insideEditorControl);
        }

        protected override void Render(HtmlTextWriter output)
        {
            if (!insideEditorControl)
            {
                output.Write("<table cellspacing=\"0\" cellpadding=\"0\" class=\"oae_editor_base oae_editor_default\"><tr><td class=\"" + this.ToolbarType + "\" style=\"padding: 0px\">");
            }
            base.Render(output);
            if (!insideEditorControl)
            {
                output.Write("</td></tr></table>");
            }
        }
    }
}
