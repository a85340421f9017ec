/*
 * Builds a collection editor whose new items are always default TreeNodeBinding objects, and lets
 * outside code get at its editor form. A caller creates it for a collection type and calls
 * GetEditorForm. The form then calls CreateCollectionItemType and CreateInstance each time the
 * user adds an entry.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.TreeView
{
    /// <summary>
    /// Extends the CollectionEditor class  
    /// </summary>
    internal class CollectionEditorExt : CollectionEditor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">A type that is used as name for the editor form.</param>
        public CollectionEditorExt(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Extracts the CollectionForm object from the CollectionEditor object.
        /// </summary>
        /// <returns>CollectionForm (System.Design.ComponentModel.CollectionForm) object.</returns>
        public object GetEditorForm()
        {
            // CreateCollectionForm is protected on the base class, so this public wrapper is the
            // only way to reach it from outside. Each call builds a new form.
            return CreateCollectionForm();
        }

        /// <summary>
        /// Gets the type of the items in the collection.
        /// </summary>
        /// <returns>TreeNodeBinding (System.Web.UI.WebControls.TreeNodeBinding) object.</returns>
        protected override Type CreateCollectionItemType()
        {
            return typeof(TreeNodeBinding);
        }

        /// <summary>
        /// Creates an item to be added to the collection.
        /// </summary>
        /// <param name="itemType">The type of the requested item.</param>
        /// <returns>An instance of type TreeNodeBinding.</returns>
        protected override object CreateInstance(Type itemType)
        {
            // The itemType argument is ignored, so every added entry is a TreeNodeBinding with
            // default property values.
            return new TreeNodeBinding();
        }
    }
}
