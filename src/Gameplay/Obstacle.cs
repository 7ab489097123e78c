using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// A trigger that kills the player on touch.
    /// </summary>
    public class Obstacle : LevelElement
    {
        #region Methods from Base Class

        private void OnTriggerEnter2D(Collider2D other)
        {
            Player player = GetPlayer(other);
            if (player != null)
            {
                player.Die();
            }
        }

        #endregion
    }
}
