// The start's scene: what Unity would load, built from blank placeholders (no art). Settings assets,
// screen prefabs wired as an editor would, the HUD, the rooms with their props, the bottle, and the
// scene objects that the game's scripts look up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DarkTonic.MasterAudio;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public static class SceneBuilder {
    /// <summary>
    /// DeclaredOnly makes each GetField call look only at one type. Set therefore walks the base
    /// types itself, and NonPublic lets it reach private fields declared on base classes, which a
    /// derived type's GetField does not return.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Searches from the runtime type up through its bases, and the first type declaring the name
    /// wins, so a derived field hides a same-named base field. If no type has the field,
    /// MissingFieldException is thrown, naming the runtime type. A value of the wrong type makes
    /// SetValue throw.
    /// </summary>
    public static void Set(object target, string field, object value) {
        for (var t = target.GetType(); t != null; t = t.BaseType) {
            var f = t.GetField(field, Fields);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Adds a component and fills its serialized fields: name, value, name, value...</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component {
        var c = go.AddComponent<T>();
        // Arguments are read in pairs. Add<X>(go, "a", 1, "b", 2) sets a, then b. An odd count
        // runs past the end of the array, and a non-string name fails its cast.
        for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) {
        var go = new GameObject(name);
        // The object is parented without keeping its world position. Its local position is then
        // set with z always 0.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Deactivation comes after parenting, so the object is inactive from the start under its
        // parent.
        if (!active) go.SetActive(false);
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true, float width = 100, float height = 100) {
        // Creating the object with a RectTransform is what makes the cast on the next line and
        // Rect() valid. Objects made by Obj have a plain Transform, and Rect would throw on them.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        if (!active) go.SetActive(false);
        return go;
    }

    static RectTransform Rect(GameObject go) => (RectTransform)go.transform;

    /// <summary>A full-screen panel: its image takes the taps on the screen.</summary>
    static GameObject FullScreen(string name, Transform parent) {
        var go = UI(name, parent);
        // Anchors from zero to one stretch the panel over its parent.
        Rect(go).anchorMin = Vector2.zero;
        Rect(go).anchorMax = Vector2.one;
        go.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        return go;
    }

    static Text Label(Transform parent, string name, string text) {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(Transform parent, string name, bool active = true) => UI(name, parent, active).AddComponent<Image>();

    static Button Btn(Transform parent, string name, string label, UnityAction onClick) {
        var go = UI(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        // The label is a child named "Text" under the button object, so the button itself keeps
        // the name passed in.
        if (label != null) Label(go.transform, "Text", label);
        return b;
    }

    static BoxCollider Box(GameObject go, float cx, float cy, float w, float h, bool trigger = false) {
        var c = go.AddComponent<BoxCollider>();
        c.center = new Vector3(cx, cy, 0);
        // The depth is fixed at 2 and the centre is always at z 0, so every box spans z -1 to 1
        // around its object.
        c.size = new Vector3(w, h, 2);
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>A surface of the track: its top at y, from x0 to x1 of the room.</summary>
    static GameObject Floor(Transform room, string name, float x0, float x1, float y = 0) {
        // The object sits at the midpoint, and the one-unit-high box is centred 0.5 below it, so
        // its top edge lies exactly at y. For example, Floor(t, "Floor", -0.5, 2.2) gives x 0.85
        // and width 2.7, with its top at 0.
        var go = Obj(name, room, (x0 + x1) / 2, y);
        // This needs the "Ground" layer that Build defines first. Every Floor call happens after
        // that definition.
        go.layer = LayerMask.NameToLayer("Ground");
        Box(go, 0, -0.5f, x1 - x0, 1);
        return go;
    }

    static ParticleSystem Particles(Transform parent, string name) => Obj(name, parent).AddComponent<ParticleSystem>();

    static Animator Anim(GameObject go) => go.AddComponent<Animator>();

    static T Prefab<T>(T component) where T : Component {
        // Returns the same component, so a prefab call can sit inside an Add or Set argument.
        Host.MakePrefab(component.gameObject);
        return component;
    }

    static GameObject Prefab(GameObject go) {
        Host.MakePrefab(go);
        return go;
    }

    static Material Mat(string name) => new Material(name);

    /// <summary>Builds the scene; Host.LoadScene then wakes it.</summary>
    public static void Build() {
        Application.productName = "Bottle Rooms";
        Screen.width = 1080;
        Screen.height = 1920;
        // The layers are defined before any Floor or Toast call looks them up by name.
        LayerMask.Define("Ground", 8);
        LayerMask.Define("IgnoreCollision", 9);
        // The loop covers all 32 layers, including 9 itself, so objects on layer 9 collide with
        // nothing. The toasts in ToasterRoom use this layer.
        for (int i = 0; i < 32; i++) Physics.IgnoreLayerCollision(9, i);

        // Settings assets.
        var bottles = BottlesAsset();
        var iap = ScriptableObject.CreateInstance<IAPSettings>();
        iap.buyItems = new List<BuyItemData> {
            new BuyItemData { buyItemType = EBuyItemType.RemoveAds, ingameID = "remove_ads", androidId = "remove_ads", iosId = "remove_ads", description = "Remove ads" }
        };
        var screens = ScriptableObject.CreateInstance<ScreensSettings>();
        screens.hudPrefab = HudPrefab();
        // Each screen type gets one prefab. The HUD is kept apart in hudPrefab.
        screens.screensPrefabs = new List<ScreenData> {
            new ScreenData { screenType = EScreenType.MainMenuScreen, screenPrefab = MainMenuPrefab(iap, bottles) },
            new ScreenData { screenType = EScreenType.ShopScreen, screenPrefab = ShopPrefab(bottles) },
            new ScreenData { screenType = EScreenType.GameOverScreen, screenPrefab = GameOverPrefab() },
            new ScreenData { screenType = EScreenType.SecondChanceScreen, screenPrefab = SecondChancePrefab() },
            new ScreenData { screenType = EScreenType.VipScreen, screenPrefab = VipPrefab(iap) },
            new ScreenData { screenType = EScreenType.GdprScreen, screenPrefab = GdprPrefab() },
            new ScreenData { screenType = EScreenType.WaitingScreen, screenPrefab = WaitingPrefab() },
        };

        // Scene objects. The Zenject context comes first so it injects before the others wake.
        var context = Obj("SceneContext").AddComponent<SceneContext>();
        // The installer sits on the context's own object and is its only installer. Its
        // progressControl field is filled later, once the progress control exists.
        var installer = context.gameObject.AddComponent<GameInstaller>();
        context.Installers = new[] { (MonoInstaller)installer };
        Obj("GameSettings").AddComponent<GameSettings>();
        Obj("MasterAudio").AddComponent<MasterAudio>();

        // The bottle is built before the world because the world takes the bottle's transform as
        // the object it tracks.
        var bottle = BottleObject(bottles);
        var world = WorldObject(bottle.transform);

        var canvas = UI("Canvas", null, true, 1080, 1920);
        var uiRoot = UI("UIRoot", canvas.transform);
        var screensRoot = UI("ScreensRoot", uiRoot.transform);
        var hudRoot = UI("HudRoot", uiRoot.transform);
        var waitingRoot = UI("WaitingRoot", uiRoot.transform);
        // The privacy banner starts inactive under GdprWarning. Both parentTransform and thisRoot
        // point at the banner's rect.
        var gdpr = UI("GdprWarning", canvas.transform);
        var banner = UI("GdprBanner", gdpr.transform, false, 1080, 150);
        Label(banner.transform, "Text", "We care about your privacy. Tap here to choose.");
        Add<GdprWarning>(gdpr, "parentTransform", Rect(banner), "thisRoot", Rect(banner), "uiRoot", Rect(uiRoot));

        // Creation follows dependencies: the progress control feeds the game play control, which
        // feeds the game manager, and all of them feed the UI manager.
        var progress = Add<LevelProgressControl>(Obj("LevelProgressControl"), "world", world, "bottle", bottle.transform);
        Set(installer, "progressControl", progress);
        var gamePlay = Add<GamePlayControl>(Obj("GamePlayControl"), "bottle", bottle, "world", world, "progressControl", progress);
        var gameManager = Add<GameManager>(Obj("GameManager"), "world", world, "gamePlay", gamePlay);
        Add<UIManager>(Obj("UIManager"), "screensRoot", screensRoot, "hudRoot", hudRoot, "waitingRoot", waitingRoot,
            "screensSettings", screens, "gamePlay", gamePlay, "gameManager", gameManager);
        Obj("MuteController").AddComponent<MuteController>();
        Obj("AdsController").AddComponent<AdsController>();
        Add<IAPManager>(Obj("IAPManager"), "iapSettings", iap);
        Obj("RemoteConfig").AddComponent<RemoteConfig>();
        Add<TenjinApp>(Obj("TenjinApp"), "ApiKey", "TENJIN_API_KEY");
        TweaksPanel(canvas.transform, bottle);
        var info = UI("InfoLabel", canvas.transform);
        // The info object carries both the Text it writes to and the script that reads the
        // bottle's Rigidbody, which BottleObject added.
        Add<RigidBodyInfoUI>(info, "label", info.AddComponent<Text>(), "body", bottle.GetComponent<Rigidbody>());
    }

    static BottlesSettings BottlesAsset() {
        var settings = ScriptableObject.CreateInstance<BottlesSettings>();
        settings.bottleList = new List<BottleData>();
        settings.premiumBottleList = new List<BottleData>();
        // One model is made per enum value and sorted by name. Names starting with "BottlePremium"
        // get sparks and go to the premium list. Those starting with "BottleAds" are ForAds, and
        // all others are ForCurrency. Only BottleInstagram sets isInstagram.
        foreach (EBottleType type in Enum.GetValues(typeof(EBottleType))) {
            string name = type.ToString();
            var model = Obj(name);
            model.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
            var data = new BottleData { bottleType = type, bottlePrefab = Prefab(model), isInstagram = type == EBottleType.BottleInstagram };
            if (name.StartsWith("BottlePremium")) {
                Add<PremiumBottle>(model, "particles", Particles(model.transform, "PremiumSparks"));
                data.groupType = EBottleGroupType.Premium;
                settings.premiumBottleList.Add(data);
            } else {
                data.groupType = name.StartsWith("BottleAds") ? EBottleGroupType.ForAds : EBottleGroupType.ForCurrency;
                settings.bottleList.Add(data);
            }
            Prefab(model);
        }
        return settings;
    }

    /// <summary>
    /// The root matches the 1080 by 1920 screen and has no parent. The screen's type and root view
    /// are written before the method returns, and the out parameter lets callers bind button
    /// listeners to that same instance.
    /// </summary>
    static (GameObject root, GameObject view) ScreenBase<T>(string name, EScreenType type, out T screen, bool fullScreen = true) where T : WindowUI {
        var root = UI(name, null, true, 1080, 1920);
        var view = fullScreen ? FullScreen("RootView", root.transform) : UI("RootView", root.transform);
        screen = Add<T>(root, "screenType", type, "rootView", view);
        return (root, view);
    }

    static GameObject HudPrefab() {
        // The HUD takes the MainMenuScreen type and a plain view without the full-screen image.
        var (root, view) = ScreenBase<GamePlayUI>("GamePlayHUD", EScreenType.MainMenuScreen, out var hud, false);
        var bar = UI("LevelProgress", view.transform);
        var progress = Add<LevelProgressUI>(bar, "labelA", Label(bar.transform, "LevelA", "1"), "labelB", Label(bar.transform, "LevelB", "2"),
            "levelProgress", Img(bar.transform, "ProgressFill"));
        Set(hud, "levelProgress", progress);
        Set(hud, "gemsLabel", Label(view.transform, "Gems", "0"));
        return Prefab(root);
    }

    static GameObject MainMenuPrefab(IAPSettings iap, BottlesSettings bottles) {
        var (root, view) = ScreenBase<MainMenuUI>("MainMenuScreen", EScreenType.MainMenuScreen, out var menu);
        var v = view.transform;
        Label(v, "Title", "FLIP THE BOTTLE");
        var top = UI("TopPanel", v);
        var gems = Label(top.transform, "GemsValue", "0");
        // The enough-money icon starts inactive.
        var enough = UI("EnoughMoneyIcon", top.transform, false);
        // Listeners point at methods of the menu instance on this prefab, so each built screen
        // calls its own menu.
        Btn(top.transform, "SettingsButton", null, menu.OnSettingsBtnClick);
        var panel = UI("SettingsPanel", top.transform, false);
        var bg = UI("SettingsBg", panel.transform, true, 45, 300);
        var sound = Btn(bg.transform, "SoundButton", null, menu.OnSoundBtnClick);
        var vibro = Btn(bg.transform, "VibroButton", null, menu.OnVibroBtnClick);
        var restore = Btn(bg.transform, "RestorePurchaseButton", null, menu.OnRestorePutchaseBtnClick);
        Add<SettingsPanel>(panel, "settingsBg", Rect(bg), "soundButtonTransform", sound.transform,
            "vibroButtonTransform", vibro.transform, "restorePurchaseButtonTransform", restore.transform);
        Btn(v, "PlayButton", "PLAY", menu.OnPlayClick);
        Btn(v, "ShopButton", "SHOP", menu.OnShopBtnClick);
        var noAds = Btn(v, "NoAdsButton", "NO ADS", menu.OnNoAdsBtnClick);
        var vip = Btn(v, "VipButton", "VIP", menu.OnVipBtnClick);
        var vipOff = Btn(v, "VipModeDisabledButton", null, menu.OnVipModeBtnClick);
        var vipOn = Btn(v, "VipModeEnabledButton", null, menu.OnVipModeBtnClick);
        // Every field the menu uses is wired here, as an editor would do. The sprite pairs let the
        // sound and vibration icons switch between on and off.
        Set(menu, "topPanelRectTr", Rect(top));
        Set(menu, "noAdsBtnRoot", noAds.gameObject);
        Set(menu, "vipBtnRoot", vip.gameObject);
        Set(menu, "vipCheckmarkRoot", UI("VipCheckmark", v));
        Set(menu, "diamondsValueText", gems);
        Set(menu, "settingsPanel", panel.GetComponent<SettingsPanel>());
        Set(menu, "iapSettings", iap);
        Set(menu, "bottlesSettings", bottles);
        Set(menu, "enoughMoneyIconRoot", enough);
        Set(menu, "soundIcon", Img(sound.transform, "SoundIcon"));
        Set(menu, "soundOnSprite", new Sprite("sound_on"));
        Set(menu, "soundOffSprite", new Sprite("sound_off"));
        Set(menu, "vibroIcon", Img(vibro.transform, "VibroIcon"));
        Set(menu, "vibroOnSprite", new Sprite("vibro_on"));
        Set(menu, "vibroOffSprite", new Sprite("vibro_off"));
        Set(menu, "vipModeDisabledBtn", vipOff.gameObject);
        Set(menu, "vipModeEnabledBtn", vipOn.gameObject);
        return Prefab(root);
    }

    /// <summary>
    /// The label carries two tween components. The gems fly from a new GemsFrom object under the
    /// given parent to the target rect, which callers pass as the screen's gems label.
    /// </summary>
    static FlyingsGems FlyingGems(Transform parent, RectTransform target) {
        var go = UI("FlyingGems", parent);
        var label = Label(go.transform, "FlyingGemsLabel", "+100");
        label.gameObject.AddComponent<DOTweenAnimation>();
        label.gameObject.AddComponent<DOTweenAnimation>();
        return Add<FlyingsGems>(go, "thisTransform", Rect(go), "coinsParticles", Particles(go.transform, "Coins"), "particleSpeed", 5f,
            "flyingGemsLabel", label, "targetFrom", Rect(UI("GemsFrom", parent)), "targetTo", target);
    }

    static GameObject ShopPrefab(BottlesSettings bottles) {
        var (root, view) = ScreenBase<ShopScreen>("ShopScreen", EScreenType.ShopScreen, out var shop);
        var v = view.transform;
        Label(v, "Title", "BOTTLES");
        var gems = Label(v, "GemsValue", "0");
        var random = Btn(v, "UnlockRandomButton", "RANDOM UNLOCK 1000", shop.OnUnlockRandomBtnClick);
        var gift = Btn(v, "GiftAdsButton", "FREE GEMS", shop.OnGiftAdsBtnClick);
        Btn(v, "CloseButton", "CLOSE", shop.OnCloseBtnClick);

        // One shop tile, then one page of tiles (a cell of the scroller).
        var item = UI("ShopBottleItem", null);
        var adsRoot = UI("AdsCountRoot", item.transform, false);
        Add<ShopBottleItemView>(item, "bgImage", Img(item.transform, "Bg"), "borderImage", Img(item.transform, "Border"),
            "instaIconImage", Img(item.transform, "InstaIcon"), "vipIconImage", Img(item.transform, "VipIcon", false),
            "adsCountRoot", adsRoot, "adsCountText", Label(adsRoot.transform, "AdsCount", "x3"),
            "modelRoot", UI("ModelRoot", item.transform).transform, "bottlesSettings", bottles);
        // A page holds the tile prefab, and the page prefab in turn becomes the scroller's item
        // prefab.
        var page = UI("BottlesPage", null, true, 900, 1200);
        Add<DynamicBuyGroupListView>(page, "bottlesRoot", UI("BottlesRoot", page.transform).transform,
            "bottlesVipRoot", UI("BottlesVipRoot", page.transform).transform, "bottleItemViewPrefab", Prefab(item.GetComponent<ShopBottleItemView>()));
        Prefab(page);

        var listPanel = UI("ListPanel", v);
        var dots = new List<Image>();
        // Four page dots are created, Dot1 to Dot4.
        for (int i = 1; i <= 4; i++) dots.Add(Img(listPanel.transform, "Dot" + i));
        // ScrollTitleData is a non-public nested type, so it is reached through reflection. The
        // list is built as a List of that exact type so that Set can store it in the field.
        // CreateInstance with true also accepts a non-public constructor.
        var titleType = typeof(DynamicBuyItemsListPanel).GetNestedType("ScrollTitleData", BindingFlags.NonPublic);
        var titles = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(titleType));
        // The three titles run currency, ads, premium. The first matches the label's starting
        // text, "UNLOCK FOR GEMS".
        foreach (var (group, title) in new[] { (EBottleGroupType.ForCurrency, "UNLOCK FOR GEMS"), (EBottleGroupType.ForAds, "WATCH VIDEOS"), (EBottleGroupType.Premium, "VIP BOTTLES") }) {
            var data = Activator.CreateInstance(titleType, true);
            Set(data, "bottleGroupType", group);
            Set(data, "color", Color.white);
            Set(data, "textColor", Color.black);
            Set(data, "titleStr", title);
            titles.Add(data);
        }
        var scroller = UI("Scroller", listPanel.transform).AddComponent<EnhancedScroller>();
        var panel = Add<DynamicBuyItemsListPanel>(listPanel, "listTitleImage", Img(listPanel.transform, "ListTitle"),
            "listTitleText", Label(listPanel.transform, "ListTitleText", "UNLOCK FOR GEMS"), "scroller", scroller,
            "itemPrefab", page.GetComponent<DynamicBuyGroupListView>(), "scrollPageDots", dots, "titlesData", titles);

        var randomTween = random.gameObject.AddComponent<DOTweenAnimation>();
        Set(shop, "smallBackTransform", Rect(UI("SmallBack", v)));
        Set(shop, "currentBottleRoot", UI("CurrentBottleRoot", v).transform);
        Set(shop, "unlockRandomButton", random);
        // The random-unlock disabled overlay starts active, while the gift-ads one starts
        // inactive.
        Set(shop, "unlockRandomButtonDisable", UI("UnlockRandomDisabled", v));
        Set(shop, "unlockRandomButtonTween", randomTween);
        Set(shop, "giftAdsButton", gift);
        Set(shop, "giftAdsButtonDisable", UI("GiftAdsDisabled", v, false));
        Set(shop, "diamondsValueText", gems);
        Set(shop, "dynamicBuyItemsListPanel", panel);
        Set(shop, "bottlesSettings", bottles);
        Set(shop, "flyingGems", FlyingGems(v, Rect(gems.gameObject)));
        return Prefab(root);
    }

    static GameObject GameOverPrefab() {
        var (root, view) = ScreenBase<GameOverUI>("GameOverScreen", EScreenType.GameOverScreen, out var over);
        var v = view.transform;
        var gems = Label(v, "GemsValue", "0");
        // No click listener is added to the reward button here.
        var reward = Btn(v, "RewardButton", "GET 100", null);
        Img(reward.transform, "BtnShape (1)");
        Set(over, "fadeAnimator", Anim(UI("Fade", v)));
        Set(over, "btnReward", reward);
        Set(over, "txtHeader", Label(v, "Header", ""));
        Set(over, "diamondsValueText", gems);
        Set(over, "gemsLabel", Label(v, "GemsLabel", "+0"));
        Set(over, "flyingGems", FlyingGems(v, Rect(gems.gameObject)));
        Set(over, "flyingGemsTarget", Rect(gems.gameObject));
        return Prefab(root);
    }

    static GameObject SecondChancePrefab() {
        var (root, view) = ScreenBase<SecondChanceScreen>("SecondChanceScreen", EScreenType.SecondChanceScreen, out var second);
        var v = view.transform;
        var chanceRoot = UI("SecondChanceRoot", v);
        var button = UI("SecondChanceButton", chanceRoot.transform);
        // This button is built by hand and, unlike Btn, has no Image of its own.
        button.AddComponent<Button>().onClick.AddListener(second.OnSecondChanceClick);
        Label(button.transform, "SecondChanceText", "SECOND CHANCE");
        Label(chanceRoot.transform, "CompleteText", "COMPLETE");
        var noThanks = Btn(v, "NoThanksButton", "NO THANKS", second.OnNoThanksBtnClick);
        Set(second, "noThanksBtn", noThanks.gameObject);
        Set(second, "diamondsValueText", Label(v, "GemsValue", "0"));
        Set(second, "completePercentText", Label(chanceRoot.transform, "CompletePercent", "0%"));
        Set(second, "secondChanceRoot", chanceRoot);
        Set(second, "secondChanceTimeImage", Img(chanceRoot.transform, "TimerImage"));
        return Prefab(root);
    }

    static GameObject VipPrefab(IAPSettings iap) {
        var (root, view) = ScreenBase<VipReminderScreen>("VipScreen", EScreenType.VipScreen, out var vip);
        var v = view.transform;
        Label(v, "Title", "VIP ACCESS");
        Set(vip, "subscribeBtnSubText", Label(v, "SubscribeSubText", "3 DAY FREE TRIAL"));
        Set(vip, "descriptionMainText", Label(v, "Description", "VIP Access offers a weekly subscription."));
        Set(vip, "iapSettings", iap);
        Btn(v, "StartForFreeButton", "START FOR FREE", vip.OnStartForFreeBtnClick);
        Btn(v, "CloseButton", "CLOSE", vip.OnCloseBtnClick);
        Btn(v, "PrivacyPolicyButton", "PRIVACY POLICY", vip.OnPrivacyPolicyClick);
        Btn(v, "TermsButton", "TERMS", vip.OnSubscriptionTermsClick);
        return Prefab(root);
    }

    static GameObject GdprPrefab() {
        var (root, view) = ScreenBase<GdprUI>("GdprScreen", EScreenType.GdprScreen, out var gdprUI);
        var v = view.transform;
        ((UnityEvent)typeof(WindowUI).GetField("showBegin", Fields).GetValue(gdprUI)).AddListener(gdprUI.ShowBegin);

        var welcome = UI("WelcomePage", v);
        var greeting = Label(welcome.transform, "Title", "Welcome to {GAME}!");
        // The replacer's parameter matches the "{GAME}" placeholder in the title text.
        Add<GameNameReplacer>(greeting.gameObject, "target", greeting, "parameter", "{GAME}");
        Btn(welcome.transform, "ContinueButton", "CONTINUE", gdprUI.ShowSelectPage);
        Btn(welcome.transform, "LearnMoreButton", "LEARN MORE", gdprUI.ShowDescriptionPage);

        var description = UI("DescriptionPage", v);
        Label(description.transform, "Title", "We use your data for analytics and ads.");
        Label(description.transform, "PolicyLink", Constants.PRIVACY_POLICY_URL).gameObject.AddComponent<TextUrl>();
        Btn(description.transform, "ChooseButton", "CHOOSE", gdprUI.ShowSelectPage);

        var select = UI("SelectPage", v);
        var analytics = UI("AnalyticsToggle", select.transform).AddComponent<Toggle>();
        var advertising = UI("AdvertisingToggle", select.transform).AddComponent<Toggle>();
        Btn(select.transform, "ApplyButton", "APPLY", gdprUI.ApplyGdpr);

        var warning = UI("WarningPage", v);
        Label(warning.transform, "Title", "Without consent some features are limited.");
        Btn(warning.transform, "IgnoreButton", "IGNORE", gdprUI.IgnoreWarning);
        Btn(warning.transform, "BackButton", "BACK", gdprUI.ShowSelectPage);

        // The four pages are listed in the order welcome, description, select, warning, each
        // paired with its body object.
        var pages = new List<GdprUI.GdprPage>();
        foreach (var (type, body) in new[] { (GdprUI.PageType.Welcome, welcome), (GdprUI.PageType.Description, description),
                     (GdprUI.PageType.Select, select), (GdprUI.PageType.Warning, warning) })
            pages.Add(new GdprUI.GdprPage { type = type, body = body });
        Set(gdprUI, "pages", pages.ToArray());
        Set(gdprUI, "analyticsToggle", analytics);
        Set(gdprUI, "advertisingToggle", advertising);
        return Prefab(root);
    }

    static GameObject WaitingPrefab() {
        var (root, view) = ScreenBase<WaitingScreen>("WaitingScreen", EScreenType.WaitingScreen, out _);
        Label(view.transform, "Text", "PLEASE WAIT");
        return Prefab(root);
    }

    static BottleControl BottleObject(BottlesSettings bottles) {
        var go = Obj("Bottle");
        go.tag = "Player";
        var body = go.AddComponent<Rigidbody>();
        // The box is centred 0.5 above the origin and one unit high, so the bottle's base sits at
        // its own position.
        var collider = Box(go, 0, 0.5f, 0.4f, 1f);
        var bottle = Add<BottleControl>(go, "body", body, "bottleCollider", collider, "bottlesSettings", bottles,
            "modelRoot", Obj("Model", go.transform).transform);
        Add<ToasterKick>(go, "bottle", bottle);
        Add<GroundCollisionSound>(go, "soundName", "bottle_hit_ground");
        return bottle;
    }

    static void TweaksPanel(Transform canvas, BottleControl bottle) {
        var panel = UI("BottleTweaks", canvas);
        var view = UI("TweaksView", panel.transform);
        Label(view.transform, "Title", "BOTTLE TWEAKS");
        // Each tweak lives on its own object under the panel, while its slider and labels sit in a
        // row under the view. The name doubles as nameParam.
        TweakableFloat Slider(string name, float min, float max) {
            var row = UI(name + "Row", view.transform);
            return Add<TweakableFloat>(UI(name + "Tweak", panel.transform), "slider", UI(name + "Slider", row.transform).AddComponent<Slider>(),
                "label", Label(row.transform, "Label", ""), "value", Label(row.transform, "Value", ""),
                "minValue", min, "maxValue", max, "nameParam", name);
        }
        // Five sliders with their ranges, such as gravity from 20 to 60, are handed over together
        // with the bottle and the view.
        Add<BottleTweaks>(panel, "gravity", Slider("gravity", 20f, 60f), "horizontalSpeed", Slider("horizontalSpeed", 3f, 8f),
            "verticalSpeed", Slider("verticalSpeed", 8f, 14f), "speedFlip", Slider("speedFlip", 1f, 3f),
            "overshootKoeff", Slider("overshootKoeff", 0.9f, 1.5f), "bottle", bottle, "rootView", view);
    }

    static WorldControl WorldObject(Transform bottle) {
        // The checkpoint, finish and title are built at the scene root and only made prefabs when
        // the world is wired.
        var checkpoint = Obj("Checkpoint");
        Box(checkpoint, 0, 1.5f, 0.3f, 3f, true);
        Add<Checkpoint>(checkpoint, "thisAnimator", Anim(checkpoint));

        var finish = Obj("Finish");
        Box(finish, 0, 2f, 0.5f, 4f, true);
        Add<FinishTrigger>(finish, "confettis", Particles(finish.transform, "Confetti"));

        var title = Obj("GameTitle", null, 0, 3);
        Add<GameTitle>(title, "thisAnimation", title.AddComponent<DOTweenAnimation>());

        // Passing false leaves these rooms without a checkpoint creator, and they can be neither a
        // spawn room nor a last room.
        var empty = Room("EmptyRoom", 6, 1, false);
        Floor(empty.transform, "Floor", 0, 6);
        var finishRoom = Room("FinishRoom", 8, 1, false);
        Floor(finishRoom.transform, "Floor", 0, 8);
        finishRoom.finishPos = Obj("FinishPos", finishRoom.transform, 3).transform;

        var randomRooms = ScriptableObject.CreateInstance<RandomRooms>();
        // Four rooms form the random pool, apart from the two fixed levels given to the world
        // below.
        randomRooms.prefabs = new List<RoomDef> { FanRoom(), ToasterRoom(), SkateboardRoom(), PlainRoom() };
        foreach (var r in new[] { empty, finishRoom }) Prefab(r);
        // The empty room is passed as its GameObject and the finish room as its RoomDef, while the
        // finish and title go in as transforms.
        var world = Add<WorldControl>(Obj("WorldControl"), "roomsPrefabs", new List<RoomDef> { PropsRoom(), GapRoom() }, "randomRooms", randomRooms,
            "emptyRoomPrefab", empty.gameObject, "finishRoomPrefab", finishRoom, "finishPrefab", Prefab(finish).transform,
            "titlePrefab", Prefab(title).transform, "trackedObject", bottle);
        // The checkpoint prefab is set through its property after the component exists, not
        // through Set.
        world.CheckpointPrefab = Prefab(checkpoint).transform;
        return world;
    }

    /// <summary>A room from x 0 to length, the bottle placed at spawnX; a checkpoint is made at its spawn point.</summary>
    static RoomDef Room(string name, float length, float spawnX, bool spawnRoom = true) {
        var go = Obj(name);
        var room = go.AddComponent<RoomDef>();
        room.startPoint = Obj("StartPoint", go.transform).transform;
        room.endPoint = Obj("EndPoint", go.transform, length).transform;
        room.spawnPoint = Obj("SpawnPoint", go.transform, spawnX).transform;
        room.savePoints = new Transform[0];
        room.canBeSpawnRoom = spawnRoom;
        room.canBeLastRoom = spawnRoom;
        if (spawnRoom) Add<CheckpointCreator>(Obj("CheckpointCreator", go.transform), "room", room);
        return room;
    }

    /// <summary>A revive behind the first save point returns to the room's spawn point.</summary>
    static Transform[] SavePoints(RoomDef room, params float[] xs) {
        var points = new Transform[xs.Length];
        for (int i = 0; i < xs.Length; i++) points[i] = Obj("SavePoint" + (i + 1), room.transform, xs[i]).transform;
        // Points are named in order. SavePoints(room, 8.2, 17.5) makes SavePoint1 at 8.2 and
        // SavePoint2 at 17.5. Any earlier array on the room is replaced.
        return room.savePoints = points;
    }

    /// <summary>The first level: the bottle lands on the lamp, microwave, loudspeaker, candy machine
    /// and a bouncy pad in turn, then a gap wants a double jump before the finish.</summary>
    static RoomDef PropsRoom() {
        var room = Room("PropsRoom", 26, 1);
        var t = room.transform;
        SavePoints(room, 8.2f, 17.5f);
        // The floors join edge to edge in 2.4-wide steps up to 14.2. A gap then runs to 16.4, and
        // the far floor reaches 26.
        Floor(t, "Floor", -0.5f, 2.2f);

        var lampFloor = Floor(t, "LampFloor", 2.2f, 4.6f);
        var lampOff = Mat("LampOff");
        // The mesh and light sit 2 above the lamp floor's centre. The light starts off and the
        // mesh uses the off material, so both begin in the same state.
        var lampMesh = Obj("LampMesh", lampFloor.transform, 0, 2).AddComponent<MeshRenderer>();
        lampMesh.sharedMaterial = lampOff;
        var light = Obj("LampLight", lampFloor.transform, 0, 2).AddComponent<Light>();
        light.enabled = false;
        Add<RoomLamp>(lampFloor, "lampLight", light, "lampMesh", lampMesh, "lampOffMat", lampOff, "lampOnMat", Mat("LampOn"));

        var microwaveFloor = Floor(t, "MicrowaveFloor", 4.6f, 7f);
        var microwaveOff = Mat("MicrowaveOff");
        // The microwave's renderer is placed on its floor object itself.
        var microwaveMesh = microwaveFloor.AddComponent<MeshRenderer>();
        microwaveMesh.sharedMaterial = microwaveOff;
        Add<RoomMicrowave>(microwaveFloor, "microwaveMesh", microwaveMesh, "microwaveOffMat", microwaveOff, "microwaveOnMat", Mat("MicrowaveOn"));

        var speakerFloor = Floor(t, "LoudspeakerFloor", 7f, 9.4f);
        Add<RoomLoudspeaker>(speakerFloor, "thisAnimator", Anim(speakerFloor));

        var candyFloor = Floor(t, "CandyMachineFloor", 9.4f, 11.8f);
        Add<CandyMachine>(candyFloor, "emitter", Particles(candyFloor.transform, "Candies"));

        var padFloor = Floor(t, "PadFloor", 11.8f, 14.2f);
        Add<ColliderAnimator>(padFloor, "animator", Anim(padFloor));
        Floor(t, "FarFloor", 16.4f, 26f);
        room.finishPos = Obj("FinishPos", t, 19f).transform;

        // Each trigger box is 3 high and starts at floor level, centred 1.5 up. The bell trigger
        // is at x 2 and the gate trigger at 6.8.
        var bell = Obj("BellTrigger", t, 2f);
        Box(bell, 0, 1.5f, 0.4f, 3f, true);
        Add<TriggerSound>(bell, "soundOnTrigger", "bell");
        var gate = Obj("GateTrigger", t, 6.8f);
        Box(gate, 0, 1.5f, 0.4f, 3f, true);
        Add<TriggerAnimator>(gate, "animator", Anim(gate));

        var tv = Obj("TvScreen", t, 5f, 3f);
        var tvRenderer = tv.AddComponent<MeshRenderer>();
        tvRenderer.sharedMaterial = Mat("TvNoise");
        Add<UVNoise>(tv, "renderModel", tvRenderer);
        // The plant's offset ranges from -0.5 to 0.5 on x only.
        Add<PositionOffsetRandomizer>(Obj("Plant", t, 9f, 3f), "offsetFrom", new Vector3(-0.5f, 0, 0), "offsetTo", new Vector3(0.5f, 0, 0));

        var shelf = Obj("Shelf", t, 12f, 4f);
        var movers = new List<GenericInteractive>();
        foreach (var name in new[] { "HorizontalShelf", "VerticalShelf" }) {
            var board = Obj(name, shelf.transform);
            board.AddComponent<Rigidbody>().isKinematic = true;
            Box(board, 0, 0, 1f, 0.1f);
            // Each board is kinematic and 1 by 0.1 with no random timing bias. The cast gives both
            // branches the common GenericInteractive type.
            movers.Add(name == "HorizontalShelf" ? (GenericInteractive)Add<HorizontalMover>(board, "timeAnimRndBias", 0f) : Add<VerticalMover>(board, "timeAnimRndBias", 0f));
        }
        Add<ShelfObject>(shelf, "movers", movers.ToArray());
        return Prefab(room);
    }

    /// <summary>The second level: a gap that a single jump falls into.</summary>
    static RoomDef GapRoom() {
        var room = Room("GapRoom", 16, 1);
        SavePoints(room, 8f);
        // The floors leave a 2.4-wide gap from 4.6 to 7. The only save point, at 8, lies past the
        // gap, and the finish position is at 12.
        Floor(room.transform, "Floor", -0.5f, 4.6f);
        Floor(room.transform, "FarFloor", 7f, 16f);
        room.finishPos = Obj("FinishPos", room.transform, 12f).transform;
        return Prefab(room);
    }

    /// <summary>A desk fan blows the bottle forward while it is in reach.</summary>
    static RoomDef FanRoom() {
        var room = Room("FanRoom", 12, 1);
        Floor(room.transform, "Floor", -0.5f, 12f);
        var fan = Obj("DeskFan", room.transform, 2.5f);
        // The box is offset 1 ahead of the fan and 2 wide, so it covers room x 2.5 to 4.5. That
        // matches maxDistance 2.
        Box(fan, 1f, 1.5f, 2f, 3f, true);
        Add<DeskFanBlow>(fan, "windBlowParticles", Particles(fan.transform, "Wind"), "maxDistance", 2f, "blowPower", 10f);
        return Prefab(room);
    }

    /// <summary>A toaster launches its toasts when the bottle lands by it; further on, a toaster
    /// kicks the bottle up again as it lands.</summary>
    static RoomDef ToasterRoom() {
        var room = Room("ToasterRoom", 12, 1);
        var t = room.transform;
        Floor(t, "Floor", -0.5f, 12f);
        var toaster = Obj("Toaster", t, 3.4f);
        Box(toaster, 0, 0.5f, 0.6f, 1f, true);
        Rigidbody Toast(string name, float x) {
            var toast = Obj(name, toaster.transform, x, 0.6f);
            // The toasts go on layer 9, which collides with nothing, and are kinematic. Their
            // resetters restore position, rotation and body.
            toast.layer = LayerMask.NameToLayer("IgnoreCollision");
            var body = toast.AddComponent<Rigidbody>();
            body.isKinematic = true;
            Box(toast, 0, 0, 0.2f, 0.3f);
            Add<RoomObjectResetter>(toast, "resetPosition", true, "resetRotation", true, "resetRigidbody", true, "thisRigidbody", body);
            return body;
        }
        // The toast x values are local to the toaster at 3.4, which puts the toasts at room x 2.7
        // and 2.9, 0.6 up.
        Add<RoomToaster>(toaster, "firstToast", Toast("Toast1", -0.7f), "secondToast", Toast("Toast2", -0.5f));
        var kicker = Obj("KickingToaster", t, 5.75f);
        // The kicking toaster is tagged "Toaster" and has a 0.4 by 0.4 trigger at x 5.75.
        kicker.tag = "Toaster";
        Box(kicker, 0, 0.2f, 0.4f, 0.4f, true);
        return Prefab(room);
    }

    /// <summary>A skateboard carries the bottle forward once it lands on it.</summary>
    static RoomDef SkateboardRoom() {
        var room = Room("SkateboardRoom", 12, 1);
        Floor(room.transform, "Floor", -0.5f, 12f);
        var board = Obj("Skateboard", room.transform, 3.4f);
        Box(board, 0, 0.1f, 0.8f, 0.2f, true);
        // The board travels from 3.4 to the end marker at 6.4, which is 3 units, over a duration
        // of 1.
        Add<SkateboardMover>(board, "thisTransform", board.transform, "destination", Obj("SkateboardEnd", room.transform, 6.4f).transform, "duration", 1f);
        return Prefab(room);
    }

    /// <summary>
    /// A ten-unit room with a single floor and no props.
    /// </summary>
    static RoomDef PlainRoom() {
        var room = Room("PlainRoom", 10, 1);
        Floor(room.transform, "Floor", -0.5f, 10f);
        return Prefab(room);
    }
}
