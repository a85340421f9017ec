using System;

namespace ToolboxManager
{
    public delegate void ToolboxInstallerEventHandler(object sender, ToolboxInstallerEventArgs e);

    /// <summary>
    /// Carries the message of an installer error or warning.
    /// </summary>
    public class ToolboxInstallerEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
