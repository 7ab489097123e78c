using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace QuavaRa.UI
{
    /// <summary>
    /// Character picker screen. Page index, item index and the Character enum value are assumed to
    /// line up, so _characters must be ordered like the enum.
    /// </summary>
    public class CharacterSelect : Window
    {
        [SerializeField]
        private HorizontalScrollSnap _horizontalScrollSnap;
        [SerializeField]
        private List<CharacterItem> _characters;
        [SerializeField]
        private UIButton _selectButton;
        [SerializeField]
        private UIButton _freeCoinsButton;
        [SerializeField]
        private CoinsFrame _coinsFrame;
        
        private int _currentPage;
        
        /// <summary>
        /// Starts on the saved character so the first page-change callback turns off animation on a
        /// valid item.
        /// </summary>
        protected override void Awake()
        {
            //MonoBehaviour
            base.Awake();
            
            // init
            _currentPage = (int)GameManager.Instance.PlayerData.SelectedCharacter;
        }
        
        protected override void Start()
        {
            //MonoBehaviour
            base.Start();
            
            // scroll snap callback
            _horizontalScrollSnap.OnPageChanged += OnScrollRectDidChangedPage;
        }
        
        protected override void OnDestroy()
        {
            //MonoBehaviour
            base.OnDestroy();
            
            // remove callback
            _horizontalScrollSnap.OnPageChanged -= OnScrollRectDidChangedPage;
        }
        
        public override void Open()
        {
            //Window
            base.Open();
            
            // update free coins amount
            // (the button may have been hidden when the cooldown expired with no video ready)
            _freeCoinsButton.Active = true;
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                // While the cooldown is running, the button shows a countdown and can't be
                // pressed. Otherwise it shows the reward or "not available" depending on ad
                // readiness.
                _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                _freeCoinsButton.Interactable = false;
            }
            else if (PluginsManager.Instance.RewardedVideoAvailable)
            {
                _freeCoinsButton.TitleText = string.Format(I2.Loc.ScriptLocalization.GetCoins, PluginsManager.Instance.RemoteData.WatchVideoReward);
                _freeCoinsButton.Interactable = true;
            }
            else
            {
                _freeCoinsButton.TitleText = I2.Loc.ScriptLocalization.NotAvailable;
                _freeCoinsButton.Interactable = false;
            }
            
            // delegates
            PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
            // Subscribed on every Open and removed in Close, so each Open needs a matching Close
            // or handlers fire twice.
            PluginsManager.Instance.OnRewardedVideoTimerExpired += OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnGamePause += OnPause;
            
            // update character locks
            for (int i = 0; i < _characters.Count; i++)
            {
                // The local copies give each lambda its own item. Capturing the loop variable
                // directly would leave every closure with the final value.
                int index = i;
                CharacterItem item = _characters[index];
                
                item.Index = i;
                item.IsLocked = !GameManager.Instance.IsCharacterUnlocked(i);
                
                // select or unlock the character when its item is clicked
                UnityEngine.Events.UnityAction action = () =>
                {
                    OnCharacterItemClicked(item.Index);
                };
                // AddListener replaces the item's earlier code-added listeners, so reopening does
                // not stack duplicate click handlers on each item.
                item.AddListener(action);
            }
            
            // first start or appeared because the locks got removed
            SelectCharacter((int)GameManager.Instance.PlayerData.SelectedCharacter);
            
            // select the right level based on the saved level
            _horizontalScrollSnap.DefaultPage = _currentPage;
            // The snap control doesn't raise OnPageChanged when the page is the same as before, so
            // the button title and animation are refreshed by hand.
            OnScrollRectDidChangedPage(_currentPage); //because when open the window multiple times it will not invoke the OnChanged callback
            
            // update coins
            _coinsFrame.UpdateValue();
        }
        
        public override void Close()
        {
            //Window
            base.Close();
            
            // remove delegate
            PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired -= OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnGamePause -= OnPause;
            
            // clear timers
            _freeCoinsButton.StopTimer();
        }
        
        public void OnBackButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
        
            // open menu
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<MainMenu>());
        }
        
        public void OnRewardedVideoButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");
            
            // invoke video ads
            PluginsManager.Instance.ShowRewardedVideo();
            
            // analytics
            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category = "Characters",
                Action = "GetCoins"
            });
        }
        
        /// <summary>
        /// If the centred page is the character that's already selected, nothing happens. Otherwise
        /// it selects it, or starts the unlock flow when it's locked.
        /// </summary>
        public void OnSelectButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // synchronise scroll position
            int target = _horizontalScrollSnap.CurrentScreen();
            // Clicking the current selection does nothing: no sound, save or analytics.
            if (target == (int)GameManager.Instance.PlayerData.SelectedCharacter)
            {
                return;
            }

            SelectCharacter(target, true);
        }
        
        // called when character item is clicked
        private void OnCharacterItemClicked(int index)
        {
            if (index == (int)GameManager.Instance.PlayerData.SelectedCharacter)
            {
                return;
            }
            
            // sync scroll position
            SelectCharacter(index, true);
        }
        
        // select character and unlock it if locked
        private void SelectCharacter(int index, bool sync = false)
        {
            // unlock
            if (_characters[index].IsLocked)
            {
                // enough coins
                if (GameManager.Instance.PlayerCoins >= _characters[index].Price)
                {
                    CoinsPopup popup = UIManager.Instance.GetWindow<CoinsPopup>();
                    // A negative amount makes CoinsPopup show the spend title and a cancel button,
                    // and subtract the price on OK.
                    popup.Amount = -_characters[index].Price;
                    // Runs after OK has already taken the coins, so the wallet label is refreshed
                    // here before the character is marked unlocked.
                    popup.OnOkClicked = delegate {
                        // sfx
                        AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
                        
                        // update coin frame
                        _coinsFrame.UpdateValue();
                        
                        // unlock
                        GameManager.Instance.UnlockCharacter(index);
                        // Unlocking doesn't select the character. The player still has to press
                        // Select.
                        _characters[index].IsLocked = false;
                        
                        // show select button when unlocking
                    	if(_currentPage == index)
                    	{
                            _selectButton.TitleText = I2.Loc.ScriptLocalization.Select;
                        }
                        
                        // analytics
                        PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                        {
                            Category = "Characters",
                            Action = "CharacterUnlock",
                            Label = ((Character)index).ToString(),
                            Value = -_characters[index].Price
                        });
                    };
                    
                    // show
                    UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CoinsPopup>());
                }
                // not enough coins
                else
                {
                    // listen for coim popup close
                    UIManager.Instance.OnWindowClose += OnWindowClose;
                    
                    // sfx
                    AudioManager.Instance.PlaySfx("BagOfCoinsClicked");
                    
                    // redirect to shop
                    UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
                }
                
                // Selection is left alone while the character is locked. Coins can only be spent
                // or topped up through the popup or the shop.
                return;   
            }
            
            // select
            _characters[(int)GameManager.Instance.PlayerData.SelectedCharacter].IsSelected = false;
            // The old item is deselected before the saved index changes. Reversing these steps
            // would clear the new item instead.
            GameManager.Instance.PlayerData.SelectedCharacter = (Character)index;
            _characters[(int)GameManager.Instance.PlayerData.SelectedCharacter].IsSelected = true;
            
            // default and manual by click
            if (sync)
            {
                // sync position
                _horizontalScrollSnap.ChangeScreen(index, true);
                
                // sfx
                AudioManager.Instance.PlaySfx("TankSelected");
                
                // save selected character
                GameManager.Instance.SyncPlayerData();
                
                // analytics
                PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                {
                    Category = "Characters",
                    Action = "CharacterSelect",
                    Label = ((Character)index).ToString()
                });
            }
        }
        
        // called when the scroll rect page is changed
        private void OnScrollRectDidChangedPage(int pageIndex)
        {
            // sfx
            if(_currentPage != pageIndex)
            {
                // Open calls this with the same page, which must stay silent. Only real page moves
                // play the slide sound.
                AudioManager.Instance.PlaySfx("TankSlide");
            }
            
            // update character
            _characters[_currentPage].IsAnimating = false;
            // The previous page stops animating before the new one starts, so at most one item
            // animates at a time.
            _currentPage = pageIndex;
            _characters[_currentPage].IsAnimating = true;
            
            // update select button state
            if (_characters[_currentPage].IsLocked)
            {
                // set state
                _selectButton.Active = true;
                _selectButton.TitleText = I2.Loc.ScriptLocalization.Unlock;
            }
            else
            {
                // set state
                _selectButton.Active = true;
                _selectButton.TitleText = I2.Loc.ScriptLocalization.Select;
            }
        }
        
        // called when any window is closed
        private void OnWindowClose(Window window)
        {
            // got redirected to shop, wait until the player goes back to character select screen
            Shop win = window as Shop;
            // Only closing the shop counts. The handler unsubscribes itself so a later shop visit
            // from elsewhere doesn't refresh this screen.
            if (win != null)
            {
                // remove callback
                UIManager.Instance.OnWindowClose -= OnWindowClose;
                
                // update wallet
                _coinsFrame.UpdateValue();
                
                // update character locks
                for (int i = 0; i < _characters.Count; i++)
                {
                    // Coins bought in the shop don't unlock anything. The locks are re-read in
                    // case characters were unlocked some other way.
                    CharacterItem item = _characters[i];
                    
                    // upadte lock  status
                    item.IsLocked = !GameManager.Instance.IsCharacterUnlocked(i);
                    
                    // show select button when unlocking
                    if(_currentPage == i && GameManager.Instance.IsCharacterUnlocked(i))
                    {
                        _selectButton.TitleText = I2.Loc.ScriptLocalization.Select;
                    }
                }
            }
        }
        
        // called when rewarded video is completed
        private void OnRewardedVideoCompleted()
        {
                // reward
                CoinsPopup popup = UIManager.Instance.GetWindow<CoinsPopup>();
                // The reward amount is read from remote data when the popup is built, so it
                // matches the figure shown on the button.
                popup.Amount = PluginsManager.Instance.RemoteData.WatchVideoReward;
                popup.OnOkClicked = delegate {
                    // update coins frame
                    _coinsFrame.UpdateValue();
                    
                    // reset count down
                    PluginsManager.Instance.RewardedVideoTimer(PluginsManager.Instance.RemoteData.DelayBetweenRewardedVideo);
                    // The cooldown restarts only after OK. If the popup is dismissed any other
                    // way, no new cooldown is started.
                    _freeCoinsButton.Interactable = false;
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                    
                    // analytics
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Characters",
                        Action = "ReceivedCoins",
                        Value = PluginsManager.Instance.RemoteData.WatchVideoReward
                    });
                };
                
                // show ui
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CoinsPopup>());
        }
        
        // called when video ads cooldown is expired
        private void OnRewardedVideoTimerExpired()
        {
            // reset button
            _freeCoinsButton.StopTimer();
            _freeCoinsButton.Interactable = true;
            _freeCoinsButton.TitleText = string.Format(I2.Loc.ScriptLocalization.GetCoins, PluginsManager.Instance.RemoteData.WatchVideoReward);
            // The button can be shown as active text yet hidden again if no ad is loaded.
            _freeCoinsButton.Active = PluginsManager.Instance.RewardedVideoAvailable;
        }
        
        // called when timescale is changed
        private void OnPause(bool pause)
    	{
            // do not calculate timer when app closes or timer is already expired
            if(PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                // pause
                if(pause)
                {
                    // The countdown display stops while the game is paused and is rebuilt from the
                    // remaining cooldown on resume, so it doesn't drift.
                    _freeCoinsButton.StopTimer();
                }
                // resume
                else
                {
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                }
            }
        }
    }
}
