/*
 * Runs one level of a platformer scene. Start looks up the UI windows, subscribes to their events,
 * and builds the level from brush data, placing the player, portals, platforms, obstacles and
 * coins. During play the player's death and teleport events drive the rest. A death updates the
 * counters, then shows the anger-management window or an interstitial ad, or restarts the level. A
 * teleport through the real portal pays out coins, saves progress, unlocks the next level or world
 * and opens the complete menu. Pause, replay, skip and restart change Time.timeScale, recording
 * and the player's running flag through paired coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuavaRa.LevelCreator;
using QuavaRa.UI;
using UnityEngine;

namespace QuavaRa {
    public class GameEngine : MonoBehaviour {

        [SerializeField] FollowCamera _camera;
        [SerializeField] DeathZoneController _deathZone;
        [SerializeField] List<Sprite> _platformSprites;
        [SerializeField] Player _player;
        [SerializeField] Portal _portal;
        [SerializeField] ObjectGenerator _objectGenerator;
        /// <summary>
        /// Deaths since this counter was last reset, compared against the remote
        /// DeathsToAngerManagment threshold in ShouldShowAngerManagment; zeroed on load, replay,
        /// skip, restart and whenever the window is shown.
        /// </summary>
        int _passedDeathsToAngerManagment;
        /// <summary>
        /// Deaths since this counter was last reset, compared against the remote
        /// DeathsToInterstitial threshold; zeroed on load, replay, skip, restart and whenever the
        /// threshold is reached.
        /// </summary>
        int _passedDeathsToInterstitial;
        AngerManagment _angerManagment;
        HUDMenu _hudMenu;
        CompleteMenu _completeMenu;
        PauseMenu _pauseMenu;
        List<Coin> _coins;
        string _title;
        /// <summary>
        /// The level's base reward, used to restore _rewardAmount on replay and restart, because
        /// skipping and character bonuses change _rewardAmount during a run.
        /// </summary>
        int _cachedRewardAmount;
        int _rewardAmount;
        int _coinsCollected;
        int _totalCoins;
        int _deathCount;
        /// <summary>
        /// Whether the player was running when a pause or the anger-management window began;
        /// UnPauseGame and HideAngerManagment restore it, while replay and skip force it to false
        /// so the player does not resume running.
        /// </summary>
        bool _wasPlayerRunning;
        /// <summary>
        /// Read by OnInterstitialAdHide so that an ad closing while a pause or anger-management
        /// window is open does not restart the level underneath it.
        /// </summary>
        bool _isPaused;

        /// <summary>
        /// The setter also rewrites the HUD label as collected/total, so _totalCoins must already
        /// hold the level's real coin count when it is assigned.
        /// </summary>
        public int CoinsCollected {
            get => _coinsCollected;
            set {
                _coinsCollected = value;
                _hudMenu.CoinsLabel.text = $"{_coinsCollected}/{_totalCoins}";
            }
        }

        /// <summary>
        /// Like CoinsCollected, the setter refreshes the HUD label, so it depends on _hudMenu
        /// having been fetched in Start.
        /// </summary>
        public int DeathCount {
            get => _deathCount;
            set {
                _deathCount = value;
                _hudMenu.DeathLabel.text = _deathCount.ToString();
            }
        }

        /// <summary>
        /// The window lookups must come before LoadLevel, because LoadLevel writes the HUD level
        /// name and assigns both HUD-backed properties.
        /// </summary>
        void Start() {
            _angerManagment = UIManager.Instance.GetWindow<AngerManagment>();
            _hudMenu = UIManager.Instance.GetWindow<HUDMenu>();
            _completeMenu = UIManager.Instance.GetWindow<CompleteMenu>();
            _pauseMenu = UIManager.Instance.GetWindow<PauseMenu>();
            _angerManagment.OnSkipLevel += OnAngerManagmentSkipLevel;
            _angerManagment.OnCancel += OnAngerManagmentCancel;
            _hudMenu.OnGamePause += OnPauseGame;
            _pauseMenu.OnGameResume += OnResumeGame;
            _pauseMenu.OnSkipLevel += OnSkipLevel;
            _pauseMenu.OnGameReplay += OnReplayGame;
            _completeMenu.OnGameRestart += OnRestartGame;
            // When an interstitial ad closes, the level restarts unless the game is paused.
            PluginsManager.Instance.OnInterstitialAdHide += OnInterstitialAdHide;
            // Created before LoadLevel, which adds every placed coin to this list for RestartLevel
            // and OnDestroy to walk.
            _coins = new List<Coin>();
            LoadLevel(GameManager.Instance.WorldScene, GameManager.Instance.LevelNumber);
        }

        /// <summary>
        /// Removes every handler added in Start and LoadLevel, including one per coin in _coins,
        /// fake coins as well.
        /// </summary>
        void OnDestroy() {
            _angerManagment.OnSkipLevel -= OnAngerManagmentSkipLevel;
            _angerManagment.OnCancel -= OnAngerManagmentCancel;
            _hudMenu.OnGamePause -= OnPauseGame;
            _pauseMenu.OnGameResume -= OnResumeGame;
            _pauseMenu.OnSkipLevel -= OnSkipLevel;
            _pauseMenu.OnGameReplay -= OnReplayGame;
            _completeMenu.OnGameRestart -= OnRestartGame;
            PluginsManager.Instance.OnInterstitialAdHide -= OnInterstitialAdHide;
            _portal.OnTeleportStarted -= OnPlayerStartTeleporting;
            _portal.OnTeleportFinished -= OnPlayerTeleported;
            _player.OnPlayerStartDying -= OnPlayerStartDying;
            _player.OnPlayerDied -= OnPlayerDied;
            for(int i = 0; i < _coins.Count; i++) {
                var coin = _coins[i];
                coin.OnCoinPickedUp -= OnPlayerCollectedCoin;
            }
        }

        /// <summary>
        /// Resets all counters and rewards, then walks the brush list once and places each object
        /// by category. Brush positions are shifted by the camera centre, so a brush at (10, 4)
        /// with centre (5, 2) lands at (5, 2). Coin totals are counted during the walk, and
        /// recording starts only after every object is placed.
        /// </summary>
        void LoadLevel(GameScenes worldScene, int levelIndex) {
            var level = ResourcesUtility.LoadLevel(worldScene, levelIndex);
            var characterData = level.Character;

            _title = level.General.Title;

            // IndexNumber is zero-based, so index 0 is shown as level 1.
            _hudMenu.LevelName = $"{I2.Loc.ScriptLocalization.Level} {level.General.IndexNumber + 1} - \"{_title}\"";

            _cachedRewardAmount = level.General.RewardAmount;
            _rewardAmount = _cachedRewardAmount;
            _totalCoins = 0;

            DeathCount = 0;
            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;

            _camera.LevelLength = new Vector2(level.Size.width, level.Size.height);
            _camera.Prepare(level.Camera);

            _deathZone.Prepare(level.DeathZone);

            var brushes = level.Brushes;
            for(int i = 0; i < brushes.Count; i++) {
                var brushData = brushes[i];

                switch(brushData.Category) {
                    case BrushCategory.Characters:
                    _player.Active = true;
                    // Only the Characters brush sets up the player, so a level without one keeps
                    // whatever state the player had before.
                    _player.Position = brushData.Position.ToVector2() - _camera.Center;
                    _player.OnPlayerStartDying += OnPlayerStartDying;
                    _player.OnPlayerDied += OnPlayerDied;
                    _player.Controller.MoveSpeed = characterData.MoveSpeed;
                    _player.Controller.JumpHeight = characterData.JumpHeight;
                    _player.Controller.TimeToJumpApex = characterData.TimeToJumpApex;
                    _player.Controller.Type = characterData.Control;
                    _player.Flipped = brushData.Flipped;
                    var overrider = ResourcesUtility.LoadCharacterAnimator(GameManager.Instance.PlayerData.SelectedCharacter);
                    _player.Animator.runtimeAnimatorController = overrider;
                    _player.Prepare();
                    break;

                    case BrushCategory.Misc:
                    Portal portal;
                    // Only a real portal gets the teleport handlers and uses the scene's own
                    // _portal; fake portals come from the object generator and never end the
                    // level.
                    if(!brushData.IsFake) {
                        portal = _portal;
                        portal.OnTeleportStarted += OnPlayerStartTeleporting;
                        portal.OnTeleportFinished += OnPlayerTeleported;
                    }
                    else {
                        portal = _objectGenerator.GetLevelObject<Portal>(brushData.Category);
                    }
                    portal.Active = true;
                    portal.transform.parent = transform;
                    portal.Position = brushData.Position.ToVector2() - _camera.Center;
                    portal.Flipped = brushData.Flipped;
                    portal.IsFake = brushData.IsFake;
                    break;

                    case BrushCategory.Platforms:
                    var platform = _objectGenerator.GetLevelObject<Platform>(brushData.Category);
                    platform.Active = true;
                    platform.transform.parent = transform;
                    platform.Position = brushData.Position.ToVector2() - _camera.Center;
                    // brushData.Index selects the sprite by position in the serialized
                    // _platformSprites list.
                    platform.Sprite = _platformSprites[brushData.Index];
                    platform.Flipped = brushData.Flipped;
                    platform.IsFake = brushData.IsFake;
                    break;

                    case BrushCategory.Obstacles:
                    var obstacle = _objectGenerator.GetLevelObject<Obstacle>(brushData.Category);
                    obstacle.Active = true;
                    obstacle.transform.parent = transform;
                    obstacle.Position = brushData.Position.ToVector2() - _camera.Center;
                    obstacle.Flipped = brushData.Flipped;
                    obstacle.IsFake = brushData.IsFake;
                    break;

                    case BrushCategory.Collectables:
                    var coin = _objectGenerator.GetLevelObject<Coin>(brushData.Category);
                    coin.Active = true;
                    coin.transform.parent = transform;
                    coin.Position = brushData.Position.ToVector2() - _camera.Center;
                    coin.OnCoinPickedUp += OnPlayerCollectedCoin;
                    coin.IsFake = brushData.IsFake;
                    // Fake coins are kept in _coins so that they restart and unsubscribe with the
                    // rest, but they do not count toward _totalCoins.
                    _coins.Add(coin);
                    if(!coin.IsFake) {
                        _totalCoins++;
                    }
                    break;
                }
            }

            // Assigned after the loop so the HUD shows the final real-coin total, for example 0/3
            // for three real coins and one fake.
            CoinsCollected = 0;

            // The player's appear animation runs only in the callback passed to StartRecording,
            // after recording has started.
            PluginsManager.Instance.StartRecording(() => {
                _player.AnimateAppearState();
            });
        }

        /// <summary>
        /// The player restarts at once. The death zone, portal and coins reset, and recording
        /// restarts, only in the callback the camera's Restart invokes.
        /// </summary>
        void RestartLevel() {
            _player.Restart();
            _camera.Restart(() => {
                _deathZone.Restart();
                _portal.Restart();

                for(int i = 0; i < _coins.Count; i++) {
                    var coin = _coins[i];
                    coin.Restart();
                }

                PluginsManager.Instance.StartRecording(() => {
                    _player.AnimateAppearState();
                });
            });
        }

        /// <summary>
        /// Resets the counters and reward to the level's starting values, then unpauses; the scene
        /// restarts only if the camera was following the player at that point.
        /// </summary>
        IEnumerator ReplayGame() {
            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;
            _rewardAmount = _cachedRewardAmount;

            DeathCount = 0;
            CoinsCollected = 0;

            _wasPlayerRunning = false;

            // Waits for the whole unpause, including its end-of-frame wait, before checking the
            // camera.
            yield return StartCoroutine(UnPauseGame());

            if(_camera.IsFollowing) {
                _camera.IsFollowing = false;
                _player.AnimateIdleState();
                yield return new WaitForEndOfFrame();
                RestartLevel();
            }
        }

        /// <summary>
        /// Opens the pause menu when the application is paused while the player is running;
        /// otherwise nothing happens.
        /// </summary>
        void OnApplicationPause(bool paused) {
            if(paused && _player.IsRunning) {
                OnPauseGame();
            }
        }

        /// <summary>
        /// Stops recording, running and character sound first. Time freezes only after the end of
        /// the current frame, and the pause menu then opens with the current death count.
        /// </summary>
        IEnumerator PauseGame() {

            _isPaused = true;

            PluginsManager.Instance.PauseRecording();

            // Saved before running is cleared, so UnPauseGame can put the player back in the same
            // state.
            _wasPlayerRunning = _player.IsRunning;

            _player.IsRunning = false;

            AudioManager.Instance.PauseCharacterSound();

            yield return new WaitForEndOfFrame();

            Time.timeScale = 0;

            _pauseMenu.DeathCount = DeathCount;

            UIManager.Instance.OpenWindow(_pauseMenu);
        }

        /// <summary>
        /// Reverses PauseGame. The active window closes and time resumes before the end-of-frame
        /// wait, while sound and the running flag come back only after it.
        /// </summary>
        IEnumerator UnPauseGame() {
            
            _isPaused = false;

            PluginsManager.Instance.ResumeRecording();

            UIManager.Instance.CloseActiveWindow();

            Time.timeScale = 1;

            yield return new WaitForEndOfFrame();

            AudioManager.Instance.ResumeCharacterSound();

            _player.IsRunning = _wasPlayerRunning;
        }

        /// <summary>
        /// Zeroes the reward, so the payout in OnPlayerTeleported becomes 0 for every character
        /// except Slime, which raises the reward to 1. The skip then plays the teleport animation
        /// and triggers the portal. fromAngerManagment is true when called from the
        /// anger-management window, and then the wait for the camera is skipped.
        /// </summary>
        IEnumerator SkipLevel(bool fromAngerManagment = false) {

            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;
            _rewardAmount = 0;
            
            DeathCount = 0;
            CoinsCollected = 0;

            _wasPlayerRunning = false;

            yield return StartCoroutine(UnPauseGame());

            // Yields one frame at a time until the camera is following the player.
            while(!_camera.IsFollowing && !fromAngerManagment) {
                yield return null;
            }

            _player.Disable();
            _camera.IsFollowing = false;

            yield return new WaitForEndOfFrame();

            _player.AnimateTeleportState();
            _portal.Interact();

            // The skipped-level count is saved before both achievements receive it as their
            // progress value.
            GameManager.Instance.PlayerData.SkippedLevelsCount++;
            GameManager.Instance.SyncPlayerData();

            if(!GameManager.Instance.IsAchievementUnlocked("Hacker")) GameManager.Instance.IncrementAchievement("Hacker", GameManager.Instance.PlayerData.SkippedLevelsCount);

            if(!GameManager.Instance.IsAchievementUnlocked("DontSkip")) GameManager.Instance.IncrementAchievement("DontSkip", GameManager.Instance.PlayerData.SkippedLevelsCount);
        }

        /// <summary>
        /// Works like PauseGame but opens the anger-management window and does not pass the death
        /// count.
        /// </summary>
        IEnumerator ShowAngerManagment() {

            _isPaused = true;

            PluginsManager.Instance.PauseRecording();
            
            _wasPlayerRunning = _player.IsRunning;

            _player.IsRunning = false;

            AudioManager.Instance.PauseCharacterSound();

            yield return new WaitForEndOfFrame();

            Time.timeScale = 0;

            UIManager.Instance.OpenWindow(_angerManagment);
        }

        /// <summary>
        /// Works like UnPauseGame, then restarts the level, because this window appears after a
        /// death.
        /// </summary>
        IEnumerator HideAngerManagment() {

            _isPaused = false;

            PluginsManager.Instance.ResumeRecording();

            UIManager.Instance.CloseActiveWindow();

            Time.timeScale = 1;

            yield return new WaitForEndOfFrame();

            AudioManager.Instance.ResumeCharacterSound();

            _player.IsRunning = _wasPlayerRunning;
            
            // Runs after the player's running flag is restored and time has resumed.
            RestartLevel();
        }

        // event callbacks

        void OnPlayerStartDying(float duration) {
            // Runs when the death starts: the camera shakes, both ad counters and the death count
            // rise, and coins collected in this attempt are cleared.
            _camera.Shake(duration);
            _passedDeathsToAngerManagment++;
            _passedDeathsToInterstitial++;
            DeathCount++;
            CoinsCollected = 0;
            // Because of the else, a single death can advance at most one of the two achievements,
            // and BetterDead is checked first.
            if(!GameManager.Instance.IsAchievementUnlocked("BetterDead") &&
                DeathCount >= GameManager.Instance.GetAchievementById("BetterDead").TargetCount) {
                GameManager.Instance.IncrementAchievement("BetterDead", DeathCount);
            }
            else if(!GameManager.Instance.IsAchievementUnlocked("Ouch") &&
                DeathCount >= GameManager.Instance.GetAchievementById("Ouch").TargetCount) {
                GameManager.Instance.IncrementAchievement("Ouch", DeathCount);
            }
        }

        /// <summary>
        /// Decides what follows a death only once recording has stopped. The level restarts here
        /// only if neither the anger-management window nor an interstitial is due; otherwise
        /// HideAngerManagment or OnInterstitialAdHide restarts it.
        /// </summary>
        void OnPlayerDied() {

            PluginsManager.Instance.StopRecording(() => {

                bool shouldShowAngerManagment = ShouldShowAngerManagment();
                bool shouldShowInterstitial = ShouldShowInterstitial(shouldShowAngerManagment);
                
                // ShouldShowAngerManagment is called first and may already start its coroutine,
                // and its result tells ShouldShowInterstitial whether to hold back the ad.
                if(!shouldShowInterstitial && !shouldShowAngerManagment) {
                    RestartLevel();
                }
            });
        }

        /// <summary>
        /// Has a side effect: once the death count reaches the remote threshold, it resets the
        /// counter and starts ShowAngerManagment before returning true.
        /// </summary>
        bool ShouldShowAngerManagment() {
            if(_passedDeathsToAngerManagment >= PluginsManager.Instance.RemoteData.DeathsToAngerManagment) {
                _passedDeathsToAngerManagment = 0;
                StartCoroutine(ShowAngerManagment());
                return true;
            }
            return false;
        }

        /// <summary>
        /// With a threshold of 6, the ad is fetched after 3 deaths (6 / 2) and shown after 6. When
        /// the anger-management window is due at the same time, the counter still resets and true
        /// is returned, but the ad is not shown.
        /// </summary>
        bool ShouldShowInterstitial(bool shouldShowAngerManagment) {
            if(_passedDeathsToInterstitial >= PluginsManager.Instance.RemoteData.DeathsToInterstitial) {
                _passedDeathsToInterstitial = 0;
                if(!shouldShowAngerManagment) {
                    PluginsManager.Instance.ShowInterstitialAd();
                }
                return true;
            }

            // Integer division: a threshold of 5 fetches at 2 deaths.
            if(_passedDeathsToInterstitial == PluginsManager.Instance.RemoteData.DeathsToInterstitial / 2) {
                PluginsManager.Instance.FetchInterstitialAd();
            }

            return false;
        }

        /// <summary>
        /// Turns the pause button off while the teleport runs; OnPlayerTeleported turns it back on
        /// after the complete menu opens.
        /// </summary>
        void OnPlayerStartTeleporting() {
            _hudMenu.PauseButtonEnabled = false;
        }

        /// <summary>
        /// Runs after recording stops. The steps are: apply the selected character's bonus, pay out
        /// coins, update saved deaths and coins, and unlock the next level or world. Then it saves,
        /// logs analytics, fills and opens the complete menu, and updates leaderboard and
        /// achievement progress.
        /// </summary>
        void OnPlayerTeleported() {

            PluginsManager.Instance.StopRecording(() => {

                // Bonuses change the values used by the payout below and by the perfect-run check
                // at the end. For example, Skeleton clears deaths and Bookface fills the coin
                // count.
                switch(GameManager.Instance.PlayerData.SelectedCharacter) {
                    case Character.Slime:
                    _rewardAmount += 1;
                    break;
                    case Character.Bookface:
                    CoinsCollected = _totalCoins;
                    break;
                    case Character.Zombie:
                    // Integer division truncates, so 5 deaths become 2.
                    DeathCount = _deathCount / 2;
                    break;
                    case Character.Ghost:
                    _rewardAmount *= 2;
                    break;
                    case Character.Skeleton:
                    DeathCount = 0;
                    break;
                }

                // Payout is (reward - deaths), floored at 0, times (coins + 1). Reward 10, 3
                // deaths and 2 coins give 7 * 3 = 21; 12 deaths give 0.
                var coins = ((_deathCount > _rewardAmount) ? 0 : _rewardAmount - _deathCount) * (_coinsCollected + 1);

                GameManager.Instance.PlayerCoins += coins;

                var worldName = GameManager.Instance.WorldScene.ToString();
                var thisWorldData = GameManager.Instance.SaveData[GameManager.Instance.WorldScene];
                var thisLevelData = thisWorldData.Levels[GameManager.Instance.LevelNumber];

                var levelDeathsCache = thisLevelData.Deaths;
                var levelCollectedCoinsCache = thisLevelData.CollectedCoins;

                // Adding these differences sets the level's saved Deaths and CollectedCoins to
                // this run's values, and moves the world totals by the same amounts. For example,
                // a saved 5 deaths and a run of 2 give -3 to both.
                var deathAmount = _deathCount - levelDeathsCache;
                var coinsAmount = _coinsCollected - levelCollectedCoinsCache;

                thisLevelData.Deaths += deathAmount;
                thisLevelData.CollectedCoins += coinsAmount;
                thisWorldData.Deaths += deathAmount;
                thisWorldData.CollectedCoins += coinsAmount;

                _completeMenu.LevelToLoad = GameManager.Instance.LevelNumber + 1;
                _completeMenu.WorldToLoad = (int)GameManager.Instance.WorldScene;

                // If another level exists in this world, it is unlocked and the menu stays in this
                // world. Otherwise the world is marked completed and the menu moves to level 0 of
                // the next world.
                if(_completeMenu.LevelToLoad < thisWorldData.Levels.Count) {
                    var nextLevelData = thisWorldData.Levels[_completeMenu.LevelToLoad];
                    nextLevelData.Locked = false;
                    _completeMenu.SceneToLoad = GameManager.Instance.WorldScene;
                }
                else {
                    GameManager.Instance.PlayerData.CompletedWorlds.Add(GameManager.Instance.WorldScene);
                    _completeMenu.LevelToLoad = 0;
                    _completeMenu.WorldToLoad++;
                    // The next world exists when its integer value is at most the number of
                    // GameScenes names minus one; it is then unlocked and saved at once.
                    int length = Enum.GetNames(typeof(GameScenes)).Length;
                    if(_completeMenu.WorldToLoad <= length - 1) {
                        var nextWorldData = GameManager.Instance.SaveData[(GameScenes) _completeMenu.WorldToLoad];
                        nextWorldData.Locked = false;
                        ResourcesUtility.SaveDataToBson(nextWorldData, ((GameScenes) _completeMenu.WorldToLoad).ToString(), "dat");
                        GameManager.Instance.DefaultMenu = MenuType.WorldSelect;
                        _completeMenu.SceneToLoad = GameScenes.Menu;
                    }
                    else {
                        GameManager.Instance.DefaultMenu = MenuType.MainMenu;
                        _completeMenu.SceneToLoad = GameScenes.Menu;
                    }
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent {
                        Category = "Game",
                        Action = "WorldCompleted",
                        Label = $"{GameManager.Instance.WorldIndex}",
                        Deaths = thisWorldData.Deaths.ToString()
                    });
                }
                // Player data is synced before this world's data is saved, and both happen before
                // the complete menu opens.
                GameManager.Instance.SyncPlayerData();

                ResourcesUtility.SaveDataToBson(thisWorldData, worldName, "dat");

                PluginsManager.Instance.LogEvent(new AnalyticsEvent {
                    Category = "Game",
                    Action = "LevelCompleted",
                    Label = $"{GameManager.Instance.WorldIndex}-{GameManager.Instance.LevelNumber}",
                    Value = coins,
                    Deaths = _deathCount.ToString(),
                    TotalCoins = _totalCoins.ToString(),
                    CollectedCoins = _coinsCollected.ToString()
                });

                _completeMenu.Title = _title;
                _completeMenu.RewardAmount = _rewardAmount;
                _completeMenu.DeathCount = _deathCount;
                _completeMenu.CoinsCollected = _coinsCollected;
                _completeMenu.TotalCoins = _totalCoins;
                _completeMenu.Result = coins;

                UIManager.Instance.OpenWindow(_completeMenu);

                _hudMenu.PauseButtonEnabled = true;

                // The world's total deaths go to the leaderboard only once the world is in
                // CompletedWorlds, which includes the case of it being added just above.
                if(GameManager.Instance.PlayerData.CompletedWorlds.Contains(GameManager.Instance.WorldScene)) {
                    GameManager.Instance.ReportScore(GameManager.Instance.WorldLeaderboardId, thisWorldData.Deaths);
                }

                if(!GameManager.Instance.IsAchievementUnlocked(GameManager.Instance.WorldAchievementId)) {
                    GameManager.Instance.IncrementAchievement(GameManager.Instance.WorldAchievementId, GameManager.Instance.LevelNumber + 1);
                }

                if(!GameManager.Instance.IsAchievementUnlocked(GameManager.Instance.WorldCoinsAchievementId)) {
                    GameManager.Instance.IncrementAchievement(GameManager.Instance.WorldCoinsAchievementId, thisWorldData.CollectedCoins);
                }

                // A perfect run is judged on the values after the character bonus, so Skeleton and
                // Bookface runs can qualify even with deaths or missed coins.
                if(DeathCount == 0 && CoinsCollected == _totalCoins) {
                    switch(GameManager.Instance.WorldScene) {
                        case GameScenes.Forest:
                        switch(GameManager.Instance.LevelNumber) {
                            case 19:
                            if(!GameManager.Instance.IsAchievementUnlocked("ItalianPlumber")) {
                                GameManager.Instance.IncrementAchievement("ItalianPlumber", 1);
                            }
                            break;

                            case 36:
                            if(!GameManager.Instance.IsAchievementUnlocked("NoKnock")) {
                                GameManager.Instance.IncrementAchievement("NoKnock", 1);
                            }
                            break;

                            case 59:
                            if(!GameManager.Instance.IsAchievementUnlocked("LuxTown")) {
                                GameManager.Instance.IncrementAchievement("LuxTown", 1);
                            }
                            break;
                        }
                        break;

                        case GameScenes.Castle:
                        switch(GameManager.Instance.LevelNumber) {
                            case 23:
                            if(!GameManager.Instance.IsAchievementUnlocked("NoCavities")) {
                                GameManager.Instance.IncrementAchievement("NoCavities", 1);
                            }
                            break;

                            case 31:
                            if(!GameManager.Instance.IsAchievementUnlocked("GreedGood")) {
                                GameManager.Instance.IncrementAchievement("GreedGood", 1);
                            }
                            break;

                            case 59:
                            if(!GameManager.Instance.IsAchievementUnlocked("GetDog")) {
                                GameManager.Instance.IncrementAchievement("GetDog", 1);
                            }
                            break;
                        }
                        break;

                        case GameScenes.Cave:
                        switch(GameManager.Instance.LevelNumber) {
                            case 16:
                            if(!GameManager.Instance.IsAchievementUnlocked("FinalEcho")) {
                                GameManager.Instance.IncrementAchievement("FinalEcho", 1);
                            }
                            break;

                            case 40:
                            if(!GameManager.Instance.IsAchievementUnlocked("ComplexMind")) {
                                GameManager.Instance.IncrementAchievement("ComplexMind", 1);
                            }
                            break;

                            case 59:
                            if(!GameManager.Instance.IsAchievementUnlocked("NoOne")) {
                                GameManager.Instance.IncrementAchievement("NoOne", 1);
                            }
                            break;
                        }
                        break;
                    }
                }

                PluginsManager.Instance.UniRateLogEvent();
            });
        }

        /// <summary>
        /// Each pickup raises the count by one and refreshes the HUD through the property setter.
        /// </summary>
        void OnPlayerCollectedCoin() {
            CoinsCollected++;
        }

        // button callbacks

        void OnPauseGame() {
            // Shared by the HUD pause button and OnApplicationPause.
            StartCoroutine(PauseGame());
        }

        void OnResumeGame() {
            StartCoroutine(UnPauseGame());
        }

        void OnSkipLevel() {
            StartCoroutine(SkipLevel());
        }

        /// <summary>
        /// Resets the counters and reward like a replay, but closes the active window and restarts
        /// at once, without touching time scale or recording.
        /// </summary>
        void OnRestartGame() {
            _passedDeathsToAngerManagment = 0;
            _passedDeathsToInterstitial = 0;
            _rewardAmount = _cachedRewardAmount;

            DeathCount = 0;
            CoinsCollected = 0;

            UIManager.Instance.CloseActiveWindow();

            RestartLevel();
        }

        void OnReplayGame() {
            StartCoroutine(ReplayGame());
        }

        void OnAngerManagmentCancel() {
            StartCoroutine(HideAngerManagment());
        }

        /// <summary>
        /// Passes true so SkipLevel does not wait for the camera to follow the player.
        /// </summary>
        void OnAngerManagmentSkipLevel() {
            StartCoroutine(SkipLevel(true));
        }

        /// <summary>
        /// Restarts the level after an ad shown from ShouldShowInterstitial, unless a pause or
        /// anger-management window set _isPaused.
        /// </summary>
        void OnInterstitialAdHide() {
            if(!_isPaused) {
                RestartLevel();
            }
        }
    }
}
