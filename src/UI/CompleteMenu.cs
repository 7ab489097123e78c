/*
 * Shows the end-of-level summary and rewards. The caller sets the stat properties and the scene,
 * world and level to load, then opens the window. Open fills the stat rows and sets up the
 * double-coins and replay-share buttons. It then subscribes to plugin and scroll-monster events
 * and starts a chain of animations. After a delay the scroll monster appears, and its
 * appear-finished event reveals the stat rows one at a time. A separate coroutine makes the
 * monster point at random intervals until Close stops every coroutine. Rewards from a finished
 * video or an uploaded replay are granted through the coins popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class CompleteMenu : Window
    {
        [SerializeField]
        private ScrollMonster _scrollMonster;
        /// <summary>
        /// Seconds to wait after Open before the scroll monster's appear animation is triggered.
        /// </summary>
        [SerializeField]
        private float _monsterAppearDelay;
        /// <summary>
        /// This field and the next bound the random pause between point animations. For example, 3
        /// and 6 give a wait anywhere from 3 to 6 seconds.
        /// </summary>
        [SerializeField]
        private float _scrollMonsterPointIntervalMin;
        [SerializeField]
        private float _scrollMonsterPointIntervalMax;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private TextRow _reward;
        [SerializeField]
        private TextRow _death;
        [SerializeField]
        private TextRow _bonus;
        [SerializeField]
        private TextRow _result;
        [SerializeField]
        private TextRow _tip;
        /// <summary>
        /// Paid before every row, the first included. For example, 0.4 reveals the five rows at
        /// 0.4, 0.8, 1.2, 1.6 and 2.0 seconds after the appear animation ends.
        /// </summary>
        [SerializeField]
        private float _textRowsAppearDelay;
        [SerializeField]
        private UIButton _doubleCoinsButton;
        [SerializeField]
        private CoinsFrame _coinsFrame;
        [SerializeField]
        private VideoShareButton _videoShareButton;
        
        /// <summary>
        /// Reveal order, fixed in Awake: reward, death, bonus, result, tip.
        /// </summary>
        private List<TextRow> _textRows;
        /// <summary>
        /// These three fields are the destination used by the Next button; callers set them before
        /// the player can press it.
        /// </summary>
        private GameScenes _sceneToLoad;
        private int _worldToLoad;
        private int _levelToLoad;
        
        /// <summary>
        /// Raised by RestartRoutine one frame after the monster is set idle. The restart itself is
        /// left to subscribers.
        /// </summary>
        public event Action OnGameRestart;
        
        public string Title { get; set; }
        public int RewardAmount { get; set; }
        public int DeathCount { get; set; }
        /// <summary>
        /// Shown together with TotalCoins as "collected/total", for example 3 collected out of 5
        /// reads "3/5".
        /// </summary>
        public int CoinsCollected { get; set; }
        public int TotalCoins { get; set; }
        /// <summary>
        /// Shown in the result row. It is also the amount the double-coins video grants, and it
        /// enables that button only when above 0.
        /// </summary>
        public int Result { get; set; }
        
        public GameScenes SceneToLoad { get { return _sceneToLoad; } set { _sceneToLoad = value; } }
        public int WorldToLoad { get { return _worldToLoad; } set { _worldToLoad = value; } }
        public int LevelToLoad { get { return _levelToLoad; } set { _levelToLoad = value; } }
        
        protected override void Awake()
        {
            // MonoBehaviour
            base.Awake();
            
            // stat rows
            _textRows = new List<TextRow>();
            _textRows.Add(_reward);
            _textRows.Add(_death);
            _textRows.Add(_bonus);
            _textRows.Add(_result);
            _textRows.Add(_tip);
        }
        
        public override void Open()
        {
            // Window
            base.Open();
            
            // update coins
            _coinsFrame.UpdateValue();
            
            // update double coins button
            if (PluginsManager.Instance.RewardedVideoAvailable && Result > 0)
            {
                // The button is enabled only when a video is ready and Result is positive. A zero
                // result disables it, because there would be nothing to add.
                _doubleCoinsButton.TitleText = I2.Loc.ScriptLocalization.DoubleCoins;
                _doubleCoinsButton.Interactable = true;
            }
            else
            {
                _doubleCoinsButton.TitleText = I2.Loc.ScriptLocalization.NotAvailable;
                _doubleCoinsButton.Interactable = false;
            }
            
            // update share button
            if (PluginsManager.Instance.IsRecordingSupported && PluginsManager.Instance.IsReadyForRecording)
            {
                // Recording supported and ready, but turned off in settings, gives TurnedOff. If
                // recording is not supported or not ready, the button shows InActive instead.
                if (GameSettings.IsRecording)
                {
                    // The label shows the share reward with a plus sign, for example a reward of
                    // 50 reads "+50".
                    _videoShareButton.Value = string.Format("+{0}", PluginsManager.Instance.RemoteData.ShareReplayReward.ToString());
                    _videoShareButton.State = VideoShareButton.ShareState.Active;
                }
                else
                {
                    _videoShareButton.State = VideoShareButton.ShareState.TurnedOff;
                }
            }
            else
            {
                _videoShareButton.State = VideoShareButton.ShareState.InActive;
            }
            
            // delegates
            PluginsManager.Instance.OnEveryPlayUploaded += OnEveryPlayShareCompleted;
            // These subscriptions are undone only in Close. Each Open must therefore be paired
            // with a Close, or the handlers would run twice per event.
            PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
            _scrollMonster.OnAppearFinished += OnScrollMonsterAppearFinished;
            
            // update stats
            _title.text = string.Format("\"{0}\"\n{1}", Title, string.Format(I2.Loc.ScriptLocalization.LevelCompleted, GameManager.Instance.LevelNumber + 1)); //based on current level, not the next
            // The rows get their values now but stay hidden until AnimateTextRowsAppear activates
            // them after the monster appears.
            _reward.Value = RewardAmount.ToString();
            _death.Value = DeathCount.ToString();
            _bonus.Value = string.Format("{0}/{1}", CoinsCollected, TotalCoins);
            _result.Value = Result.ToString();
            
            // invoke animations
            StartCoroutine(ScrollMonsterAppearAnimation());
        }
        
        // called when tip got localized
        public void OnTipLocalizeCallback()
        {
            // wait until text is localized
            if (string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation))
            {
                // An empty translation leaves nothing to format, so the callback does nothing.
                // Once text exists, its {0} to {3} placeholders are filled with the localized
                // words for total, reward, deaths and bonus, in that order.
                return;
            }
            
            // update variables
            I2.Loc.Localize.MainTranslation = string.Format(I2.Loc.Localize.MainTranslation, I2.Loc.ScriptLocalization.Total, I2.Loc.ScriptLocalization.Reward, I2.Loc.ScriptLocalization.Deaths, I2.Loc.ScriptLocalization.Bonus);
        }
        
        /// <summary>
        /// The point loop starts right after Appear is triggered, without waiting for the appear
        /// animation to finish. The row reveal, by contrast, waits for that event.
        /// </summary>
        private IEnumerator ScrollMonsterAppearAnimation()
        {
            // eye
            yield return new WaitForSeconds(_monsterAppearDelay);
            _scrollMonster.Appear();
            
            // eye idle
            StartCoroutine(ScrollMonsterPointAnimation());
        }
        
        /// <summary>
        /// Subscribed in Open to the monster's appear-finished event, so the rows start only once
        /// the Animator reports the end of the appear clip.
        /// </summary>
        private void OnScrollMonsterAppearFinished()
        {
            StartCoroutine(AnimateTextRowsAppear());
        }
        
        private IEnumerator AnimateTextRowsAppear()
        {
            int i = 0;
            while (i < _textRows.Count)
            {
                // row
                yield return new WaitForSeconds(_textRowsAppearDelay);
                AudioManager.Instance.PlaySfx("RowAppear");
                // The counter advances as each row is shown, and the loop ends after the last row
                // in the list.
                _textRows[i++].Active = true;
            }
        }
        
        private IEnumerator ScrollMonsterPointAnimation()
        {
            // Random.Range with floats can return either bound. The wait is drawn again on every
            // cycle.
            yield return new WaitForSeconds(UnityEngine.Random.Range(_scrollMonsterPointIntervalMin, _scrollMonsterPointIntervalMax));
            _scrollMonster.Point();
            
            // restart
            StartCoroutine(ScrollMonsterPointAnimation());
        }
        
        public override void Close()
        {
            // Window
            base.Close();
            
            // remove delegate
            PluginsManager.Instance.OnEveryPlayUploaded -= OnEveryPlayShareCompleted;
            PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
            _scrollMonster.OnAppearFinished -= OnScrollMonsterAppearFinished;
            
            // clear strings
            for (int i = 0; i < _textRows.Count; i++)
            {
                // The rows are hidden so the next Open reveals them again from the start.
                _textRows[i].Active = false;
            }
            
            // Stops the appear delay, the row reveal, the endless point loop and any pending
            // restart routine.
            StopAllCoroutines();
        }
        
        /// <summary>
        /// The reward does not arrive here. It arrives through OnRewardedVideoCompleted, which Open
        /// subscribed.
        /// </summary>
        public void OnDoubleCoinsClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");
            
            // invoke video ads
            PluginsManager.Instance.ShowRewardedVideo();
            
            // analytics
            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category = "Game",
                Action = "DoubleCoins",
                Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber)
            });
        }
        
        /// <summary>
        /// Closing first drops the subscriptions and coroutines before the scene changes. The time
        /// scale is set back to 1 so the menu scene does not inherit a different scale.
        /// </summary>
        public void OnMenuButtonClicked()
        {
           // close menu
            Close();
            
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // back to scene selection
            Time.timeScale = 1f;
            // Makes the menu scene open on level selection.
            GameManager.Instance.DefaultMenu = MenuType.LevelSelect;
            GameManager.Instance.LoadSceneAsync(GameScenes.Menu);
        }
        
        public void OnRestartButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // start restart routine
            StartCoroutine(RestartRoutine());
        }
        
        /// <summary>
        /// Triggers Idle and logs the reset with the death count. It waits for the end of the frame
        /// so the Animator takes the Idle trigger before subscribers restart the level.
        /// </summary>
        private IEnumerator RestartRoutine()
        {
            // stop scroll monster
            _scrollMonster.Idle();
            
            // analytics
            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category = "Game",
                Action = "LevelResetMenu",
                Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
                Deaths = DeathCount.ToString()
            });
		
        	// allow scroll monster idle animation to initialise
        	yield return new WaitForEndOfFrame();
            
            // invoke callback
            if (OnGameRestart != null)
            {
                // Nothing happens if no one subscribed.
                OnGameRestart();
            }
        }
        
        public void OnNextButtonClicked()
        {
            // close menu
            Close();
            
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // load next world and level
            GameManager.Instance.WorldScene = (GameScenes)_worldToLoad;
            // The world is stored as an int and cast to GameScenes, so it must match an enum
            // value. Callers set it together with _sceneToLoad and _levelToLoad.
            GameManager.Instance.LevelNumber = _levelToLoad;
            GameManager.Instance.LoadSceneAsync(_sceneToLoad);
        }
        
        /// <summary>
        /// The level is passed 1-based (LevelNumber + 1), matching the number shown in the title.
        /// </summary>
        public void OnVideoShareButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // analytics
            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category = "Game",
                Action = "EveryPlayClick",
                Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber)
            });
            
            // share backup video
            PluginsManager.Instance.ShowSharingModal(GameManager.Instance.WorldName, Title, GameManager.Instance.LevelNumber + 1, DeathCount, CoinsCollected, TotalCoins);
        }
        
        /// <summary>
        /// This button sends the same stats as the replay share, but through the platform's native
        /// share sheet.
        /// </summary>
        public void OnShareButtonClicked()
        {
            // sfx
            AudioManager.Instance.PlaySfx("ButtonClicked");
            
            // analytics
            PluginsManager.Instance.LogEvent(new AnalyticsEvent()
            {
                Category = "Game",
                Action = "Share",
                Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber)
            });
            
            // share native
            PluginsManager.Instance.ShareWithNativeIntent(GameManager.Instance.WorldName, Title, GameManager.Instance.LevelNumber + 1, DeathCount, CoinsCollected, TotalCoins);
        }
        
        /// <summary>
        /// Runs when a replay upload finishes and offers ShareReplayReward through the coins popup.
        /// The bookkeeping below runs only if the player presses Ok.
        /// </summary>
        private void OnEveryPlayShareCompleted()
        {
            // reward
            CoinsPopup popup = UIManager.Instance.GetWindow<CoinsPopup>();
            popup.Amount = PluginsManager.Instance.RemoteData.ShareReplayReward;
            popup.OnOkClicked = delegate {
                // update coins frame
                _coinsFrame.UpdateValue();
                
                // update button
                _videoShareButton.State = VideoShareButton.ShareState.Shared;
                
                // save count
                GameManager.Instance.PlayerData.SharedReplaysCount++;
                // The new share count is saved right after it is incremented, before achievements
                // are reported.
                GameManager.Instance.SyncPlayerData();
                
                // filmd director
                if (!GameManager.Instance.IsAchievementUnlocked("FilmDirector"))
                {
                    // The running share count is passed, not 1. Both achievements are skipped once
                    // already unlocked.
                    GameManager.Instance.IncrementAchievement("FilmDirector", GameManager.Instance.PlayerData.SharedReplaysCount);
                }
                
                // share fun
                if (!GameManager.Instance.IsAchievementUnlocked("ShareFun"))
                {
                    GameManager.Instance.IncrementAchievement("ShareFun", GameManager.Instance.PlayerData.SharedReplaysCount);
                }
                
                // analytics
                PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                {
                    Category = "Game",
                    Action = "EveryPlayShare",
                    Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
                    Value = PluginsManager.Instance.RemoteData.ShareReplayReward
                });
            };
            
            // show ui
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CoinsPopup>());
        }
        
        // called when rewarded video is completed
        public void OnRewardedVideoCompleted()
        {
                // reward
                CoinsPopup popup = UIManager.Instance.GetWindow<CoinsPopup>();
                // Grants Result once more. After Ok the button is disabled until the next Open
                // checks for a video again.
                popup.Amount = Result;
                popup.OnOkClicked = delegate {
                    // update coins frame
                    _coinsFrame.UpdateValue();
                    
                    // reset button
                    _doubleCoinsButton.Interactable = false;
                    
                    // analytics
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Game",
                        Action = "CoinsDoubled",
                        Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber),
                        Value = Result
                    });
                };
                
                // show ui
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CoinsPopup>());
        }
    }
}
