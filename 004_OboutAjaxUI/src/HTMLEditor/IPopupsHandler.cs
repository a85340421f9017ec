namespace Obout.Ajax.UI.HTMLEditor
{
    using System;

    /// <summary>
    /// Declaration for popup handler.
    /// </summary>
    internal interface IPopupsHandler
    {
        event EventHandler<PopupsAddedEventArgs> PopupsAdded;
    }
}
