/*
 * Stores x and y as settable floats; ToVector2 copies them into a new Vector2 struct, so later
 * changes here don't alter it.
 */
using UnityEngine;

namespace QuavaRa.LevelCreator
{
    /// <summary>
    /// A point in level space.
    /// </summary>
    public class PositionData
    {
        #region Properties

        public float x { get; set; }
        public float y { get; set; }

        #endregion

        #region Public Methods

        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }

        #endregion
    }
}
