/*
 * Routes the outside services the game uses through one singleton and turns their callbacks into
 * C# events for the rest of the game: store purchases, interstitial and rewarded ads, Social
 * achievements and leaderboards, replay recording and sharing, Unity Analytics and rating. Awake
 * creates the ad component and the recorder. Init is guarded so it runs once; it builds the store
 * from the serialized in-app items, starts loading ads and reads the first-launch flag. The
 * rewarded-video cooldown is kept in two places: GameSettings holds its length and a UTC tick
 * timestamp so it outlasts the app, while _cooldownEnd and CooldownRoutine count it down in real
 * time during a session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Services;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace QuavaRa
{
    /// <summary>
    /// The game's one door to outside services: store, ads, game service (Social), replay
    /// recording and sharing, analytics and rating. Everything else calls these members only.
    /// </summary>
    [Prefab("PluginsManager")]
    public class PluginsManager : SingletonMonoBehaviour<PluginsManager>
    {
        #region Fields

        /// <summary>
        /// Init writes every serialized in-app item into its InAppItems under the item's Id.
        /// </summary>
        [SerializeField]
        private RemoteData      _remoteData;
        [SerializeField]
        private List<InAppData> _inAppItems;
        [SerializeField]
        private string          _supportEmail;
        [SerializeField]
        private string          _freeGameLink;

        private AdService       _ads;
        private ReplayRecorder  _recorder;
        private StoreStandIn    _storeController;
        private bool            _isInitialized;
        private bool            _isFirstLaunch;
        private bool            _isCooldownRunning;
        /// <summary>
        /// A Time.realtimeSinceStartup value, not wall-clock time; it means something only while
        /// _isCooldownRunning is true.
        /// </summary>
        private float           _cooldownEnd;
        /// <summary>
        /// Kept so that starting a new cooldown can stop the old routine first.
        /// </summary>
        private Coroutine       _cooldownRoutine;

        #endregion

        #region Events

        public event Action                                 OnInterstitialAdHide;
        public event Action                                 OnRewardedVideoCompleted;
        public event Action                                 OnRewardedVideoTimerExpired;
        public event Action                                 OnEveryPlayUploaded;
        public event Action<bool>                           OnGamePause;
        public event Action<Product>                        OnPurchaseInAppCompleted;
        public event Action<Product, PurchaseFailureReason> OnPurchaseInAppFailed;
        public event Action<bool>                           OnPurchasesRestored;

        #endregion

        #region Properties

        public RemoteData RemoteData
        {
            get
            {
                return _remoteData;
            }
        }

        /// <summary>
        /// The store items in the prefab's order (the Shop pairs them with its items by position).
        /// </summary>
        public List<InAppData> InAppItems
        {
            get
            {
                return _inAppItems;
            }
        }

        /// <summary>
        /// Null until Init has started the store.
        /// </summary>
        public StoreStandIn StoreController
        {
            get
            {
                return _storeController;
            }
        }

        /// <summary>
        /// The first-launch flag as Init read it, before clearing the stored one.
        /// </summary>
        public bool IsFirstLaunch
        {
            get
            {
                return _isFirstLaunch;
            }
        }

        public bool RewardedVideoAvailable
        {
            get
            {
                return _ads.RewardedVideoReady;
            }
        }

        /// <summary>
        /// Whole seconds left before the next rewarded video, 0 when no cooldown runs.
        /// </summary>
        public int RewardedVideoCooldown
        {
            get
            {
                if (!_isCooldownRunning)
                    return 0;

                // Ceiling rounds up, so 2.3 s left shows as 3 and the count reaches 0 only when
                // time is up; Max covers the frames between the end time and the routine clearing
                // the flag.
                return Math.Max(0, (int)Math.Ceiling(_cooldownEnd - Time.realtimeSinceStartup));
            }
        }

        public bool IsRecordingSupported
        {
            get
            {
                return _recorder.IsSupported;
            }
        }

        public bool IsReadyForRecording
        {
            get
            {
                return _recorder.IsReady;
            }
        }

        #endregion

        #region Methods from Base Class

        protected override void Awake()
        {
            base.Awake();

            // Added as a component on this object; RewardedVideoAvailable reads it, so it needs
            // Awake to have run.
            _ads        = gameObject.AddComponent<AdService>();
            _recorder   = new ReplayRecorder();
        }

        private void OnApplicationPause(bool paused)
        {
            // Unity passes true when the app goes to the background and false when it returns;
            // listeners get the flag unchanged.
            if (OnGamePause != null)
                OnGamePause(paused);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the store with the in-app items, loads ads, reads and clears the first-launch
        /// flag and resumes a rewarded-video cooldown left from an earlier run. Runs once.
        /// </summary>
        public void Init()
        {
            if (_isInitialized)
                return;

            // Set first, so any later call returns at once, even one made after something below
            // has thrown.
            _isInitialized = true;

            List<ProductDefinition> definitions = new List<ProductDefinition>();
            for (int i = 0; i < _inAppItems.Count; ++i)
            {
                // Each item is written into RemoteData by Id and also becomes a product definition
                // of its type, in the list's order.
                _remoteData.InAppItems[_inAppItems[i].Id] = _inAppItems[i];
                definitions.Add(new ProductDefinition(_inAppItems[i].Id, _inAppItems[i].Type));
            }
            _storeController = new StoreStandIn(definitions);

            _ads.LoadInterstitial();
            _ads.LoadRewardedVideo();

            // Read before clearing, so IsFirstLaunch stays true for the whole first session even
            // though the stored flag is already false.
            _isFirstLaunch = GameSettings.IsFirstLaunch;
            GameSettings.IsFirstLaunch = false;

            // The stored start time is wall-clock time, so a cooldown also counts down while the
            // game is not running.
            long startTicks;
            if (GameSettings.RewardedVideoCooldown > 0 &&
                long.TryParse(GameSettings.LastTimestamp, NumberStyles.Integer, CultureInfo.InvariantCulture, out startTicks))
            {
                // Seconds elapsed, worked out from UTC ticks: a 300 s cooldown stored 120 s ago
                // leaves 180 s. A clock set back gives a negative elapsed time, which is clamped
                // to 0, so the full cooldown remains.
                double elapsed = Math.Max(0, (DateTime.UtcNow.Ticks - startTicks) / (double)TimeSpan.TicksPerSecond);
                double left = GameSettings.RewardedVideoCooldown - elapsed;

                // If the cooldown ran out while the game was closed, the stored values are cleared
                // and no routine starts.
                if (left > 0)
                    StartCooldown((float)left);
                else
                    ClearStoredCooldown();
            }
            else if (GameSettings.RewardedVideoCooldown != 0)
            {
                // A nonzero cooldown whose timestamp cannot be parsed, or a negative cooldown,
                // cannot be resumed and is dropped.
                ClearStoredCooldown();
            }

            // A single Sync saves the cleared first-launch flag together with any cooldown change.
            GameSettings.Sync();
        }

        #region Ads

        public void FetchInterstitialAd()
        {
            _ads.LoadInterstitial();
        }

        /// <summary>
        /// OnInterstitialAdHide is raised when the ad closes; with no ad loaded it is raised at
        /// once (nothing to wait for) and the next ad is loaded.
        /// </summary>
        public void ShowInterstitialAd()
        {
            // ShowInterstitial returns false when nothing was shown; the close callback would then
            // never arrive, so the hide event is raised here.
            if (!_ads.ShowInterstitial(RaiseInterstitialAdHide))
            {
                _ads.LoadInterstitial();
                RaiseInterstitialAdHide();
            }
        }

        /// <summary>
        /// Takes the same path as ShowInterstitialAd.
        /// </summary>
        public void ShowChartboostInterstitial()
        {
            ShowInterstitialAd();
        }

        public void ShowChartboostMoreApps()
        {
            _ads.ShowMoreApps();
        }

        /// <summary>
        /// Coins are paid by the listeners of OnRewardedVideoCompleted; the next video is loaded
        /// as soon as one completes.
        /// </summary>
        public void ShowRewardedVideo()
        {
            // This runs only through the ad service's completion callback; the next video starts
            // loading before listeners react.
            _ads.ShowRewardedVideo(() =>
            {
                _ads.LoadRewardedVideo();

                if (OnRewardedVideoCompleted != null)
                    OnRewardedVideoCompleted();
            });
        }

        /// <summary>
        /// Stores the cooldown with its start time and counts it down in real time;
        /// OnRewardedVideoTimerExpired is raised at 0.
        /// </summary>
        public void RewardedVideoTimer(int seconds)
        {
            GameSettings.RewardedVideoCooldown = seconds;
            // The ticks are stored as an invariant-culture string so Init's invariant parse reads
            // them under any locale, and they are synced now so the cooldown survives the app
            // being killed.
            GameSettings.LastTimestamp = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
            GameSettings.Sync();

            // Replaces any cooldown already counting down.
            StartCooldown(seconds);
        }

        #endregion

        #region Game service

        public void AuthenticateAtGameService(Action<bool> callback)
        {
            // Answer drops the result when no callback was given.
            Social.localUser.Authenticate(success => Answer(callback, success));
        }

        /// <summary>
        /// percent runs from 0 to 100.
        /// </summary>
        public void IncrementAchievement(string id, float percent, Action<bool> callback = null)
        {
            Social.ReportProgress(id, percent, success => Answer(callback, success));
        }

        public void ReportScore(string id, long score, Action<bool> callback = null)
        {
            // Social.ReportScore takes the score before the leaderboard id.
            Social.ReportScore(score, id, success => Answer(callback, success));
        }

        public void ShowAchievements()
        {
            Social.ShowAchievementsUI();
        }

        public void ShowLeaderboards()
        {
            Social.ShowLeaderboardUI();
        }

        #endregion

        #region Recording and sharing

        /// <summary>
        /// Records only when the player turned recording on and it is available; done is called
        /// either way.
        /// </summary>
        public void StartRecording(Action done)
        {
            // Recording starts only when all three hold; otherwise nothing is recorded and no
            // error is raised.
            if (GameSettings.IsRecording && IsRecordingSupported && IsReadyForRecording)
                _recorder.StartRecording();

            // done is called right after, within this same call.
            if (done != null)
                done();
        }

        public void StopRecording(Action done)
        {
            _recorder.StopRecording();

            if (done != null)
                done();
        }

        public void PauseRecording()
        {
            _recorder.PauseRecording();
        }

        public void ResumeRecording()
        {
            _recorder.ResumeRecording();
        }

        /// <summary>
        /// Opens the sharing screen for the last replay; OnEveryPlayUploaded is raised when its
        /// upload completes.
        /// </summary>
        public void ShowSharingModal(string worldName, string title, int level, int deaths, int coins, int totalCoins)
        {
            // These key names are what the recorder receives along with the replay.
            Dictionary<string, object> metadata = new Dictionary<string, object>
            {
                { "world", worldName },
                { "title", title },
                { "level", level },
                { "deaths", deaths },
                { "coins", coins },
                { "totalCoins", totalCoins }
            };

            _recorder.ShowSharing(metadata, () =>
            {
                if (OnEveryPlayUploaded != null)
                    OnEveryPlayUploaded();
            });
        }

        public void ShowEveryPlay()
        {
            _recorder.ShowCommunityPage();
        }

        public void ShareWithNativeIntent(string worldName, string title, int level, int deaths, int coins, int totalCoins)
        {
            NativeShare.Share(string.Format("I finished level {0} \"{1}\" in {2} with {3} deaths and {4}/{5} coins!",
                level, title, worldName, deaths, coins, totalCoins));
        }

        #endregion

        #region Links

        public void EmailSupport()
        {
            string subject = string.Format("Support (version {0})", GameManager.Instance.Version);
            // The subject is escaped so that characters such as its spaces are percent-encoded
            // inside the mailto URL.
            Application.OpenURL(string.Format("mailto:{0}?subject={1}", _supportEmail, Uri.EscapeDataString(subject)));
        }

        public void FreeGame()
        {
            Application.OpenURL(_freeGameLink);
        }

        #endregion

        #region Analytics and rating

        /// <summary>
        /// Sent as a custom event named after the category; unset fields are left out.
        /// </summary>
        public void LogEvent(AnalyticsEvent e)
        {
            // AddIfSet skips null values, so an event carries only the fields that were filled in.
            Dictionary<string, object> data = new Dictionary<string, object>();
            AddIfSet(data, "Action", e.Action);
            AddIfSet(data, "Label", e.Label);
            AddIfSet(data, "Value", e.Value);
            AddIfSet(data, "Deaths", e.Deaths);
            AddIfSet(data, "TotalCoins", e.TotalCoins);
            AddIfSet(data, "CollectedCoins", e.CollectedCoins);

            Analytics.CustomEvent(e.Category, data);
        }

        public void LogInApp(AnalyticsInApp inApp)
        {
            // Revenue is cast to decimal before it is multiplied, so a revenue of 0.99 with
            // quantity 2 is reported as 1.98.
            Analytics.Transaction(inApp.SKU, (decimal)inApp.Revenue * inApp.Quantity, inApp.Currency, null, null);
        }

        public void UniRateLogEvent()
        {
            UniRate.Instance.LogEvent(true);
        }

        #endregion

        #region Store

        public void PurchaseItem(Product product)
        {
            // Before Init there is no store, so the failure is raised at once with
            // PurchasingUnavailable.
            if (_storeController == null)
            {
                RaisePurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }

            _storeController.Purchase(product, p =>
            {
                if (OnPurchaseInAppCompleted != null)
                    OnPurchaseInAppCompleted(p);
            }, RaisePurchaseFailed);
        }

        public void RestorePurchases()
        {
            if (_storeController == null)
            {
                // Without a store, restoring reports failure at once.
                RaisePurchasesRestored(false);
                return;
            }

            _storeController.Restore(RaisePurchasesRestored);
        }

        #endregion

        #endregion

        #region Private Methods

        private void StartCooldown(float seconds)
        {
            // Only one cooldown routine runs at a time.
            if (_cooldownRoutine != null)
                StopCoroutine(_cooldownRoutine);

            _isCooldownRunning  = true;
            // The end time is in real-time seconds since startup: now at 50 plus 180 gives 230.
            _cooldownEnd        = Time.realtimeSinceStartup + seconds;
            _cooldownRoutine    = StartCoroutine(CooldownRoutine());
        }

        private void ClearStoredCooldown()
        {
            // Clears both stored values so the next Init finds nothing to resume.
            GameSettings.RewardedVideoCooldown = 0;
            GameSettings.LastTimestamp = string.Empty;
            GameSettings.Sync();
        }

        private void RaiseInterstitialAdHide()
        {
            if (OnInterstitialAdHide != null)
                OnInterstitialAdHide();
        }

        private void RaisePurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (OnPurchaseInAppFailed != null)
                OnPurchaseInAppFailed(product, reason);
        }

        private void RaisePurchasesRestored(bool success)
        {
            if (OnPurchasesRestored != null)
                OnPurchasesRestored(success);
        }

        /// <summary>
        /// Used by the game-service calls, all of which accept a null callback.
        /// </summary>
        private static void Answer(Action<bool> callback, bool success)
        {
            if (callback != null)
                callback(success);
        }

        private static void AddIfSet(Dictionary<string, object> data, string key, object value)
        {
            if (value != null)
                data.Add(key, value);
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Real time, so the cooldown also runs while Time.timeScale is 0.
        /// </summary>
        private IEnumerator CooldownRoutine()
        {
            // Checked once a frame against real time.
            while (Time.realtimeSinceStartup < _cooldownEnd)
            {
                yield return null;
            }

            // State and stored values are cleared before the event, so listeners reading
            // RewardedVideoCooldown see 0, and a new timer they start from the event is not undone
            // afterwards.
            _cooldownRoutine    = null;
            _isCooldownRunning  = false;
            ClearStoredCooldown();

            if (OnRewardedVideoTimerExpired != null)
                OnRewardedVideoTimerExpired();
        }

        #endregion
    }
}
