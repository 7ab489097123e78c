namespace QuavaRa.LevelCreator
{
    /// <summary>
    /// One object placed in a level; Index picks a variant within its category (a platform sprite).
    /// </summary>
    public class BrushData
    {
        #region Properties

        public BrushCategory Category { get; set; }
        public int Index { get; set; }
        public PositionData Position { get; set; }
        public bool Flipped { get; set; }
        public bool IsFake { get; set; }

        #endregion
    }
}
