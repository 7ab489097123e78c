/*
 * In-game HUD window that exposes its death and coin labels, the level title and the pause
 * button's interactable state to other code. Clicking pause plays a click sound and then raises
 * OnGamePause for any subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using QuavaRa;

namespace QuavaRa.UI
{
    public class HUDMenu : Window
    {
        #region Inspector Variables

        [SerializeField]
        private Text _deathLabel;

        [SerializeField]
        private Text _coinsLabel;

        [SerializeField]
        private Text _levelTitleLabel;

        [SerializeField]
        private Button _pauseButton;

        #endregion

        #region Events

        public event Action OnGamePause;

        #endregion

        #region Properties

        /// <summary>
        /// Hands out the label component itself, so callers set its text directly; assigning a new
        /// one changes which label the HUD refers to.
        /// </summary>
        public Text DeathLabel
        {
            get
            {
                return _deathLabel;
            }
            set
            {
                _deathLabel = value;
            }
        }

        public Text CoinsLabel
        {
            get
            {
                return _coinsLabel;
            }
            set
            {
                _coinsLabel = value;
            }
        }

        public string LevelName
        {
            get
            {
                return _levelTitleLabel.text;
            }
            set
            {
                _levelTitleLabel.text = value;
            }
        }

        /// <summary>
        /// Reads and writes the pause button's interactable flag, so turning it off blocks the
        /// pause click.
        /// </summary>
        public bool PauseButtonEnabled
        {
            get
            {
                return _pauseButton.interactable;
            }
            set
            {
                _pauseButton.interactable = value;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when "Pause" button is clicked
        /// </summary>
        public void OnPauseButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            // The event is null when nothing has subscribed, so it is only raised when a handler
            // exists.
            if (OnGamePause != null)
            {
                OnGamePause();
            }
        }

        #endregion
    }
}
