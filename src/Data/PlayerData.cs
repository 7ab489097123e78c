/*
 * Holds the save's counters and owned-item lists as plain settable properties. Only the
 * constructor does any work: it fills every list, so a freshly created save never has a null list,
 * and SelectedCharacter starts as the enum's first member.
 */
using System.Collections.Generic;

namespace QuavaRa
{
    /// <summary>
    /// The player's save (PlayerData.dat). A new save owns only the starting character, 0.
    /// </summary>
    public class PlayerData
    {
        #region Constructors

        public PlayerData()
        {
            // The list holds ints rather than Character values; 0 matches Character.Slime, the
            // first enum member.
            UnlockedCharacters = new List<int> { 0 };
            PurchasedItems = new List<string>();
            UnlockedAchievements = new List<string>();
            CompletedWorlds = new List<GameScenes>();
        }

        #endregion

        #region Properties

        public int Coins { get; set; }
        public int CoinsSpent { get; set; }
        public Character SelectedCharacter { get; set; }
        public List<int> UnlockedCharacters { get; set; }
        public List<string> PurchasedItems { get; set; }
        public List<string> UnlockedAchievements { get; set; }
        public List<GameScenes> CompletedWorlds { get; set; }
        public int LaunchesCount { get; set; }
        public int SkippedLevelsCount { get; set; }
        public int SharedReplaysCount { get; set; }

        #endregion
    }
}
