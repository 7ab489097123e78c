using System;
using System.Collections.Generic;
using System.Linq;
using QuavaRa;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using static Example.Build;

namespace Example;

/// <summary>
/// The build list, a build action per scene and the prefabs: the data the engine would load from
/// the project's scenes and prefab assets.
/// </summary>
public static class Game
{
    /// <summary>
    /// The order matters: the achievement names below are matched to worlds by index, and the
    /// menu's world tiles follow this order.
    /// </summary>
    public static readonly GameScenes[] Worlds = { GameScenes.Forest, GameScenes.Castle, GameScenes.Cave };

    public static int MaxLevels;

    public static List<InAppData> InAppItems;

    public static void Register()
    {
        // The largest level count over all worlds; the level select builds enough pages for it. An
        // empty Worlds would make Max throw.
        MaxLevels = Worlds.Max(w => ResourcesUtility.LoadPredefinedSaveData(w).Levels.Count);
        // Must be filled before the prefabs and menus are built, because the plugins prefab and
        // every shop read this list.
        InAppItems = new List<InAppData>
        {
            InApp("coins500", ProductType.Consumable, 500, "Handful of Coins", 0.99m),
            InApp("coins1500", ProductType.Consumable, 1500, "Bag of Coins", 1.99m),
            InApp("coins5000", ProductType.Consumable, 5000, "Chest of Coins", 4.99m),
            InApp("unlockall", ProductType.NonConsumable, (int)InAppData.NonConsumableType.AllCharactersUnlocked, "Unlock All Characters", 2.99m),
        };

        // Scenes are indexed in the declaration order of GameScenes, so scene 0 is its first name.
        EngineHost.SetBuildList(Enum.GetNames(typeof(GameScenes)));
        // The splash scene holds the object that starts the game: the GameManager.
        EngineHost.RegisterScene(nameof(GameScenes.Splash), () => { GameManager unused = GameManager.Instance; });
        EngineHost.RegisterScene(nameof(GameScenes.MainMenu), MenuScene.Build);
        EngineHost.RegisterScene(nameof(GameScenes.Loading), Loading);
        EngineHost.RegisterScene(nameof(GameScenes.Menu), MenuScene.Build);
        // Every world shares one builder and is registered under its enum name.
        foreach (GameScenes world in Worlds) EngineHost.RegisterScene(world.ToString(), WorldScene.Build);

        EngineHost.RegisterPrefab("GameManager", GameManagerPrefab);
        EngineHost.RegisterPrefab("PluginsManager", PluginsManagerPrefab);
        EngineHost.RegisterPrefab("AudioManager", AudioManagerPrefab);
        WorldScene.RegisterLevelObjects();
    }

    /// <summary>
    /// An in-app item, also listed with its title and price in the store's catalogue.
    /// </summary>
    private static InAppData InApp(string id, ProductType type, int value, string title, decimal price)
    {
        // The store listing and the item use the same id.
        StoreStandIn.Offer(id, title, price);
        // The field names must match InAppData's private fields.
        var data = Set(new InAppData(), "_id", id);
        Set(data, "_type", type);
        return Set(data, "_value", value);
    }

    private static PlatformDependentData GsId(string kind, string id)
    {
        // For example, GsId("achievement", "Ouch") gives "android.achievement.Ouch" and
        // "ios.achievement.Ouch".
        var data = Set(new PlatformDependentData(), "_android", "android." + kind + "." + id);
        return Set(data, "_ios", "ios." + kind + "." + id);
    }

    private static void Loading()
    {
        GameObject screen = Obj("Loading");
        Set(screen.AddComponent<QuavaRa.UI.Loading>(), "_loadingDelay", 1f);
        Anim(Obj("Sandwatch", screen), Clip(null, 2f, "OnSandwatchAnimationStarted")).gameObject.AddComponent<Sandwatch>();
    }

