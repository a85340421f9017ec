/*
 * Internal interface: Apply takes a Tree, and GetCSSReference returns a list of strings.
 */
namespace Obout.Ajax.UI.TreeView
{
    using System.Collections.Generic;

    internal interface IOboutTreeAutoFormat
    {
        void Apply(Tree ctl);
        List<string> GetCSSReference();
    }
}
