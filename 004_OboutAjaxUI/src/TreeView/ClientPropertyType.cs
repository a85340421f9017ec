/*
 * Internal two-value enum; Property is 0 and is the default value.
 */
namespace Obout.Ajax.UI.TreeView
{
    internal enum ClientPropertyType
    {
        Event = 1,
        Property = 0
    }
}
