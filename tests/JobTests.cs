using System;
using System.IO;
using System.Linq;
using QuavaRa;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>One short test a job, driven through the buttons and frames as the host's commands do.</summary>
    public class JobTests : GameTest
    {
        [Fact]
        public void Boot_WritesSaveFiles_OpensMainMenu_AndRelaunchLoadsThem()
        {
            // The first boot leaves the main menu on top and has written all four save files.
            Assert.Equal("MainMenu", Scene);
            Assert.IsType<MainMenu>(Top);
            foreach (string name in new[] { "PlayerData", "Forest", "Castle", "Cave" })
                Assert.True(File.Exists(Path.Combine(Folder, name + ".dat")), name);
            // A fresh save opens only Forest; Castle starts locked.
            Assert.False(Saved(GameScenes.Forest).Locked);
            Assert.True(Saved(GameScenes.Castle).Locked);
            Assert.Equal(0, Count("[Ads] interstitial shown"));

            // SyncPlayerData writes the coins to disk; without it the Boot below would reload the
            // old file and the balance would read 0.
            GM.PlayerData.Coins = 7;
            GM.SyncPlayerData();
            Boot();
            Assert.Equal(7, GM.PlayerCoins);
            // The count goes from 0 to 1 only across the relaunch, because Out was not cleared by
            // Boot.
            Assert.Equal(1, Count("[Ads] interstitial shown"));
        }

        [Fact]
        public void MainMenuPortal_TakesTheStoneWhileItsAchievementIsLocked_ElsePlays()
        {
            PortalDevice device = UnityEngine.Object.FindObjectOfType<PortalDevice>();
            Image icon = device.GetComponentsInChildren<Image>(true).First(i => i.gameObject.name == "icon");
            // The do-while calls OnAnimationStarted at least once, then repeats until the icon
            // matches the wanted face: stone when its sprite is ItemStone, anything else
            // otherwise.
            void Show(bool stone) { do device.OnAnimationStarted(); while ((icon.sprite.name == "ItemStone") != stone); }

            Show(stone: false);
            Cmd("press Portal");
            Assert.IsType<WorldSelect>(Top);
            Cmd("press Back");
            Show(stone: true);
            // With the stone showing, the press stays on the main menu and unlocks the Stone
            // achievement instead of opening world select.
            Cmd("press Portal");
            Assert.IsType<MainMenu>(Top);
            Assert.True(GM.IsAchievementUnlocked("Stone"));
            // The icon still shows the stone, yet the press now plays, because the achievement is
            // already unlocked.
            Cmd("press Portal");
            Assert.IsType<WorldSelect>(Top);
        }

        [Fact]
        public void WorldAndLevelSelect_LockedOnesRefuse_OpenLevelLoads()
        {
            Cmd("press Play");
            Assert.IsType<WorldSelect>(Top);
            // Forest's label reads collected over total coins, 0 of 6 on a fresh save.
            Assert.Equal("0/6", Label(Win<WorldSelect>(), "ForestCoins"));
            Cmd("press Castle");
            Assert.IsType<WorldSelect>(Top);
            Cmd("press Forest");
            Assert.IsType<LevelSelect>(Top);
            Assert.Equal(GameScenes.Forest, GM.WorldScene);
            // Level 2 is locked, so half a second later the scene and window have not changed.
            Cmd("press Level2");
            Run(0.5f);
            Assert.Equal("MainMenu", Scene);
            Assert.IsType<LevelSelect>(Top);
            // Two refusals, the locked Castle press and the locked Level2 press, give two
            // LockedClicked lines.
            Assert.Equal(2, Count("[Audio] LockedClicked"));

            Cmd("press Level1");
            Assert.True(RunUntil(() => Scene == "Forest" && Top is HUDMenu, 10f));
            // LevelNumber counts from zero, so the Level1 button and the "Level 1" title give 0.
            Assert.Equal(0, GM.LevelNumber);
            HUDMenu hud = Win<HUDMenu>();
            Assert.Equal("Level 1 - \"First Steps\"", Label(hud, "LevelTitle"));
            Assert.Equal("0/3", Label(hud, "Coins"));
            Assert.Equal("0", Label(hud, "Deaths"));
        }

        [Fact]
        public void LevelPlayedToPortal_PaysSavesUnlocksNextAndShowsResults()
        {
            PlayLevel(GameScenes.Forest, 0);
            Assert.True(RunUntil(() => Top is CompleteMenu, 6f));

            // Slime: reward 5 + 1, no deaths, 3 of 3 coins: (6 - 0) * (3 + 1).
            Assert.Equal(24, GM.PlayerCoins);
            // The payout is already on disk when the results window shows.
            Assert.Equal(24, SavedPlayer().Coins);
            CompleteMenu results = Win<CompleteMenu>();
            Assert.Equal("\"First Steps\"\nLevel 1 Completed", Label(results, "Title"));
            Assert.Equal("6", Label(results, "RewardValue"));
            Assert.Equal("0", Label(results, "DeathsValue"));
            Assert.Equal("3/3", Label(results, "BonusValue"));
            Assert.Equal("24", Label(results, "TotalValue"));
            WorldSaveData forest = Saved(GameScenes.Forest);
            Assert.Equal(3, forest.Levels[0].CollectedCoins);
            Assert.Equal(3, forest.CollectedCoins);
            // Finishing level 0 unlocks level 1 in the saved Forest data.
            Assert.False(forest.Levels[1].Locked);

            Cmd("press Next");
            Assert.True(RunUntil(() => Scene == "Forest" && Top is HUDMenu && GM.LevelNumber == 1, 10f));
            Assert.StartsWith("Level 2 - ", Label(Win<HUDMenu>(), "LevelTitle"));
        }

        [Fact]
        public void Death_CountsResetsCoinsRestarts_AndOffersSkipAfterRemoteDeaths()
        {
            PlayLevel(GameScenes.Forest, 1, unlock: true);
            HUDMenu hud = Win<HUDMenu>();
            // The run picks up a coin before dying, so the HUD reset back to 0/3 below is visible.
            Assert.True(RunUntil(() => Engine.CoinsCollected == 1, 2f));
            Assert.True(RunUntil(() => Engine.DeathCount == 1, 2f));
            Assert.Equal("1", Label(hud, "Deaths"));
            Assert.Equal("0/3", Label(hud, "Coins"));
            // Reaching one coin again proves the level restarted on its own after the death.
            Assert.True(RunUntil(() => Engine.CoinsCollected == 1, 4f), "no restart after death");

            // The 60 s budget lets the level die and restart until the skip offer opens, at the
            // tenth death.
            Assert.True(RunUntil(() => Top is AngerManagment, 60f));
            Assert.Equal(10, Engine.DeathCount);
            Assert.Equal("50", Label(Win<AngerManagment>(), "SkipPrice"));
            // A timeScale of 0 freezes the level while the offer is open.
            Assert.Equal(0f, Time.timeScale);

            Cmd("press Cancel");
            // Cancel restarts the level and restores timeScale, but the death count stays at 10.
            Assert.True(RunUntil(() => Engine.CoinsCollected == 1, 5f), "no restart after cancel");
            Assert.IsType<HUDMenu>(Top);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(10, Engine.DeathCount);
        }

        [Fact]
        public void PauseResume_ThenSkipLevelPaidWithCoins()
        {
            // Coins are set before the level loads; Forest level 0 needs no unlock on a fresh
            // save.
            GM.PlayerData.Coins = 80;
            PlayLevel(GameScenes.Forest, 0);
            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            // The run starts 0.517 s after loading, so 1.2 s puts the player mid-run.
            Run(1.2f);
            Assert.True(player.IsRunning);

            // The short Run lets the pause take effect before timeScale and the player are
            // checked.
            Cmd("press Pause");
            Run(0.1f);
            Assert.IsType<PauseMenu>(Top);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(player.IsRunning);
            Assert.Equal("50", Label(Win<PauseMenu>(), "SkipPrice"));
            // The coins frame opens the shop over the pause menu, and Back returns to it.
            Cmd("press coinsFrame");
            Assert.IsType<Shop>(Top);
            Cmd("press Back");
            Assert.IsType<PauseMenu>(Top);
            Cmd("press Resume");
            Run(0.1f);
            Assert.IsType<HUDMenu>(Top);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(player.IsRunning);

            Cmd("press Pause");
            Run(0.1f);
            Cmd("press Skip");
            Assert.IsType<CoinsPopup>(Top);
            Assert.Equal("-50 Coins", Label(Win<CoinsPopup>(), "PopupBody"));
            Cmd("press Ok");
            // Ok on the popup takes the 50 from 80, leaving 30.
            Assert.Equal(30, GM.PlayerCoins);
            Assert.True(RunUntil(() => Top is CompleteMenu, 5f));

            // A skip zeroes the reward; Slime's +1 and no coins pay (1 - 0) * (0 + 1).
            CompleteMenu results = Win<CompleteMenu>();
            Assert.Equal("1", Label(results, "RewardValue"));
            Assert.Equal("0/3", Label(results, "BonusValue"));
            Assert.Equal("1", Label(results, "TotalValue"));
            // The payout of 1 is added to 30, giving 31.
            Assert.Equal(31, GM.PlayerCoins);
            PlayerData saved = SavedPlayer();
            Assert.Equal(1, saved.SkippedLevelsCount);
            Assert.Equal(50, saved.CoinsSpent);
            Assert.False(Saved(GameScenes.Forest).Levels[1].Locked);
        }

        [Fact]
        public void Character_UnlockedWithCoins_ThenSelected()
        {
            GM.PlayerData.Coins = 150;
            Cmd("press Characters");
            Assert.IsType<CharacterSelect>(Top);

            Cmd("press Fishman"); // 500 coins: too dear, the shop opens
            Assert.IsType<Shop>(Top);
            Cmd("press Back");
            Assert.IsType<CharacterSelect>(Top);
            // The refused Fishman press unlocked nothing.
            Assert.False(GM.IsCharacterUnlocked((int)Character.Fishman));

            Cmd("press Bookface");
            Assert.IsType<CoinsPopup>(Top);
            Assert.Equal("-100 Coins", Label(Win<CoinsPopup>(), "PopupBody"));
            Cmd("press Ok");
            // Bookface costs 100, so 150 becomes 50.
            Assert.Equal(50, GM.PlayerCoins);
            Assert.True(GM.IsCharacterUnlocked((int)Character.Bookface));
            // Unlocking does not select; the second press below does.
            Assert.Equal(Character.Slime, GM.PlayerData.SelectedCharacter);

            Cmd("press Bookface");
            Assert.Equal(Character.Bookface, GM.PlayerData.SelectedCharacter);
            PlayerData saved = SavedPlayer();
            Assert.Equal(Character.Bookface, saved.SelectedCharacter);
            // Selection and unlock are both on disk after the second press.
            Assert.Contains((int)Character.Bookface, saved.UnlockedCharacters);
            Assert.Equal(50, saved.Coins);
        }

        [Fact]
        public void Shop_PaidByTheTestsStore_CreditsCoins_AndRestoreUnlocksAllCharacters()
        {
            Cmd("press Shop");
            // One frame is stepped after opening so the shop's labels are filled before they are
            // read.
            EngineHost.Step();
            Shop shop = Win<Shop>();
            Assert.IsType<Shop>(Top);
            Assert.Equal("500", Label(shop, "coins500Title"));
            Assert.Equal("$0.99", Label(shop, "coins500Price"));
            Cmd("press coins500"); // the store answers unpaid
            Assert.IsType<Shop>(Top);
            // An unpaid answer leaves the shop on top and the balance at 0.
            Assert.Equal(0, GM.PlayerCoins);

            // GameTest resets this flag to false in both its constructor and Dispose, so it holds
            // only for this test.
            StoreStandIn.PaysForTests = true;
            Cmd("press coins500");
            Assert.IsType<CoinsPopup>(Top);
            Assert.Equal("+500 Coins", Label(Win<CoinsPopup>(), "PopupBody"));
            Cmd("press Ok");
            Assert.Equal(500, GM.PlayerCoins);
            Assert.Equal(500, SavedPlayer().Coins);

            // The flag is still set, so unlock-all is paid too.
            Cmd("press unlockall");
            // Characters 0 to 5, all six, are now unlocked.
            Assert.All(Enumerable.Range(0, 6), i => Assert.True(GM.IsCharacterUnlocked(i)));
            Assert.Equal("Purchased", Label(shop, "unlockallPrice"));

            // The same store account on a new install: restore brings the characters back.
            GM.PlayerData.UnlockedCharacters.RemoveAll(i => i != 0);
            // Only character 0 stays unlocked and no purchases remain, so only the restore can
            // bring the others back.
            GM.PlayerData.PurchasedItems.Clear();
            Cmd("press Restore");
            Assert.All(Enumerable.Range(0, 6), i => Assert.True(GM.IsCharacterUnlocked(i)));
            Assert.Contains(PluginsManager.Instance.InAppItems.Last().Id, SavedPlayer().PurchasedItems);
            // Distinct checks that restoring over a fresh list leaves six characters, not repeated
            // entries.
            Assert.Equal(6, SavedPlayer().UnlockedCharacters.Distinct().Count());
        }

        [Fact]
        public void Settings_SlidersKeepVolumesInGameSettings()
        {
            Cmd("press Settings");
            EngineHost.Step();
            Assert.IsType<Settings>(Top);
            // The set command moves a named slider; its value reaches GameSettings exactly and the
            // audio volume to three decimal places.
            Cmd("set Music 0.2");
            Cmd("set Sound 0.7");
            Assert.Equal(0.2f, GameSettings.MusicVolume);
            Assert.Equal(0.7f, GameSettings.SoundVolume);
            Assert.Equal(0.2f, AudioManager.Instance.MusicVolume, 3);
            Cmd("press Back");
            Assert.IsType<MainMenu>(Top);

            // Reloading the Menu scene rebuilds the settings window, so the slider values below
            // are read back from GameSettings.
            GM.LoadScene(GameScenes.Menu);
            Assert.True(RunUntil(() => Scene == "Menu" && Top is MainMenu, 2f));
            Cmd("press Settings");
            EngineHost.Step();
            Settings settings = Win<Settings>();
            Assert.Equal(0.2f, settings.GetComponentsInChildren<Slider>(true).First(s => s.gameObject.name == "Music").value);
            Assert.Equal(0.7f, settings.GetComponentsInChildren<Slider>(true).First(s => s.gameObject.name == "Sound").value);
        }

        [Fact]
        public void ReplayShared_PaysAndTheButtonStaysShared()
        {
            Cmd("press Settings");
            EngineHost.Step();
            // Recording must be on for the results window to offer the share reward.
            Cmd("set Rec true");
            Cmd("press Back");
            PlayLevel(GameScenes.Forest, 0);
            Assert.True(RunUntil(() => Top is CompleteMenu, 6f));
            Assert.Equal("+30", Label(Win<CompleteMenu>(), "ShareReward"));

            Cmd("press VideoShare");
            Assert.True(RunUntil(() => Top is CoinsPopup, 1f));
            Cmd("press Ok");
            // The 24 from the level plus the 30 share reward give 54.
            Assert.Equal(54, GM.PlayerCoins);
            Assert.Equal(1, SavedPlayer().SharedReplaysCount);
            // After one share the button no longer takes a press, and the command throws.
            Assert.Throws<InvalidOperationException>(() => Cmd("press VideoShare"));
        }

        [Fact]
        public void DeepLink_OpensTheShopOnceLoadingIsOver()
        {
            Cmd("press Play");
            Cmd("press Forest");
            Cmd("press Level1");
            // One step puts the game in the Loading scene between menu and level.
            EngineHost.Step();
            Assert.Equal("Loading", Scene);
            Cmd("deeplink shop");
            Run(0.5f);
            // The deep link does not act while loading is still under way.
            Assert.Equal("Loading", Scene);
            // The shop opens only after the Forest level has finished loading.
            Assert.True(RunUntil(() => Scene == "Forest" && Top is Shop, 10f));
        }
    }
}
