using System;
using System.Collections.Generic;
using QuavaRa;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Example.Build;

namespace Example;

/// <summary>
/// The menu scene (MainMenu and Menu share it) and the windows the world scenes use too.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Read by (int)character, so it needs an entry for every Character value, with the values
    /// numbered from 0. A missing entry throws IndexOutOfRangeException. Index 0 costs nothing.
    /// </summary>
    public static readonly int[] CharacterPrices = { 0, 100, 200, 300, 400, 500 };

    public static void Build()
    {
        GameObject canvas = Canvas();
        // Windows are added to the canvas in this order. Later UI siblings draw over earlier ones,
        // so the popups come after the full-screen windows.
        MainMenu main = Win<MainMenu>(canvas, false);
        WorldSelect worlds = Win<WorldSelect>(canvas, false);
        LevelSelect levels = Win<LevelSelect>(canvas, false);
        CharacterSelect characters = Win<CharacterSelect>(canvas, false);
        Shop(canvas);
        Settings settings = Win<Settings>(canvas, true);
        CoinsPopup(canvas);
        WebView web = Win<WebView>(canvas, true);

        // The lab: idle animations and the clickable props.
        GameObject m = main.gameObject;
        Set(main, ("_levelSelect", levels),
            ("_tanksAnimator", Anim(Obj("Tanks", m), Clip(null, 2f), Clip("LeftTank", 1.5f), Clip("RightTank", 1.5f))),
            ("_coinsAnimator", Anim(Obj("Coins", m), Clip(null, 2f), Clip("Shine", 1f))),
            ("_animationsIntervalMin", 4f), ("_animationsIntervalMax", 8f));
        GameObject device = Obj("PortalDevice", m);
        // The event times 0.5, 1 and 1.8 all lie inside the Work clip, which is 2 long.
        Anim(device, Clip(null, 2f), Clip("Work", 2f, "OnAnimationStarted").At(0.5f, "OnPortalDeviceRotate").At(1f, "OnPortalDeviceOpen").At(1.8f, "OnPortalDeviceClose"));
        PortalDevice portalDevice = device.AddComponent<PortalDevice>();
        Set(portalDevice,
            ("_itemIcons", new List<Sprite> { Asset<Sprite>("ItemBook"), Asset<Sprite>("ItemSkull"), Asset<Sprite>("ItemStone") }),
            ("_stoneIndex", 2));
        Set(main, ("_portalDevice", portalDevice), ("_portalAnimationIntervalMin", 6f),
            ("_portalAnimationIntervalMax", 10f));
        Anim(Obj("Oxygen", m), Clip(null, 6f, "OnOxygenAnimationStarted")).gameObject.AddComponent<Oxygen>();
        // A typed press command finds these buttons by their object names.
        Btns(m, ("Play", main.OnPlayButtonClicked), ("Portal", main.OnPortalItemClicked), ("Characters", main.OnCharacterSelectButtonClicked),
            ("Settings", main.OnSettingsButtonClicked), ("Shop", main.OnShopButtonClicked), ("FreeGame", main.OnCrossPromoButtonClicked),
            ("MoreGames", main.OnMoreGamesButtonClicked), ("Leaderboards", main.OnLeaderboardsButtonClicked),
            ("Achievements", main.OnAchievementsButtonClicked), ("EveryPlay", main.OnEveryPlayButtonClicked));

        // One tile per world, in world order.
        var worldItems = new List<GridItem>();
        // Tile i stands for Game.Worlds[i].
        foreach (GameScenes world in Game.Worlds) worldItems.Add(Item(world.ToString(), worlds.gameObject));
        Set(worlds, "_items", worldItems);
        Btn("Back", worlds.gameObject, worlds.OnBackButtonClicked);

        // Pages of up to 12 tiles, as many tiles as the biggest world has levels.
        HorizontalScrollSnap levelSnap = Add<HorizontalScrollSnap>("Pages", levels.gameObject);
        var pages = new List<GridPage>();
        // With MaxLevels 30, this makes Page1 and Page2 of 12 tiles each and Page3 of 6. With 0
        // levels, no page is made at all.
        for (int first = 0; first < Game.MaxLevels; first += 12)
        {
            GridPage page = Add<GridPage>("Page" + (pages.Count + 1), levelSnap.gameObject);
            var items = new List<GridItem>();
            // Tile names count from 1: Level1 is index 0.
            for (int i = first; i < Math.Min(first + 12, Game.MaxLevels); i++) items.Add(Item("Level" + (i + 1), page.gameObject));
            pages.Add(Set(page, "_items", items));
        }
        Set(levels, ("_pages", pages), ("_horizontalScrollSnap", levelSnap));
        Btn("Back", levels.gameObject, levels.OnBackButtonClicked);

        // One page per character, in enum order.
        GameObject c = characters.gameObject;
        HorizontalScrollSnap characterSnap = Add<HorizontalScrollSnap>("Pages", c);
        var characterItems = new List<CharacterItem>();
        // Enum.GetValues lists values in order, so page i holds the character whose value is i.
        foreach (Character character in Enum.GetValues(typeof(Character)))
        {
            GameObject go = Obj(character.ToString(), characterSnap.gameObject);
            go.AddComponent<Button>();
            CharacterItem item = go.AddComponent<CharacterItem>();
            GameObject lockObject = Obj("Lock", go);
            Set(item, ("_price", CharacterPrices[(int)character]), ("_lock", lockObject),
                ("_priceLabel", Label(go.name + "Price", lockObject)));
            characterItems.Add(Set(item, "_animator", Anim(Obj("Body", go), Clip(null, 1f))));
        }
        Set(characters, ("_horizontalScrollSnap", characterSnap), ("_characters", characterItems),
            ("_selectButton", UIBtn<UIButton>("Select", c, characters.OnSelectButtonClicked)),
            ("_freeCoinsButton", Golden("FreeCoins", c, characters.OnRewardedVideoButtonClicked)));
        Btn("Back", c, characters.OnBackButtonClicked);

        // The sliders, the record toggle and the rows below it.
        GameObject s = settings.gameObject;
        Set(settings, ("_musicSlider", Add<Slider>("Music", s)), ("_soundSlider", Add<Slider>("Sound", s)));
        GameObject record = Obj("Record", s);
        // The rows sit 100 apart, at 0, -100 and -200.
        Set(settings, ("_recButton", Add<RecButton>("Rec", record)), ("_recordElement", Row(record, 0f)),
            ("_emailSupportElement", Row(Btn("Support", s, settings.OnEmailSupportButtonClicked).gameObject, -100f)),
            ("_privacyPolicyElement", Row(Btn("Privacy", s, settings.OnPrivacyPolicyButtonClicked).gameObject, -200f)),
            ("_versionLabel", Label("Version", s)));
        Btns(s, ("Facebook", settings.OnFacebookButtonClicked), ("Twitter", settings.OnTwitterButtonClicked),
            ("Rate", settings.OnRateButtonClicked), ("Back", settings.OnBackButtonClicked));

        Set(web, "_urlLabel", Label("Url", web.gameObject));
        Btn("Back", web.gameObject, web.OnBackButtonClicked);
    }

    /// <summary>
    /// A canvas carrying the UIManager (the windows go under it) and an EventSystem.
    /// </summary>
    public static GameObject Canvas()
    {
        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        canvas.AddComponent<UIManager>();
        GameObject events = Obj("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<PhysicalDragThreshold>();
        return canvas;
    }

    /// <summary>
    /// The window's object takes the type's name, which is also the name the show command prints.
    /// </summary>
    public static T Win<T>(GameObject canvas, bool popup) where T : Window
    {
        T window = Add<T>(typeof(T).Name, canvas);
        window.Mode = popup ? WindowMode.Popup : WindowMode.Fullscreen;
        return window;
    }

    public static void Btns(GameObject parent, params (string Name, UnityAction OnClick)[] buttons)
    {
        foreach (var b in buttons) Btn(b.Name, parent, b.OnClick);
    }

    private static GridItem Item(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Button>();
        GridItem item = go.AddComponent<GridItem>();
        GameObject stats = Obj("Stats", go);
        Set(item, ("_elements", stats), ("_indexLabel", Label(name + "Number", go)),
            ("_deathLabel", Label(name + "Deaths", stats)), ("_coinsLabel", Label(name + "Coins", stats)),
            ("_lock", Obj("Lock", go)), ("_pressedColorNormal", Color.white));
        // A locked tile flashes red when pressed; an open one flashes white.
        return Set(item, "_pressedColorLocked", new Color(1f, 0.3f, 0.3f));
    }

    private static RectTransform Row(GameObject go, float y)
    {
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0f, y);
        return rect;
    }

    /// <summary>
    /// The golden free-coins button, shining now and then.
    /// </summary>
    public static UIButton Golden(string name, GameObject parent, UnityAction onClick)
    {
        UIButton button = UIBtn<UIButton>(name, parent, onClick);
        Animator animator = Anim(Obj("Shine", button.gameObject), Clip(null, 1f), Clip("Shine", 1f, "OnShineAnimationStarted"));
        GoldenButton golden = animator.gameObject.AddComponent<GoldenButton>();
        // The shine plays at intervals of 5 to 10.
        Set(golden, ("_animator", animator), ("_minAnimationInterval", 5f), ("_maxAnimationInterval", 10f));
        return button;
    }

    public static void Shop(GameObject canvas)
    {
        Shop shop = Win<Shop>(canvas, true);
        GameObject s = shop.gameObject;
        Set(shop, "_freeCoinsButton", Golden("FreeCoins", s, shop.OnRewardedVideoButtonClicked));
        var items = new List<ShopItem>();
        // One shop item per in-app item, in the same order. Game.Register must have run first.
        foreach (InAppData data in Game.InAppItems)
        {
            // The name is the part of the id after its last dot. Without a dot, LastIndexOf gives
            // -1, so "coins500" stays "coins500", while "a.b.coins500" becomes "coins500".
            GameObject go = Obj(data.Id.Substring(data.Id.LastIndexOf('.') + 1), s);
            go.AddComponent<Button>();
            ShopItem item = Set(go.AddComponent<ShopItem>(), "_titleLabel", Label(go.name + "Title", go));
            items.Add(Set(item, "_priceLabel", Label(go.name + "Price", go)));
        }
        Set(shop, "_items", items);
        Btns(s, ("Restore", shop.OnRestorePurchasesButtonClicked), ("Back", shop.OnBackButtonClicked));
    }

    public static void CoinsPopup(GameObject canvas)
    {
        CoinsPopup popup = Win<CoinsPopup>(canvas, true);
        GameObject p = popup.gameObject;
        // OK and Cancel share the row at -100.
        Set(popup, ("_titleLabel", Label("PopupTitle", p)), ("_bodyLabel", Label("PopupBody", p)),
            ("_okButton", Row(Btn("Ok", p, popup.OnOkButtonClicked).gameObject, -100f)),
            ("_cancelButton", Row(Btn("Cancel", p, popup.OnCancelButtonClicked).gameObject, -100f)),
            ("_buttonIndent", 120f));
    }
}
