using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa.LevelCreator
{
    /// <summary>
    /// A level file (Resources/Levels/<World>/<index>.json). Level space has its origin at the
    /// level's bottom-left, y up, one world unit per tile.
    /// </summary>
    public class Level
    {
        #region Properties

        public GeneralData General { get; set; }
        public CharacterData Character { get; set; }
        /// <summary>
        /// The level's extent; width and height are its length in world units.
        /// </summary>
        public Rect Size { get; set; }
        /// <summary>
        /// The camera's start position in level space.
        /// </summary>
        public PositionData Camera { get; set; }
        /// <summary>
        /// The death box in level space: x, y its bottom-left corner.
        /// </summary>
        public Rect DeathZone { get; set; }
        public List<BrushData> Brushes { get; set; }

        #endregion
    }
}
