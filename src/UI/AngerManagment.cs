using System;
using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// Popup offered after repeated deaths: skip the level for coins or cancel. It only raises
    /// events; GameEngine, the subscriber, closes it and resumes or skips.
    /// </summary>
    public class AngerManagment : Window
    {
        #region Inspector Variables

        [SerializeField]
        private SkipLevelButton _skipLevelButton;

        #endregion

        #region Events

        public event Action OnSkipLevel;

        public event Action OnCancel;

        #endregion

        #region Window Methods

        public override void Open()
        {
            base.Open();

            // Same price as the pause menu's skip, refreshed on every open.
            _skipLevelButton.PriceText = PluginsManager.Instance.RemoteData.SkipLevelPrice.ToString();
        }

        public override void Close()
        {
            base.Close();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when "Skip" button is clicked. As in PauseMenu, the skip is paid through the
        /// coins popup and raised only after OK; without enough coins the shop opens instead.
        /// </summary>
        public void OnSkipLevelButtonClicked()
        {
            int price = PluginsManager.Instance.RemoteData.SkipLevelPrice;

            if (GameManager.Instance.PlayerCoins >= price)
            {
                AudioManager.Instance.PlaySfx("GoldenButtonClicked");

                CoinsPopup popup = UIManager.Instance.GetWindow<CoinsPopup>();
                popup.Amount = -price;
                // The popup closes itself before this runs, so this window is on top again when
                // the subscriber closes the active window.
                popup.OnOkClicked = () =>
                {
                    if (OnSkipLevel != null)
                    {
                        OnSkipLevel();
                    }
                };

                UIManager.Instance.OpenWindow(popup);
            }
            else
            {
                AudioManager.Instance.PlaySfx("BagOfCoinsClicked");

                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
            }
        }

        /// <summary>
        /// Called when "Cancel" button is clicked
        /// </summary>
        public void OnCancelButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            if (OnCancel != null)
            {
                OnCancel();
            }
        }

        #endregion
    }
}
