namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// On which side of the components the icons are shown.
    /// </summary>
    public enum MenuIconsPosition {
        Left,
        Right
    }
}
