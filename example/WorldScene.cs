using System;
using System.Collections.Generic;
using QuavaRa;
using QuavaRa.LevelCreator;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Build;
using static Example.MenuScene;

namespace Example;

/// <summary>
/// A world scene (Forest, Castle and Cave share it): the level engine and its object prefabs, the
/// cameras, the player, the portal, the death zone and the in-game windows.
/// </summary>
public static class WorldScene
{
    /// <summary>
    /// Filled by RegisterLevelObjects during Game.Register and null until then, so Build must not
    /// run before it.
    /// </summary>
    private static List<ObjectGenerator.LevelObject> _levelObjects;

    /// <summary>
    /// The prefabs the object generator copies, one per brush category.
    /// </summary>
    public static void RegisterLevelObjects()
    {
        // One prefab per brush category. Platforms are solid 1-unit boxes; obstacles (0.8) and
        // coins (0.5) are triggers, and so is the 1-unit portal.
        _levelObjects = new List<ObjectGenerator.LevelObject>
        {
            LevelObject(BrushCategory.Platforms, root => Element<Platform>(root, false, 1f)),
            LevelObject(BrushCategory.Obstacles, root => Element<Obstacle>(root, true, 0.8f)),
            LevelObject(BrushCategory.Collectables, root => Element<Coin>(root, true, 0.5f)),
            LevelObject(BrushCategory.Misc, root => Element<Portal>(root, true, 1f)),
        };
    }

    public static void Build()
    {
        GameObject engineObject = Obj("GameEngine");
        GameEngine engine = engineObject.AddComponent<GameEngine>();
        ObjectGenerator generator = Add<ObjectGenerator>("ObjectGenerator", engineObject);
        // Each scene's generator gets its own copy of the list, so changes to that copy don't
        // reach the registered list.
        Set(generator, "_levelObjects", new List<ObjectGenerator.LevelObject>(_levelObjects));

        // The level camera, with the light camera and its quad under it.
        GameObject cameraObject = Obj("MainCamera");
        cameraObject.AddComponent<Camera>();
        FollowCamera follow = cameraObject.AddComponent<FollowCamera>();
        GameObject lightObject = Obj("LightCamera", cameraObject);
        lightObject.AddComponent<Camera>();
        GameObject quad = Obj("LightQuad", cameraObject);
        quad.AddComponent<MeshRenderer>();
        // "_MainTex" names the shader texture property the quad uses.
        Set(lightObject.AddComponent<LightRenderCamera>(), "_renderQuad", Set(quad.AddComponent<LightRenderQuad>(), "_mainTexId", "_MainTex"));

        // The background strip: three parts of 1024x768 pixels at 100 pixels per unit.
        GameObject parallaxObject = Obj("ParallaxCamera");
        parallaxObject.AddComponent<Camera>();
        ParallaxCamera parallax = parallaxObject.AddComponent<ParallaxCamera>();
        ParallaxBackground background = Add<ParallaxBackground>("Background", parallaxObject);
        var parts = new List<Transform>();
        for (int i = 1; i <= 3; i++) parts.Add(Add<SpriteRenderer>("Part" + i, background.gameObject).transform);
        Set(background, "_parts", parts);
        // At 100 pixels per unit, a 1024x768 part spans 10.24 by 7.68 units.
        Set(parallax, ("_referencePixelPerUnit", 100f), ("_partSizeInPixels", new Vector2(1024f, 768f)),
            ("_cameraToFollow", follow), ("_background", background), ("_speed", 0.5f));

        GameObject playerObject = Obj("Player");
        // A solid box, unlike the trigger level elements, and smaller than a 1-unit platform.
        playerObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        Player player = playerObject.AddComponent<Player>();
        playerObject.AddComponent<Animator>();
        playerObject.AddComponent<SpriteRenderer>();
        // The level camera follows the player, and the background camera follows the level camera.
        Set(follow, "_target", player);

        GameObject zone = Obj("DeathZone");
        // A trigger: the player enters it instead of colliding with it.
        zone.AddComponent<BoxCollider2D>().isTrigger = true;

        Set(engine, ("_camera", follow),
            ("_deathZone", Set(zone.AddComponent<DeathZoneController>(), "_camera", follow)),
            ("_platformSprites", new List<Sprite> { Asset<Sprite>("PlatformGround"), Asset<Sprite>("PlatformStone") }),
            ("_player", player), ("_portal", Element<Portal>(Obj("Portal"), true, 1f)),
            ("_objectGenerator", generator));

        Windows();
    }

    private static ObjectGenerator.LevelObject LevelObject(BrushCategory category, Action<GameObject> build) =>
        new ObjectGenerator.LevelObject { Category = category, Prefab = EngineHost.RegisterPrefab(null, build) };

