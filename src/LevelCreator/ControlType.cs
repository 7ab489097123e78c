namespace QuavaRa.LevelCreator
{
    /// <summary>
    /// How the player's single input acts: jump, flip gravity, or blink to the other surface.
    /// </summary>
    public enum ControlType
    {
        Jump,
        Gravity,
        Blink
    }
}
