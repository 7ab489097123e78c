/*
 * Asks the player to confirm a coin change. A caller sets Amount and OnOkClicked, then opens the
 * window through the UI manager. Open picks a layout from the sign of Amount: a received layout
 * with only a centered Ok button, or a spend layout with Ok and Cancel. Ok adds Amount to the
 * player's coins, saves, closes the active window and then runs the callback. Cancel only closes,
 * so the coins stay as they were.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class CoinsPopup : Window
    {
        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private Text _bodyLabel;
        [SerializeField]
        private RectTransform _cancelButton;
        [SerializeField]
        private RectTransform _okButton;
        [SerializeField]
        private float _buttonIndent;

        /// <summary>
        /// Added to the player's coins as is, so a price is passed as a negative number. A value of
        /// 0 counts as spending, and its "+0;-0" body text reads "+0".
        /// </summary>
        private int _amount;
        /// <summary>
        /// Set by Open so that Ok picks the earned or the spent sound.
        /// </summary>
        private bool _earned;
        
        // requested when pressed Ok
        public System.Action OnOkClicked;
        
        // amount of encoins earned or subtracted
        public int Amount { get { return _amount; } set { _amount = value; } }
        
        public override void Open()
        {
            // Window
            base.Open();
            
            // update message
            _bodyLabel.text = string.Format("{0} {1}", _amount.ToString("+0;-0"), I2.Loc.ScriptLocalization.Coins);

            // update title message, button count and position
            if (_amount > 0)
            {
                _earned = true;
                _titleLabel.text = string.Format("{0}", I2.Loc.ScriptLocalization.CoinsReceived);
                _cancelButton.gameObject.SetActive(false);
                // With Cancel hidden, Ok moves to x = 0 so it sits centered; its vertical position
                // is kept.
                _okButton.anchoredPosition = new Vector2(0, _okButton.anchoredPosition.y);
            }
            else
            {
                _earned = false;
                _titleLabel.text = string.Format("{0}", I2.Loc.ScriptLocalization.SpendCoins);
                _cancelButton.gameObject.SetActive(true);
                // Ok and Cancel sit mirrored around the center. For example, an indent of 120 puts
                // Ok at x = 120 and Cancel at x = -120.
                _okButton.anchoredPosition = new Vector2(_buttonIndent, _okButton.anchoredPosition.y);
                _cancelButton.anchoredPosition = new Vector2(-_buttonIndent, _cancelButton.anchoredPosition.y);
            }
        }
        
        // called when window begins closing
        public override void Close()
        {
            // Window
            base.Close();
        }
        
        /// <summary>
        /// The coins are changed and saved before the callback runs, so a callback that refreshes a
        /// coin label reads the new total. This class never resets OnOkClicked, so every caller
        /// must assign its own before opening.
        /// </summary>
        public void OnOkButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx(_earned ? "CoinsEearned" : "CoinsSpent");
            
            // update wallet
            GameManager.Instance.PlayerCoins += Amount;
            
            // sync player data
            GameManager.Instance.SyncPlayerData();
            
            // close window
            UIManager.Instance.CloseActiveWindow();
            
            // exucute callback
            if (OnOkClicked != null)
            {
                OnOkClicked();
            }
        }
        
        public void OnCancelButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // close window
            UIManager.Instance.CloseActiveWindow();
        }
    }
}
