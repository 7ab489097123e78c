using System.Collections.Generic;

namespace QuavaRa
{
    /// <summary>
    /// One world's progress (<World>.dat); its totals are the sums over its levels.
    /// </summary>
    public class WorldSaveData
    {
        #region Constructors

        public WorldSaveData()
        {
            Levels = new List<LevelSaveData>();
        }

        #endregion

        #region Properties

        public bool Locked { get; set; }
        public int Deaths { get; set; }
        public int CollectedCoins { get; set; }
        public int TotalCoins { get; set; }
        public List<LevelSaveData> Levels { get; set; }

        #endregion
    }
}
