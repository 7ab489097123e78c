/*
 * Main menu window that runs two self-restarting idle animation loops while open and routes its
 * buttons to other windows or platform features. Each loop waits a random interval, fires an
 * animator trigger, then starts a fresh copy of itself. Open stops every coroutine on this
 * component first, so reopening does not stack duplicate loops. Button handlers play a per-object
 * sound, then either open a window through the UI manager or call the plugins manager and log an
 * analytics event in category "Menu". The portal handler either counts toward an achievement or
 * acts like Play.
 */
using UnityEngine;
using System.Collections;
using QuavaRa;

namespace QuavaRa.UI
{
    public class MainMenu : Window
    {
        #region Inspector Variables

        [SerializeField]
        private LevelSelect _levelSelect;

        [SerializeField]
        private Animator _tanksAnimator;

        [SerializeField]
        private Animator _coinsAnimator;

        [SerializeField]
        private float _animationsIntervalMin;

        [SerializeField]
        private float _animationsIntervalMax;

        [SerializeField]
        private PortalDevice _portalDevice;

        [SerializeField]
        private float _portalAnimationIntervalMin;

        [SerializeField]
        private float _portalAnimationIntervalMax;

        #endregion

        #region Unity Methods

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        #endregion

        #region Window Methods

        public override void Open()
        {
            base.Open();

            // Without this, each Open would add another pair of loops on top of the ones already
            // running.
            StopAllCoroutines();

            StartCoroutine(BubblesAnimation());
            StartCoroutine(PortalDeviceAnimation());
        }

        public override void Close()
        {
            base.Close();
        }

        #endregion

        #region Animation Methods

        private IEnumerator BubblesAnimation()
        {
            // The wait is a random float between the configured minimum and maximum, in seconds.
            yield return new WaitForSeconds(Random.Range(_animationsIntervalMin, _animationsIntervalMax));

            // The int overload excludes the upper bound, so the result is 0, 1 or 2, one for each
            // of the three cases.
            int randomAnimation = Random.Range(0, 3);

            switch (randomAnimation)
            {
                case 0:

                    // The ambient sound is skipped while the music source is paused, but the
                    // animation still plays.
                    if (!AudioManager.Instance.MusicSourcePaused)
                    {
                        AudioManager.Instance.PlaySfx("BubblesLeftTank");
                    }

                    _tanksAnimator.SetTrigger("LeftTank");

                    break;
                case 1:

                    if (!AudioManager.Instance.MusicSourcePaused)
                    {
                        AudioManager.Instance.PlaySfx("BubblesRightTank");
                    }

                    _tanksAnimator.SetTrigger("RightTank");

                    break;
                case 2:

                    if (!AudioManager.Instance.MusicSourcePaused)
                    {
                        AudioManager.Instance.PlaySfx("CoinsShine");
                    }

                    _coinsAnimator.SetTrigger("Shine");

                    break;
                default:
                    break;
            }
            
            // The chain goes on until StopAllCoroutines in Open, or deactivation of this object,
            // ends it.
            StartCoroutine(BubblesAnimation());
        }

        private IEnumerator PortalDeviceAnimation()
        {
            // Same pattern as the tank loop but with its own interval range; each time it wakes it
            // fires the portal animator's Work trigger.
            yield return new WaitForSeconds(Random.Range(_portalAnimationIntervalMin, _portalAnimationIntervalMax));

            _portalDevice.Animator.SetTrigger("Work");

            StartCoroutine(PortalDeviceAnimation());
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when "CharacterSelect" button is clicked
        /// </summary>
        public void OnCharacterSelectButtonClicked()
        {
            AudioManager.Instance.PlaySfx("TanksClicked");

            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<CharacterSelect>());
        }

        /// <summary>
        /// Called when "Settings" button is clicked
        /// </summary>
        public void OnSettingsButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ToolboxClicked");

            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Settings>());
        }

        /// <summary>
        /// Called when "CrossPromo" button is clicked
        /// </summary>
        public void OnCrossPromoButtonClicked()
        {
            AudioManager.Instance.PlaySfx("CardsDeckClicked");

            // Shows a free-game offer through the plugins manager, then records the click as a
            // Menu analytics event.
            PluginsManager.Instance.FreeGame();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent
            {
                Category = "Menu",
                Action = "FreeGame"
            });
        }

        /// <summary>
        /// Called when "MoreGames" button is clicked
        /// </summary>
        public void OnMoreGamesButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ChessboardClicked");

            // Same order as the other external-feature buttons: sound, plugin call, then a Menu
            // event whose Action names the button.
            PluginsManager.Instance.ShowChartboostMoreApps();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent
            {
                Category = "Menu",
                Action = "MoreGames"
            });
        }

        /// <summary>
        /// Called when "Play" button is clicked
        /// </summary>
        public void OnPlayButtonClicked()
        {
            AudioManager.Instance.PlaySfx("PortalDeviceClicked");

            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<WorldSelect>());
        }

        /// <summary>
        /// Called when "Portal" button is clicked
        /// </summary>
        public void OnPortalItemClicked()
        {
            // While the Stone achievement is still locked and the portal shows the stone item, a
            // click adds 1 to that achievement and does not open world select. In every other case
            // it behaves as the Play button, including its sound.
            if (!GameManager.Instance.IsAchievementUnlocked("Stone") && _portalDevice.IsItemStone)
            {
                GameManager.Instance.IncrementAchievement("Stone", 1);
            }
            else
            {
                OnPlayButtonClicked();
            }
        }

        /// <summary>
        /// Called when "Leaderboards" button is clicked
        /// </summary>
        public void OnLeaderboardsButtonClicked()
        {
            AudioManager.Instance.PlaySfx("BooksClicked");

            PluginsManager.Instance.ShowLeaderboards();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent
            {
                Category = "Menu",
                Action = "Leaderboards"
            });
        }

        /// <summary>
        /// Called when "Achievements" button is clicked
        /// </summary>
        public void OnAchievementsButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenCupClicked");

            PluginsManager.Instance.ShowAchievements();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent
            {
                Category = "Menu",
                Action = "Achievements"
            });
        }

        /// <summary>
        /// Called when "Everyplay" button is clicked
        /// </summary>
        public void OnEveryPlayButtonClicked()
        {
            AudioManager.Instance.PlaySfx("MagicBallClicked");

            PluginsManager.Instance.ShowEveryPlay();

            PluginsManager.Instance.LogEvent(new AnalyticsEvent
            {
                Category = "Menu",
                Action = "EveryPlay"
            });
        }

        /// <summary>
        /// Called when "Shop" button is clicked
        /// </summary>
        public void OnShopButtonClicked()
        {
            AudioManager.Instance.PlaySfx("BagOfCoinsClicked");

            // Like Play and Settings, this only switches windows through the UI manager and logs
            // no analytics event.
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
        }

        #endregion
    }
}
