namespace QuavaRa.LevelCreator
{
    /// <summary>
    /// The player's movement settings for a level.
    /// </summary>
    public class CharacterData
    {
        #region Properties

        public float MoveSpeed { get; set; }
        public float JumpHeight { get; set; }
        public float TimeToJumpApex { get; set; }
        public ControlType Control { get; set; }

        #endregion
    }
}
