namespace QuavaRa
{
    /// <summary>
    /// One level's progress inside a WorldSaveData.
    /// </summary>
    public class LevelSaveData
    {
        #region Properties

        public bool Locked { get; set; }
        public int Deaths { get; set; }
        public int CollectedCoins { get; set; }
        public int TotalCoins { get; set; }

        #endregion
    }
}