    /// <summary>
    /// A level element: a square box, a sprite renderer and its script.
    /// </summary>
    private static T Element<T>(GameObject root, bool trigger, float size) where T : LevelElement
    {
        BoxCollider2D box = root.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
        root.AddComponent<SpriteRenderer>();
        return root.AddComponent<T>();
    }

    private static void Windows()
    {
        GameObject canvas = Canvas();

        // The HUD is the only full-screen window; the others open as popups over it.
        HUDMenu hud = Win<HUDMenu>(canvas, false);
        Set(hud, ("_levelTitleLabel", Label("LevelTitle", hud.gameObject)),
            ("_deathLabel", Label("Deaths", hud.gameObject)), ("_coinsLabel", Label("Coins", hud.gameObject)),
            ("_pauseButton", Btn("Pause", hud.gameObject, hud.OnPauseButtonClicked)));

        PauseMenu pause = Win<PauseMenu>(canvas, true);
        Btns(pause.gameObject, ("Resume", pause.OnResumeButtonClicked), ("Restart", pause.OnRestartButtonClicked), ("Menu", pause.OnMenuButtonClicked));
        Set(pause, "_skipLevelButton", Skip(pause.gameObject, pause.OnSkipLevelButtonClicked));

        // The results popup over the HUD: the monster appears, then the rows one by one.
        CompleteMenu complete = Win<CompleteMenu>(canvas, true);
        GameObject c = complete.gameObject;
        GameObject monster = Obj("ScrollMonster", c);
        // The Appear event sits at 1, the end of its 1-long clip.
        Anim(monster, Clip(null, 2f), Clip("Appear", 1f).At(1f, "OnAppearAnimationFinished"), Clip("Point", 1f), Clip("Idle", 0.5f));
        // The monster appears after 0.5, and each row appears 0.3 after the one before.
        Set(complete, ("_scrollMonster", monster.AddComponent<ScrollMonster>()), ("_monsterAppearDelay", 0.5f),
            ("_scrollMonsterPointIntervalMin", 3f), ("_scrollMonsterPointIntervalMax", 6f),
            ("_textRowsAppearDelay", 0.3f), ("_title", Label("Title", c)), ("_reward", Row(c, "Reward", null)),
            ("_death", Row(c, "Deaths", null)), ("_bonus", Row(c, "Bonus", null)), ("_result", Row(c, "Total", null)),
            ("_tip", Row(c, "Tip", complete.OnTipLocalizeCallback)),
            ("_doubleCoinsButton", Golden("DoubleCoins", c, complete.OnDoubleCoinsClicked)));
        Button share = Btn("VideoShare", c, complete.OnVideoShareButtonClicked);
        GameObject reward = Obj("Reward", share.gameObject);
        VideoShareButton video = Set(share.gameObject.AddComponent<VideoShareButton>(), "_button", share);
        Set(video, ("_reward", reward), ("_valueLabel", Label("ShareReward", reward)));
        Set(complete, "_videoShareButton", Set(video, "_animationInterval", 0.5f));
        Btns(c, ("Share", complete.OnShareButtonClicked), ("Restart", complete.OnRestartButtonClicked),
            ("Menu", complete.OnMenuButtonClicked), ("Next", complete.OnNextButtonClicked));

        AngerManagment anger = Win<AngerManagment>(canvas, true);
        Set(anger, "_skipLevelButton", Skip(anger.gameObject, anger.OnSkipLevelButtonClicked));
        Btn("Cancel", anger.gameObject, anger.OnCancelButtonClicked);

        // Built after the HUD so that they draw over it. The shop lists Game.InAppItems.
        CoinsPopup(canvas);
        Shop(canvas);
    }

    private static SkipLevelButton Skip(GameObject parent, UnityAction onClick)
    {
        SkipLevelButton skip = UIBtn<SkipLevelButton>("Skip", parent, onClick);
        return Set(skip, "_priceLabel", Label("SkipPrice", skip.gameObject));
    }

    /// <summary>
    /// A result row, hidden until it appears. Its title is localized with the term of its name;
    /// the row's callback adds the colon, the tip's fills in the other terms.
    /// </summary>
    private static TextRow Row(GameObject parent, string name, UnityAction localized)
    {
        TextRow row = Add<TextRow>(name, parent);
        Text title = Label(name + "Title", row.gameObject);
        Text value = Label(name + "Value", row.gameObject);
        I2.Loc.Localize localize = title.gameObject.AddComponent<I2.Loc.Localize>();
        localize.Term = name;
        // Only the tip passes its own callback; every other row uses the row's OnLocalizeCallback.
        localize.LocalizeEvent.AddListener(localized ?? row.OnLocalizeCallback);
        title.gameObject.SetActive(false);
        value.gameObject.SetActive(false);
        Set(row, "_titleLabel", title);
        return Set(row, "_valueLabel", value);
    }
}
