using System;
using System.Linq;
using QuavaRa;
using QuavaRa.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the jobs rest on, each reached through the job that uses it.</summary>
    public class RuleTests : GameTest
    {
        /// <summary>
        /// Payout = max(0, reward - deaths) * (coins + 1), after the selected character's bonus. Forest 1 is
        /// finished after some deaths (3 of 3 coins); Forest 0 with an early jump misses its first coin.
        /// </summary>
        [Theory]
        [InlineData(Character.Slime, 1, 3, 0.9f, "6", "3", "3/3", 12)]
        [InlineData(Character.Zombie, 1, 3, 0.9f, "5", "1", "3/3", 16)]
        [InlineData(Character.Ghost, 1, 3, 0.9f, "10", "3", "3/3", 28)]
        [InlineData(Character.Skeleton, 1, 3, 0.9f, "5", "0", "3/3", 20)]
        [InlineData(Character.Fishman, 1, 3, 0.9f, "5", "3", "3/3", 8)]
        [InlineData(Character.Fishman, 0, 0, 0.2f, "5", "0", "2/3", 15)]
        [InlineData(Character.Bookface, 0, 0, 0.2f, "5", "0", "3/3", 20)]
        public void Teleported_PaysRewardLessDeathsTimesCoinsPlusOne_AfterCharacterBonus(
            Character character, int level, int deaths, float tap, string reward, string deathsText, string bonus, int result)
        {
            GM.PlayerData.SelectedCharacter = character;
            PlayLevel(GameScenes.Forest, level, unlock: true);
            for (int i = 1; i <= deaths; i++)
            {
                Attempt(null);
                Assert.True(RunUntil(() => Engine.DeathCount == i, 5f));
            }
            Attempt(tap);
            Assert.True(RunUntil(() => Top is CompleteMenu, 8f));

            CompleteMenu results = Win<CompleteMenu>();
            Assert.Equal(reward, Label(results, "RewardValue"));
            Assert.Equal(deathsText, Label(results, "DeathsValue"));
            Assert.Equal(bonus, Label(results, "BonusValue"));
            Assert.Equal(result.ToString(), Label(results, "TotalValue"));
            Assert.Equal(result, GM.PlayerCoins);
            LevelSaveData saved = Saved(GameScenes.Forest).Levels[level];
            Assert.Equal(int.Parse(deathsText), saved.Deaths);
            Assert.Equal(int.Parse(bonus.Split('/')[0]), saved.CollectedCoins);
        }

        /// <summary>The last level of a world unlocks the next world and leads to world select; the last world leads to the main menu.</summary>
        [Theory]
        [InlineData(GameScenes.Forest, 0.9f, true)]
        [InlineData(GameScenes.Cave, 0.6f, false)]
        public void LastLevelOfAWorld_CompletesItAndUnlocksTheNextWorld(GameScenes world, float tap, bool hasNext)
        {
            PlayLevel(world, 1, unlock: true);
            Attempt(tap);
            Assert.True(RunUntil(() => Top is CompleteMenu, 8f));
            Assert.Contains(world, SavedPlayer().CompletedWorlds);
            Assert.Equal(hasNext ? MenuType.WorldSelect : MenuType.MainMenu, GM.DefaultMenu);
            if (hasNext)
            {
                Assert.False(Saved(world + 1).Locked);
                Assert.False(GM.SaveData[world + 1].Locked);
            }

            Cmd("press Next");
            Assert.True(RunUntil(() => Scene == "Menu" && (hasNext ? Top is WorldSelect : Top is MainMenu), 10f));
            if (hasNext)
            {
                Cmd("press " + (world + 1));
                Assert.IsType<LevelSelect>(Top);
                Assert.Equal(world + 1, GM.WorldScene);
            }
        }

        /// <summary>A new version refreshes the coin totals from the bundled data and clamps collected coins.</summary>
        [Theory]
        [InlineData(true, 6, 6, 3, 3)]
        [InlineData(false, 99, 9, 99, 5)]
        public void NewVersion_ResyncsTotals_AndClampsCollectedCoins(bool newVersion, int total, int collected, int levelTotal, int levelCollected)
        {
            WorldSaveData forest = Saved(GameScenes.Forest);
            forest.TotalCoins = 99;
            forest.CollectedCoins = 9;
            forest.Levels[0].TotalCoins = 99;
            forest.Levels[0].CollectedCoins = 5;
            ResourcesUtility.SaveDataToBson(forest, "Forest", "dat");
            if (newVersion)
            {
                GameSettings.LastVersion = "0.9";
                GameSettings.Sync();
            }

            Boot();
            foreach (WorldSaveData data in new[] { GM.SaveData[GameScenes.Forest], Saved(GameScenes.Forest) })
            {
                Assert.Equal(total, data.TotalCoins);
                Assert.Equal(collected, data.CollectedCoins);
                Assert.Equal(levelTotal, data.Levels[0].TotalCoins);
                Assert.Equal(levelCollected, data.Levels[0].CollectedCoins);
            }
        }

        /// <summary>Each launch's sign-in reports EnterLab progress (target 3) as a percentage; the third unlocks it, and then it stops.</summary>
        [Fact]
        public void IncrementAchievement_ReportsPercent_AndUnlocksAtTarget()
        {
            Boot();
            Boot();
            Boot();
            Assert.Equal(1, Count("[Social] Achievement android.achievement.EnterLab 33.33%"));
            Assert.Equal(1, Count("[Social] Achievement android.achievement.EnterLab 66.67%"));
            Assert.Equal(1, Count("[Social] Achievement android.achievement.EnterLab 100%"));
            Assert.Equal(3, Out.ToString().Split('\n').Count(l => l.StartsWith("[Social] Achievement android.achievement.EnterLab")));
            PlayerData saved = SavedPlayer();
            Assert.Contains("EnterLab", saved.UnlockedAchievements);
            Assert.Equal(3, saved.LaunchesCount);
        }

        /// <summary>Spending adds to CoinsSpent and NoMoney (target 500); a gain reports the new balance to the coin achievements.</summary>
        [Theory]
        [InlineData(-50, 150, 50, "NoMoney 10%")]
        [InlineData(30, 230, 0, "HardCoin 23%")]
        public void CoinsPopupOk_ChangesCoins_CountingCoinsSpent(int amount, int coins, int spent, string progress)
        {
            GM.PlayerData.Coins = 200;
            CoinsPopup popup = Win<CoinsPopup>();
            popup.Amount = amount;
            UIManager.Instance.OpenWindow(popup);
            Cmd("press Ok");
            Assert.Equal(coins, GM.PlayerCoins);
            PlayerData saved = SavedPlayer();
            Assert.Equal(coins, saved.Coins);
            Assert.Equal(spent, saved.CoinsSpent);
            Assert.Equal(1, Count("[Social] Achievement android.achievement." + progress));
        }

        /// <summary>
        /// The ad is preloaded at half the threshold (3 of 6), shown at 6 (the level restarts when it closes)
        /// and preloaded again at 9; the skip offer comes at 10.
        /// </summary>
        [Fact]
        public void DeathCounters_PreloadAtHalf_ShowAtThreshold_SkipOfferAtTen()
        {
            Boot(); // a relaunch shows the loaded ad in the menu, so the level starts with none loaded
            PlayLevel(GameScenes.Forest, 1, unlock: true);
            int loaded = Count("[Ads] interstitial loaded"), shown = Count("[Ads] interstitial shown");
            var seen = new System.Collections.Generic.List<string>();
            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            for (int death = 1; death <= 10; death++)
            {
                Assert.True(RunUntil(() => Engine.DeathCount == death, 5f));
                Assert.True(RunUntil(() => player.IsRunning || Top is AngerManagment, 8f), "no restart after death " + death);
                int l = Count("[Ads] interstitial loaded"), s = Count("[Ads] interstitial shown");
                if (l > loaded) seen.Add("load " + death);
                if (s > shown) seen.Add("show " + death);
                if (Top is AngerManagment) seen.Add("skip offer " + death);
                loaded = l;
                shown = s;
            }
            Assert.Equal(new[] { "load 3", "show 6", "load 9", "skip offer 10" }, seen);
        }

        [Theory]
        [InlineData(0, "0sec")]
        [InlineData(59, "59sec")]
        [InlineData(60, "1min:00sec")]
        [InlineData(3599, "59min:59sec")]
        [InlineData(3600, "1hour:00min:00sec")]
        [InlineData(90061, "25hour:01min:01sec")]
        public void PrintTimeSpan_ShowsSecondsMinutesOrHours(int seconds, string text)
        {
            var go = new GameObject("Timer");
            go.AddComponent<UnityEngine.UI.Button>();
            Assert.Equal(text, go.AddComponent<UIButton>().PrintTimeSpan(seconds));
        }

        /// <summary>A watched video pays 25 and starts the 300 s cooldown, shown on the button and kept across a relaunch.</summary>
        [Fact]
        public void RewardedVideo_PaysAndCooldownSurvivesARestart()
        {
            Cmd("press Shop");
            EngineHost.Step();
            Assert.Equal("Get 25 Coins", Label(Win<Shop>(), "FreeCoinsTitle"));
            Cmd("press FreeCoins");
            Assert.True(RunUntil(() => Top is CoinsPopup, 2f));
            Assert.Equal("+25 Coins", Label(Win<CoinsPopup>(), "PopupBody"));
            Cmd("press Ok");
            Assert.Equal(25, GM.PlayerCoins);
            Assert.Equal("5min:00sec", Label(Win<Shop>(), "FreeCoinsTitle"));
            Run(2.02f);
            Assert.Equal("4min:58sec", Label(Win<Shop>(), "FreeCoinsTitle"));
            Assert.Throws<InvalidOperationException>(() => Cmd("press FreeCoins"));

            Boot();
            Assert.InRange(PluginsManager.Instance.RewardedVideoCooldown, 290, 300);
            Cmd("press Shop");
            EngineHost.Step();
            Assert.Matches("^(4min:5[0-9]|5min:00)sec$", Label(Win<Shop>(), "FreeCoinsTitle"));
            Assert.Throws<InvalidOperationException>(() => Cmd("press FreeCoins"));

            // The cooldown ends while no video is ready: the button hides, and the next opening shows it.
            Services.AdService ads = UnityEngine.Object.FindObjectOfType<Services.AdService>();
            typeof(Services.AdService).GetProperty("RewardedVideoReady").SetValue(ads, false);
            Run(300f);
            Assert.Throws<ArgumentException>(() => Cmd("press FreeCoins"));
            Cmd("press Back");
            ads.LoadRewardedVideo();
            Cmd("press Shop");
            EngineHost.Step();
            Cmd("press FreeCoins");
            Assert.True(RunUntil(() => Top is CoinsPopup, 2f));
        }

        /// <summary>Each share-button state shows the same children whatever came before, with one blink at most.</summary>
        [Fact]
        public void VideoShareButton_EachStateShowsTheSameWhateverCameBefore()
        {
            GameSettings.IsRecording = true;
            PlayLevel(GameScenes.Forest, 0);
            Assert.True(RunUntil(() => Top is CompleteMenu, 6f));
            VideoShareButton button = Win<CompleteMenu>().gameObject.GetComponentInChildren<VideoShareButton>();
            GameObject Child(string name) =>
                button.GetComponentsInChildren<Transform>(true).First(t => t.gameObject.name == name).gameObject;

            // A second blink started beside the first would undo each of its swaps.
            button.State = VideoShareButton.ShareState.InActive;
            button.State = VideoShareButton.ShareState.Active;
            button.State = VideoShareButton.ShareState.Active;
            Run(0.6f);
            Assert.True(Child("icon").activeSelf);
            Assert.False(Child("Reward").activeSelf);

            button.State = VideoShareButton.ShareState.TurnedOff;
            Run(0.6f);
            Assert.False(Child("icon").activeSelf || Child("Reward").activeSelf);

            button.State = VideoShareButton.ShareState.InActive;
            button.State = VideoShareButton.ShareState.Shared;
            Assert.True(button.gameObject.activeSelf);
        }
    }
}
