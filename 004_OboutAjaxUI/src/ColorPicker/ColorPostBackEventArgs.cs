using System;

namespace Obout.Ajax.UI.ColorPicker
{
    /// <summary>
    /// The colour picked on the client, as it was posted back ("#RRGGBB").
    /// </summary>
    public class ColorPostBackEventArgs : EventArgs
    {
        public ColorPostBackEventArgs(string color)
        {
            Color = color;
        }

        public string Color { get; private set; }
    }
}
