/*
 * Delegate type for void handlers that take a sender and a plain EventArgs.
 */
namespace Obout.Ajax.UI.FileManager
{
    using System;

    public delegate void PostBackEventHandler(object sender, EventArgs e);
}
