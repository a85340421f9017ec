/*
 * Delegate type for void handlers that take a sender and a plain EventArgs.
 */
namespace Obout.Ajax.UI.HTMLEditor
{
    using System;

    public delegate void ContentChangedEventHandler(object sender, EventArgs e);
}
