/*
 * Supplies the smart-tag panel entries for the tree control's designer, on top of those from the
 * data-bound base list. Which edit entry appears depends on whether the designer has a data source
 * ID: without one the user edits nodes, and with one the user edits bindings. Both edit entries
 * hand the work to the tree designer. Each entry names its method by string, and the panel calls
 * that method on this list when the entry is clicked. The documentation entry starts a help page
 * through the shell inside a designer transaction, with a wait cursor shown meanwhile.
 */
using System;
using System.ComponentModel.Design;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using System.Windows.Forms;
using System.Diagnostics;

namespace Obout.Ajax.UI.TreeView
{
    /// <summary>
    /// A collection of <see cref="T:System.ComponentModel.Design.DesignerActionItem" /> objects that are associated with the Tree DesignerActionList.
    /// </summary>
    internal class OboutTreeActionList : OboutDataBoundControlActionList
    {
        /// <summary>
        /// Calls the EditNodes method when some designer action needs to edit nodes.
        /// </summary>
        public void EditNodes()
        {
            ((this._controlDesigner as OboutTreeDesigner )).EditNodes();
        }

        /// <summary>
        /// Calls the EditBindings method when some designer action needs to edit bindings.
        /// </summary>
        public void EditBindings()
        {
            ((this._controlDesigner as OboutTreeDesigner )).EditBindings();
        }

        /// <summary>
        /// Defines the list of DesignerActionItems for Tree DesignerActionList controls.
        /// </summary>
        /// <returns>A collection of DesignerActionItem objects.</returns>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            // The base list's items are kept, and these entries are appended after them.
            DesignerActionItemCollection daic = base.GetSortedActionItems();
            // A null or empty ID gets Edit Nodes, and any non-empty ID gets Edit Bindings, so the
            // two never appear together.
            if (String.IsNullOrEmpty(_controlDesigner.DataSourceID))
            {
                daic.Add(
                    new DesignerActionMethodItem(this, "EditNodes", "Edit &Nodes", "OboutTree", "Edit Nodes displayed in OboutTree", true)
                );
            }
            else
            {
                daic.Add(
                    new DesignerActionMethodItem(this, "EditBindings", "Edit &Bindings", "OboutTree", "Edit control bindings", true)
                );
            }

            // Method names here are matched by string, so renaming a method without updating its
            // string breaks its entry.
            daic.Add(new DesignerActionMethodItem(this, "OpenDocumentation", "&Documentation", "Support", "Go to online documentation link", true));
            daic.Add(new DesignerActionMethodItem(this, "OpenSupport", "&Support", "Support", "Go to online support link", true));
                
            return daic;
        }

        protected virtual void OpenDocumentation()
        {
            Cursor cursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // The callback returns true, so the transaction is committed under the given
                // description.
                ControlDesigner.InvokeTransactedChange(Component, OpenDocumentationCallback, null, "OpenSupportCenter");

            }
            finally
            {
                // This runs in finally, so the saved cursor comes back even if starting the page
                // throws.
                Cursor.Current = cursor;
            }
        }

        protected virtual bool OpenDocumentationCallback(object context)
        {
            Process.Start("http://www.vendor.example/");
            return true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controlDesigner">A HierarchicalDataBoundControlDesigner object that enables design-mode support and specifies the control that the DesignerActionList relates to.</param>
        /// <param name="datasourceDesigner">A IHierarchicalDataSourceDesigner object that connects OboutTreeDesigner and OboutTreeActionList objects.</param>
        public OboutTreeActionList(HierarchicalDataBoundControlDesigner controlDesigner, IHierarchicalDataSourceDesigner datasourceDesigner)
            : base(controlDesigner, datasourceDesigner)
        {
        }        
    }
}
