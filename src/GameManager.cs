/*
 * Acts as the persistent game singleton. At startup it loads player data and per-world save data
 * from BSON files, and if the stored version differs it updates world and level coin totals from
 * the predefined data. It then waits out the splash screen and loads the main menu before starting
 * music, ads and game service sign-in. Player data stays in memory, and SyncPlayerData writes it
 * back to disk. Achievement and leaderboard lookups use dictionaries built from inspector lists in
 * Awake, so they only work after Awake has run. The World* properties all derive from _worldScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRa.UI;
using UnityEngine.SceneManagement;
using QuavaRa.LevelCreator;

namespace QuavaRa
{
	[Prefab("GameManager")]
	public class GameManager : SingletonMonoBehaviour<GameManager>
	{
		#region Constants

		/// <summary>
		/// While scene activation is disallowed, Unity holds LoadSceneAsync progress at 0.9.
		/// Reaching this value therefore means loading has finished and only activation remains.
		/// </summary>
		private const float _progressToWaitFor = 0.9f;

		private const string ForestName = "THE HAUNTED FOREST";
		private const string CastleName = "THE CASTLE OF ILLUSIONS";
		private const string CaveName = "THE BLACK CAVE";

		#endregion

		#region Fields
		
		/// <summary>
		/// Applied to Application.targetFrameRate in Awake.
		/// </summary>
		[SerializeField]
		[Header("General")]
		private int _fps;
		[SerializeField]
		private string _version;
		/// <summary>
		/// Extra seconds to wait after the engine's splash screen ends, before the main menu starts
		/// loading.
		/// </summary>
		[SerializeField]
		private float _splashScreenTime;

		[SerializeField]
		[Header("Game Services")]
		private List<Achievement> _achievements;
        /// <summary>
        /// Filled in Awake from _achievements, keyed by Id. If two entries share an Id, the later
        /// one wins because the indexer overwrites.
        /// </summary>
        private Dictionary<string, Achievement> _categorizedAchievements;
        [SerializeField]
        private List<Leaderboard> _leaderboards;
        private Dictionary<string, Leaderboard> _categorizedLeaderboards;

		private MenuType _defaultMenu;
		private int _levelNumber;
		/// <summary>
		/// Defaults to Forest. Every World* property switches on this value.
		/// </summary>
		private GameScenes _worldScene = GameScenes.Forest;
		/// <summary>
		/// Set by LoadSceneAsync before the Loading scene is opened, and exposed through
		/// SceneToLoad.
		/// </summary>
		private GameScenes _sceneToLoad;

		private PlayerData _playerData;
		/// <summary>
		/// Awake fills this with one entry for each world from Forest through Cave.
		/// </summary>
		private Dictionary<GameScenes, WorldSaveData> _saveData;

		#endregion

		#region Constructors
		
		protected GameManager()
		{
		}
		
		#endregion

		#region Properties

		public string Version
		{
			get
			{
				return _version;
			}
			set
			{
				_version = value;
			}
		}
		public float SplashScreenTime
		{
			get
			{
				return _splashScreenTime;
			}
			set
			{
				_splashScreenTime = value;
			}
		}
		
		public GameScenes WorldScene
		{
			get
			{
				return _worldScene;
			}
			set
			{
				_worldScene = value;
			}
		}

		/// <summary>
		/// Returns an empty string for any scene that is not one of the three worlds. The id
		/// properties below follow the same rule.
		/// </summary>
		public string WorldName
		{
			get
			{
				switch(_worldScene)
				{
				case GameScenes.Forest:
					return ForestName;
				case GameScenes.Castle:
					return CastleName;
				case GameScenes.Cave:
					return CaveName;
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// These ids are keys into _categorizedAchievements, so each one needs an entry in
		/// _achievements with the same Id.
		/// </summary>
		public string WorldAchievementId
		{
			get
			{
				switch(_worldScene)
				{
				case GameScenes.Forest:
					return "AmongTrees";
				case GameScenes.Castle:
					return "EndIlllusions";
				case GameScenes.Cave:
					return "AloneDark";
				default:
					return string.Empty;
				}
			}
		}

		public string WorldCoinsAchievementId
		{
			get
			{
				switch(_worldScene)
				{
				case GameScenes.Forest:
					return "ForestWealth";
				case GameScenes.Castle:
					return "MoneyIllusion";
				case GameScenes.Cave:
					return "PirateTreasure";
				default:
					return string.Empty;
				}
			}
        }

        public string WorldLeaderboardId
        {
            get
            {
                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        return "HauntedForest";
                    case GameScenes.Castle:
                        return "CastleIllusions";
                    case GameScenes.Cave:
                        return "BlackCave";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns -1 for non-world scenes such as MainMenu or Loading.
        /// </summary>
        public int WorldIndex
        {
            get
            {
                switch (_worldScene)
                {
                    case GameScenes.Forest:
                        return 0;
                    case GameScenes.Castle:
                        return 1;
                    case GameScenes.Cave:
                        return 2;
                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Parses the active scene's name into GameScenes, so every scene name must match an enum
        /// member exactly or Enum.Parse throws.
        /// </summary>
        public GameScenes ActiveScene
        {
            get
            {
                return (GameScenes)Enum.Parse(typeof(GameScenes), SceneManager.GetActiveScene().name);
            }
        }

		public MenuType DefaultMenu
		{
			get
			{
				return _defaultMenu;
			}
			set
			{
				_defaultMenu = value;
			}
		}

		public int LevelNumber
		{
			get
			{
				return _levelNumber;
			}
			set
			{
				_levelNumber = value;
			}
		}

		public GameScenes SceneToLoad
		{
			get
			{
				return _sceneToLoad;
			}
		}

		public PlayerData PlayerData
		{
			get
			{
				return _playerData;
			}
		}

		public Dictionary<GameScenes, WorldSaveData> SaveData
		{
			get
			{
				return _saveData;
			}
		}
		
		#endregion
		
		#region Methods from Base Class

		protected override void Awake()
		{
			base.Awake();

			Application.targetFrameRate = _fps;

			// On the very first run a fresh PlayerData is created and saved at once, so later
			// loads and SyncPlayerData work on an existing file.
			if (ResourcesUtility.CheckIfDataFileExists ("PlayerData", "dat"))
			{
				_playerData = ResourcesUtility.LoadDataFromBson<PlayerData> ("PlayerData", "dat");
			}
			else
			{
				_playerData = ResourcesUtility.CreateDataFile<PlayerData>();

				ResourcesUtility.SaveDataToBson(_playerData, "PlayerData", "dat");
			}

			_saveData = new Dictionary<GameScenes, WorldSaveData>();

			bool shouldResyncData = false;
			// The new version is stored immediately, so the resync below runs only once per
			// version change. On a first run the empty default LastVersion also counts as a
			// change.
			if(GameSettings.LastVersion != Version)
			{
				shouldResyncData = true;

				GameSettings.LastVersion = Version;
				GameSettings.Sync();
			}

			// Walks the enum by integer value, which assumes the world scenes sit contiguously
			// from Forest to Cave.
			for(int i = (int)GameScenes.Forest; i <= (int)GameScenes.Cave; i++)
			{
				GameScenes worldScene = (GameScenes)i;
				string worldName = worldScene.ToString();

				if (ResourcesUtility.CheckIfDataFileExists (worldName, "dat"))
				{
					WorldSaveData saveData = ResourcesUtility.LoadDataFromBson<WorldSaveData> (worldName, "dat");

					// Resync keeps the player's progress but takes coin totals from the predefined
					// data and clamps collected counts down. For example, a level with 12
					// collected coins and a new total of 10 is saved with 10.
					if(shouldResyncData)
					{
						WorldSaveData predefinedSaveData = ResourcesUtility.LoadPredefinedSaveData(worldScene);

						saveData.TotalCoins = predefinedSaveData.TotalCoins;

						if(saveData.CollectedCoins > saveData.TotalCoins)
						{
							saveData.CollectedCoins = saveData.TotalCoins;
						}

						// Levels are paired by index, so the predefined data must hold at least as
						// many levels as the stored save.
						for(int j = 0; j < saveData.Levels.Count; j++)
						{
							saveData.Levels[j].TotalCoins = predefinedSaveData.Levels[j].TotalCoins;

							if(saveData.Levels[j].CollectedCoins > saveData.Levels[j].TotalCoins)
							{
								saveData.Levels[j].CollectedCoins = saveData.Levels[j].TotalCoins;
							}
						}

						ResourcesUtility.SaveDataToBson<WorldSaveData>(saveData, worldName, "dat");
					}

					_saveData.Add(worldScene, saveData);
				}
				else
				{
					// With no save file, the world starts from the predefined data, which is
					// written out so the next launch loads it from disk.
					WorldSaveData saveData = ResourcesUtility.LoadPredefinedSaveData(worldScene);

					ResourcesUtility.SaveDataToBson<WorldSaveData>(saveData, worldName, "dat");

					_saveData.Add(worldScene, saveData);
				}
			}

            _categorizedAchievements = new Dictionary<string, Achievement>();
            for(int i = 0; i < _achievements.Count; i++)
            {
                _categorizedAchievements[_achievements[i].Id] = _achievements[i];
            }

            _categorizedLeaderboards = new Dictionary<string, Leaderboard>();
            for (int i = 0; i < _leaderboards.Count; i++)
            {
                _categorizedLeaderboards[_leaderboards[i].Id] = _leaderboards[i];
            }

            // Both managers are initialised before the menu coroutine starts, because its callback
            // relies on them.
            PluginsManager.Instance.Init();
            AudioManager.Instance.Init();

            // The callback runs only after the main menu scene has finished loading, so
            // ActiveScene then names the menu when music starts.
            StartCoroutine(
                AsyncMenuLoading(
                () =>
                {
                    AudioManager.Instance.PlayMusic(ActiveScene);

                    // The interstitial is skipped on the first launch.
                    if (!PluginsManager.Instance.IsFirstLaunch)
                    {
                        PluginsManager.Instance.ShowChartboostInterstitial();
                    }

                    PluginsManager.Instance.AuthenticateAtGameService(success =>
                    {
                        if (success)
                        {
                            // LaunchesCount grows only after a successful sign-in and only while
                            // EnterLab is locked, so it counts authenticated launches until
                            // unlock.
                            if (!IsAchievementUnlocked("EnterLab"))
                            {
                                _playerData.LaunchesCount++;
                                SyncPlayerData();

                                IncrementAchievement("EnterLab", _playerData.LaunchesCount);
                            }
                        }
                    });
                }));
		}
        
        #endregion

        #region Private Methods
        
        private IEnumerator AsyncMenuLoading(Action done)
		{
			// Waits for the engine splash, then the configured delay, then loads the main menu by
			// build index. This requires (int)GameScenes.MainMenu to match its build index.
			while (Application.isShowingSplashScreen)
			{
				yield return null;
			}

			yield return new WaitForSeconds (_splashScreenTime);

			var loading = SceneManager.LoadSceneAsync((int)GameScenes.MainMenu);
			loading.allowSceneActivation = false;

			while(!loading.isDone)
			{
				// Activation is switched on only once progress reaches the hold point, so isDone
				// cannot become true before that.
				if(loading.progress >= _progressToWaitFor)
				{
					loading.allowSceneActivation = true;
				}

				yield return null;
			}

			if(done != null)
			{
				done();
			}
		}
        
		#endregion

		#region Public Methods
        
        public void SyncPlayerData()
		{
			ResourcesUtility.SaveDataToBson(_playerData, "PlayerData", "dat");
		}

		/// <summary>
		/// A rise in coins reports the new total as progress to three coin achievements. A drop or
		/// no change adds the difference to CoinsSpent, so going from 50 to 30 adds 20, and reports
		/// CoinsSpent to NoMoney. Coins is assigned last.
		/// </summary>
		public int PlayerCoins
		{
			get
			{
				return _playerData.Coins;
			}
			set
			{
				if (_playerData.Coins < value)
				{
                    if(!Instance.IsAchievementUnlocked("EnoughCoin"))
                    {
                        Instance.IncrementAchievement("EnoughCoin", value);
                    }

                    if (!Instance.IsAchievementUnlocked("HardCoin"))
                    {
                        Instance.IncrementAchievement("HardCoin", value);
                    }

                    if (!Instance.IsAchievementUnlocked("PennyThoughts"))
                    {
                        Instance.IncrementAchievement("PennyThoughts", value);
                    }
                }
                else
                {
                    _playerData.CoinsSpent += (_playerData.Coins - value);
                    Instance.SyncPlayerData();

                    if (!Instance.IsAchievementUnlocked("NoMoney"))
                    {
                        Instance.IncrementAchievement("NoMoney", _playerData.CoinsSpent);
                    }
                }

                _playerData.Coins = value;
            }
		}

		/// <summary>
		/// The per-character achievement id is the Character enum name for index, so every
		/// Character needs a matching achievement entry or GetAchievementById throws
		/// KeyNotFoundException. BigFamily progress is the number of unlocked characters.
		/// </summary>
		public void UnlockCharacter(int index)
		{
			_playerData.UnlockedCharacters.Add (index);

			SyncPlayerData ();

            IncrementAchievement(((Character)index).ToString(), 1);

            if(!IsAchievementUnlocked("BigFamily"))
            {
                IncrementAchievement("BigFamily", _playerData.UnlockedCharacters.Count);
            }
		}

		public bool IsCharacterUnlocked(int index)
		{
			return _playerData.UnlockedCharacters.Contains (index);
		}

		public void AddPurchasedItem(string id)
		{
			_playerData.PurchasedItems.Add (id);

			SyncPlayerData ();
		}

		public bool IsItemPurchased(string id)
		{
			return _playerData.PurchasedItems.Contains (id);
		}

		public void LoadScene(GameScenes scene)
		{
			SceneManager.LoadScene(scene.ToString());
		}

		/// <summary>
		/// Does not load the target itself. It records the target and switches synchronously to the
		/// Loading scene.
		/// </summary>
		public void LoadSceneAsync(GameScenes scene)
		{
			_sceneToLoad = scene;

			SceneManager.LoadScene(GameScenes.Loading.ToString());
		}

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an id absent from _achievements.
        /// GetLeaderboardById behaves the same way.
        /// </summary>
        public Achievement GetAchievementById(string id)
        {
            return _categorizedAchievements[id];
        }

        public bool IsAchievementUnlocked(string id)
        {
            return _playerData.UnlockedAchievements.Contains(id);
        }

        public Leaderboard GetLeaderboardById(string id)
        {
            return _categorizedLeaderboards[id];
        }

        /// <summary>
        /// Progress is current divided by TargetCount, capped at 1 and sent to the plugin as 0 to
        /// 100; target 50 with current 20 gives 0.4, sent as 40. Reaching the target records the id
        /// as unlocked, saves, and logs an analytics event. This method does not check whether the
        /// id was already unlocked.
        /// </summary>
        public void IncrementAchievement(string id, float current, Action<bool> callback = null)
        {
            var achievement = GetAchievementById(id);

            float percent = (current / achievement.TargetCount);
            if (percent >= 1)
            {
                percent = 1;

                _playerData.UnlockedAchievements.Add(id);
                SyncPlayerData();

                PluginsManager.Instance.LogEvent(new AnalyticsEvent()
                {
                    Category = "Game",
                    Action = "AchievementUnlocked",
                    Label = id
                });
            }

            PluginsManager.Instance.IncrementAchievement(achievement.GsId, percent * 100, callback);
        }

        /// <summary>
        /// Translates the internal leaderboard Id into its platform-specific id before reporting.
        /// </summary>
        public void ReportScore(string id, int score, Action<bool> callback = null)
        {
            var leaderboard = GetLeaderboardById(id);

            PluginsManager.Instance.ReportScore(leaderboard.GsId, score, callback);
        }

        /// <summary>
        /// Only "shop" triggers an action; any other value is ignored.
        /// </summary>
        public void MakeDeeplinkAction(string action)
        {
            switch(action)
            {
                case "shop":
                    StartCoroutine(OpenShopDelayed());
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Waits until the splash screen is gone and the Loading scene is no longer active, then
        /// one more end of frame, before opening the Shop window.
        /// </summary>
        private IEnumerator OpenShopDelayed()
        {
            while (Application.isShowingSplashScreen || 
                   Instance.ActiveScene == GameScenes.Loading)
            {
                yield return null;
            }

            yield return new WaitForEndOfFrame();

            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
        }

		#endregion
	}

    /// <summary>
    /// Inspector-configured achievement: Id is the internal key, GsId resolves the
    /// platform-specific service id, and TargetCount is the count that equals 100 percent.
    /// </summary>
    [Serializable]
    public class Achievement
    {
        #region Fields

        [SerializeField]
        private string _id;
        [SerializeField]
        private PlatformDependentData _gsId;
        [SerializeField]
        private int _targetCount;

        #endregion

        #region Constructors

        public Achievement()
        {
        }

        #endregion

        #region Properties

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public string GsId
        {
            get
            {
                return _gsId.Value;
            }
        }

        public int TargetCount
        {
            get
            {
                return _targetCount;
            }
        }

        #endregion
    }

    /// <summary>
    /// Inspector-configured leaderboard that maps an internal Id to a platform-specific service id.
    /// </summary>
    [Serializable]
    public class Leaderboard
    {
        #region Fields

        [SerializeField]
        private string _id;
        [SerializeField]
        private PlatformDependentData _gsId;

        #endregion

        #region Constructors

        public Leaderboard()
        {
        }

        #endregion

        #region Properties

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public string GsId
        {
            get
            {
                return _gsId.Value;
            }
        }

        #endregion
    }
}