    private static void GameManagerPrefab(GameObject root)
    {
        GameManager manager = root.AddComponent<GameManager>();
        Set(manager, ("_fps", 60), ("_version", "1.0"), ("_splashScreenTime", 1f));

        // Target count per achievement id. BigFamily's target is the number of Character values.
        var counts = new Dictionary<string, int>
        {
            { "EnterLab", 3 }, { "Stone", 1 }, { "BigFamily", Enum.GetNames(typeof(Character)).Length },
            { "EnoughCoin", 100 }, { "HardCoin", 1000 }, { "PennyThoughts", 5000 }, { "NoMoney", 500 },
            { "Ouch", 10 }, { "BetterDead", 25 }, { "DontSkip", 1 }, { "Hacker", 10 }, { "ShareFun", 1 }, { "FilmDirector", 10 },
            { "ItalianPlumber", 1 }, { "NoKnock", 1 }, { "LuxTown", 1 }, { "NoCavities", 1 }, { "GreedGood", 1 },
            { "GetDog", 1 }, { "FinalEcho", 1 }, { "ComplexMind", 1 }, { "NoOne", 1 },
        };
        // Each character is also an achievement with a target of 1. The indexer overwrites, rather
        // than throws, if the name is already a key.
        foreach (string character in Enum.GetNames(typeof(Character))) counts[character] = 1;
        // Every level of a world finished, and all of its coins collected.
        string[] finished = { "AmongTrees", "EndIlllusions", "AloneDark" };
        // Both arrays are read by world index, so each needs at least as many entries as Worlds.
        string[] wealth = { "ForestWealth", "MoneyIllusion", "PirateTreasure" };
        for (int i = 0; i < Worlds.Length; i++)
        {
            WorldSaveData data = ResourcesUtility.LoadPredefinedSaveData(Worlds[i]);
            counts[finished[i]] = data.Levels.Count;
            // A world without coins still gets a target of 1, never 0.
            counts[wealth[i]] = Math.Max(1, data.TotalCoins);
        }
        // One Achievement per entry, each with its platform ids.
        Set(manager, "_achievements", counts.Select(pair =>
        {
            var achievement = Set(new Achievement(), "_id", pair.Key);
            Set(achievement, "_gsId", GsId("achievement", pair.Key));
            return Set(achievement, "_targetCount", pair.Value);
        }).ToList());
        // One leaderboard per world.
        Set(manager, "_leaderboards", new[] { "HauntedForest", "CastleIllusions", "BlackCave" }
            .Select(id => Set(Set(new Leaderboard(), "_id", id), "_gsId", GsId("leaderboard", id))).ToList());
    }

    private static void PluginsManagerPrefab(GameObject root)
    {
        PluginsManager plugins = root.AddComponent<PluginsManager>();
        var remote = Set(new RemoteData(), "_watchVideoReward", 25);
        Set(remote, ("_delayBetweenRewardedVideo", 300), ("_skipLevelPrice", 50), ("_shareReplayReward", 30),
            ("_deathsToAngerManagment", 10), ("_deathsToInterstitial", 6));
        Set(plugins, ("_remoteData", remote), ("_inAppItems", InAppItems),
            ("_supportEmail", "support@example.com"), ("_freeGameLink", "https://example.com/free-game"));
    }

    /// <summary>
    /// A blank clip for every sound and music the code plays; the sources are blank-filled.
    /// </summary>
    private static void AudioManagerPrefab(GameObject root)
    {
        AudioManager audio = root.AddComponent<AudioManager>();
        Set(audio, ("_menuMusic", Asset<AudioClip>("MenuMusic")), ("_forestMusic", Asset<AudioClip>("ForestMusic")),
            ("_castleMusic", Asset<AudioClip>("CastleMusic")), ("_caveMusic", Asset<AudioClip>("CaveMusic")),
            ("_characterSound", Asset<AudioClip>("CharacterRun")));
        string[] sounds =
        {
            "ButtonClicked", "LockedClicked", "PageChanged", "BagOfCoinsClicked", "BooksClicked", "CardsDeckClicked",
            "ChessboardClicked", "GoldenCupClicked", "MagicBallClicked", "PortalDeviceClicked", "TanksClicked",
            "ToolboxClicked", "BubblesInTank", "BubblesLeftTank", "BubblesRightTank", "CoinsShine",
            "GoldenButtonClicked", "GoldenButtonShine", "PortalDeviceWorking0", "PortalDeviceWorking1",
            "NewCharacterUnlocked", "TankSelected", "TankSlide", "CoinsEearned", "CoinsSpent", "RowAppear",
            "ScrollMonsterAppear", "ScrollMonsterPoint", "Sandwatch", "CoinPickedUp", "PlayerDied", "Teleport",
        };
        Set(audio, "_soundEffects", sounds.Select(Asset<AudioClip>).ToList());
    }
}
