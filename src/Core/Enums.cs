namespace QuavaRa
{
    /// <summary>
    /// Scenes by build index; the worlds are consecutive and last.
    /// </summary>
    public enum GameScenes
    {
        Splash,
        MainMenu,
        Loading,
        Menu,
        Forest,
        Castle,
        Cave
    }

    /// <summary>
    /// The window the menu scene opens with.
    /// </summary>
    public enum MenuType
    {
        MainMenu,
        WorldSelect,
        LevelSelect
    }

    /// <summary>
    /// Playable characters; 0 is the starting one and each name is also an achievement id.
    /// </summary>
    public enum Character
    {
        Slime,
        Bookface,
        Zombie,
        Ghost,
        Skeleton,
        Fishman
    }

    /// <summary>
    /// A fullscreen window closes the open windows, a popup opens on top.
    /// </summary>
    public enum WindowMode
    {
        Fullscreen,
        Popup
    }
}
