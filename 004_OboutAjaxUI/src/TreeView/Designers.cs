/*
 * Design-time types the Tree's attributes name (used only by a visual designer): plain stand-ins
 * on the framework's own designer, editor and converters.
 */
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;

namespace Obout.Ajax.UI.TreeView
{
    internal class OboutTreeDesigner : OboutDataBoundControlDesigner
    {
    }

    internal class OboutTreeNodeCollectionEditor : UITypeEditor
    {
    }

    internal class OboutHierarchicalDataSourceConverter : HierarchicalDataSourceConverter
    {
    }

    internal class OboutHierarchicalDataSourceIDConverter : HierarchicalDataSourceIDConverter
    {
    }
}
