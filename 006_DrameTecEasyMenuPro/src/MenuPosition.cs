namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// How the menu lays out its components.
    /// </summary>
    public enum MenuPosition {
        Horizontal,
        Vertical
    }
}
