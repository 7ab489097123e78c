namespace QuavaRa.LevelCreator
{
    public class GeneralData
    {
        #region Properties

        public string Title { get; set; }
        /// <summary>
        /// Zero-based level number within its world.
        /// </summary>
        public int IndexNumber { get; set; }
        public int RewardAmount { get; set; }

        #endregion
    }
}
