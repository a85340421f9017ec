namespace valtaVio
{
    /// <summary>
    /// The trial check of the upload module and control. The trial has ended: both calls report it,
    /// and nothing here turns them back.
    /// </summary>
    internal static class Modules
    {
        /// <summary>The control shows its "evaluation has expired" notice.</summary>
        internal static bool Expired()
        {
            return true;
        }

        /// <summary>The module lets uploads through unobserved and the control renders only the notice.</summary>
        internal static bool ExpiredLast()
        {
            return true;
        }
    }
}
