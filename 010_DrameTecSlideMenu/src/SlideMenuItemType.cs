namespace DrameTec.SlideMenu
{
    /// <summary>
    /// Values of SlideMenuItem._itemType (set by Parent and Child).
    /// </summary>
    internal static class SlideMenuItemType
    {
        public const int Parent = 0;
        public const int Child = 1;
    }
}
