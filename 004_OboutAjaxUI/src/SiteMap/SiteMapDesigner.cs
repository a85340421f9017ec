/*
 * Design-time type the SiteMap's [Designer] names (used only by a visual designer): a plain stand-in.
 */
using Obout.Ajax.UI.TreeView;

namespace Obout.Ajax.UI.SiteMap
{
    internal class SiteMapDesigner : OboutDataBoundControlDesigner
    {
    }
}
