using System;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// A trigger the player picks up once per attempt; it hides itself until Restart.
    /// </summary>
    public class Coin : LevelElement
    {
        #region Events

        public event Action OnCoinPickedUp;

        #endregion

        #region Methods from Base Class

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (GetPlayer(other) == null)
            {
                return;
            }

            AudioManager.Instance.PlaySfx("CoinPickedUp");

            if (OnCoinPickedUp != null)
            {
                OnCoinPickedUp();
            }

            Active = false;
        }

        #endregion

        #region Public Methods

        public void Restart()
        {
            Active = true;
        }

        #endregion
    }
}
