/*
 * Internal flags enum with three single bits plus None as 0, so positions can be combined with OR.
 */
namespace Obout.Ajax.UI.TreeView
{
    using System;

    [Flags]
    internal enum NodePosition
    {
        First = 1,
        Last = 4,
        Middle = 2,
        None = 0
    }
}
