/*
 * Internal flags enum with three single bits and no zero member, so an empty combination has no
 * name.
 */
namespace Obout.Ajax.UI.TreeView
{
    using System;

    [Flags]
    internal enum NodeType
    {
        Leaf = 4,
        Parent = 2,
        Root = 1
    }
}
