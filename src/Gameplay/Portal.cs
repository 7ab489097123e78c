using System;
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// The level's exit. Touching the real portal stops the player and teleports it; a fake one
    /// is only drawn.
    /// </summary>
    public class Portal : LevelElement
    {
        #region Fields

        [SerializeField]
        private float _teleportDuration = 1f;

        private bool _isTeleporting;

        #endregion

        #region Events

        public event Action OnTeleportStarted;
        public event Action OnTeleportFinished;

        #endregion

        #region Methods from Base Class

        private void OnTriggerEnter2D(Collider2D other)
        {
            Player player = GetPlayer(other);
            if (player == null || _isTeleporting)
            {
                return;
            }

            player.Disable();
            player.AnimateTeleportState();
            Interact();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Raises OnTeleportStarted now and OnTeleportFinished once the teleport has played; a
        /// second call before Restart does nothing.
        /// </summary>
        public void Interact()
        {
            if (_isTeleporting)
            {
                return;
            }

            _isTeleporting = true;
            AudioManager.Instance.PlaySfx("Teleport");

            if (OnTeleportStarted != null)
            {
                OnTeleportStarted();
            }

            StartCoroutine(Teleport());
        }

        public void Restart()
        {
            StopAllCoroutines();
            _isTeleporting = false;
        }

        #endregion

        #region Private Methods

        private IEnumerator Teleport()
        {
            yield return new WaitForSeconds(_teleportDuration);

            if (OnTeleportFinished != null)
            {
                OnTeleportFinished();
            }
        }

        #endregion
    }
}
