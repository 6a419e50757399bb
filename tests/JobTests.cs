/*
 * Drives the whole game end to end through Start. A fresh save comes from Start.NewSave, a script
 * of commands (click, send, wait, tap, swipe, key, screen) goes to Start.Run, and the checks read
 * the printed output, the screen dumps Start.Screens cuts from it in order, and the save read back
 * with Start.Saved. Tagged stub lines such as [Android], [Store], [Particles] and [Application]
 * show that the game called the platform. Two facts, the tweak sliders and the public calls, use
 * Scene.Load instead and call components and data classes by hand.
 */
using DarkTonic.MasterAudio;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

/// <summary>One test a job, through the start as the game joins it.</summary>
public class JobTests {
    [Fact]
    public void StartMakesTheSaveShowsTheMenuAndLoadsTheSaveBack() {
        var save = Start.NewSave();
        var first = Start.Screens(Start.Run(save, "screen\n"))[0];
        Assert.Contains("text GemsValue: 0", first);
        Assert.Contains("button PlayButton", first);
        Assert.Contains("Tap here to choose", first);
        Assert.Contains("bottle at (7.00", first);
        var states = Start.Saved(save)["bottlesStates"];
        // Only bottle type 0 may be unlocked in a new save, where each bottle state is an object
        // holding bottleType as an int and isUnlocked.
        Assert.Equal(new[] { 0 }, states.Where(s => (bool)s["isUnlocked"]).Select(s => (int)s["bottleType"]));

        // A second run on the same save must show the edited 30 gems, so the menu has to read the
        // saved file rather than start from defaults.
        Start.EditSave(save, data => data["Gems"] = 30);
        Assert.Contains("text GemsValue: 30", Start.Screens(Start.Run(save, "screen\n"))[0]);
    }

    [Fact]
    public void SettingsPanelOpensSoundMutesAndPanelCloses() {
        var save = Start.NewSave();
        // After two quick clicks and a 0.3 s wait the panel is open in the first screen, and after
        // one more click and 0.5 s it is gone by the third. The vibration and restore handlers are
        // reached with send, as no button is clicked for them.
        var output = Start.Run(save, "click SettingsButton\nclick SettingsButton\nwait 0.3\nscreen\nclick SoundButton\nscreen\n" +
            "click SettingsButton\nwait 0.5\nscreen\nsend MainMenuScreen(Clone) OnVibroBtnClick\nsend MainMenuScreen(Clone) OnRestorePutchaseBtnClick\n");
        var screens = Start.Screens(output);
        Assert.Contains("button SoundButton", screens[0]);
        Assert.Contains("image SoundIcon: sound_on", screens[0]);
        Assert.Contains("[MasterAudio] mute", output);
        Assert.Contains("image SoundIcon: sound_off", screens[1]);
        Assert.DoesNotContain("SoundButton", screens[2]);
        Assert.Contains("[Store] restore", output);
        // Both the sound and vibration switches must be saved as false.
        Assert.False((bool)Start.Saved(save)["SoundIsOn"]);
        Assert.False((bool)Start.Saved(save)["vibroIsOn"]);
    }

    [Fact]
    public void TapsCarryTheBottleToTheFinishAndTheNextLevel() {
        var save = Start.NewSave();
        // Start.Play, Jump and DoubleJumpToFinish are canned command scripts. Six jumps and a
        // double jump bring level 1 to its finish, and a tap and PlayButton then start level 2.
        var output = Start.Run(save, Start.Play + "screen\n" + Start.Jump + "screen\n" + string.Concat(Enumerable.Repeat(Start.Jump, 4)) +
            Start.DoubleJumpToFinish + "screen\ntap\nclick PlayButton\nscreen\n");
        var screens = Start.Screens(output);
        Assert.Contains("[Android] com.unity3d.player.UnityPlayer.currentActivity.BannerBottom()", output);
        Assert.Contains("text LevelA: 1", screens[0]);
        // One jump into level 1 must show the progress fill at 0.1.
        Assert.Contains("image ProgressFill filled 0.1", screens[1]);
        Assert.Contains("等级已完成", screens[2]);
        Assert.Contains("gems: 50", screens[2]);
        Assert.Contains("text LevelA: 2", screens[3]);
        // The shown level is one more than the saved CurrentLevel: level 2 is on screen while 1 is
        // saved.
        Assert.Equal(1, (int)Start.Saved(save)["CurrentLevel"]);
    }

    [Fact]
    public void AFallOffersASecondChanceAndTheVideoRevivesAtTheCheckpoint() {
        // FallLevel1 ends in a fall at 84% of the level, and NoThanksButton shows only after the 1
        // s wait. The rewarded video sent after SecondChanceButton must put the bottle back
        // standing at x 14.20, still on level 1, with the offer gone.
        var output = Start.Run(Start.NewSave(), Start.FallLevel1 + "screen\nwait 1\nscreen\nclick SecondChanceButton\n" +
            "send SecondChanceScreen(Clone) RewardVideoCompleted\nscreen\n");
        var screens = Start.Screens(output);
        Assert.Contains("Fell off the track", output);
        Assert.Contains("text CompletePercent: 84%", screens[0]);
        Assert.DoesNotContain("NoThanksButton", screens[0]);
        Assert.Contains("button NoThanksButton", screens[1]);
        Assert.Contains("currentActivity.isVideo()", output);
        Assert.Contains("bottle at (14.20, 0.00) standing", screens[2]);
        Assert.Contains("text LevelA: 1", screens[2]);
        Assert.DoesNotContain("SecondChance", screens[2]);
    }

    [Fact]
    public void TheGameOverRewardVideoAddsAHundredGems() {
        // Winning level 1 shows 50 gems, so the completed reward video must add 100 to reach 150.
        var output = Start.Run(Start.NewSave(), Start.WinLevel1 + "click RewardButton\nsend GameOverScreen(Clone) RewardVideoCompleted\nscreen\n");
        Assert.Contains("currentActivity.isVideo()", output);
        Assert.Contains("[Particles] Coins emit 50", output);
        Assert.Contains("gems: 150", Start.Screens(output)[0]);
    }

    [Fact]
    public void ShopUnlocksAndSelectsBottles() {
        var save = Start.NewSave();
        // Ten rewarded videos are sent to the shop screen. AdsController hears RewardVideoLoaded
        // first, and the gift-ads button is expected in the first screen.
        var earn = string.Concat(Enumerable.Repeat("send ShopScreen(Clone) RewardVideoCompleted\n", 10));
        var output = Start.Run(save, "send AdsController RewardVideoLoaded\nclick ShopButton\nscreen\n" + earn + "screen\nclick UnlockRandomButton\n" +
            "swipe 2\nclick BottleAds1(Clone)\nclick BottleAds1(Clone)\nscreen\nclick BottleAds1(Clone)\nclick BottleAds1(Clone)\n" +
            "swipe 1\nclick BottleInstagram(Clone)\nclick CloseButton\nscreen\n");
        var screens = Start.Screens(output);
        Assert.Contains("button GiftAdsButton", screens[0]);
        Assert.Contains("button UnlockRandomButton (disabled)", screens[0]);
        // The newline right after the name makes sure no " (disabled)" follows it once the ten
        // videos are in.
        Assert.Contains("button UnlockRandomButton\n", screens[1]);
        Assert.Contains("text ListTitleText: 视频解锁", screens[2]);
        Assert.Contains("text AdsCount: x1", screens[2]);
        Assert.Contains("button PlayButton", screens[3]);
        var saved = Start.Saved(save);
        // Gems end at 0 and four bottles are unlocked, among them BottleAds1, clicked after swipe
        // 2 and also saved as the current bottle, and BottleInstagram, clicked after swipe 1.
        Assert.Equal(0, (int)saved["Gems"]);
        Assert.Equal((int)EBottleType.BottleAds1, (int)saved["CurrentBottle"]);
        var unlocked = saved["bottlesStates"].Where(s => (bool)s["isUnlocked"]).Select(s => (EBottleType)(int)s["bottleType"]).ToList();
        Assert.Equal(4, unlocked.Count);
        Assert.Contains(EBottleType.BottleInstagram, unlocked);
        Assert.Contains(EBottleType.BottleAds1, unlocked);
    }

    [Fact]
    public void TheStoreAnswersUnpaidSoTheWaitingScreenHidesAndAdsStay() {
        var save = Start.NewSave();
        var output = Start.Run(save, "send MainMenuScreen(Clone) OnNoAdsBtnClick\nscreen\n");
        // The store answers the remove_ads purchase with PaymentDeclined, so the waiting screen
        // must hide and NoAds must stay false.
        Assert.Contains("[Store] purchase remove_ads", output);
        Assert.Contains("Purchase failed: remove_ads PaymentDeclined", output);
        Assert.DoesNotContain("PLEASE WAIT", Start.Screens(output)[0]);
        Assert.False((bool)Start.Saved(save)["NoAds"]);
    }

    [Fact]
    public void ConsentIsSavedAndTheBannerIsGone() {
        var save = Start.NewSave();
        // Clicking both toggles before Apply must leave all three consent flags true in the save.
        // A new run on the same save must not show the consent banner again.
        var output = Start.Run(save, "click GdprBanner\nscreen\nclick LearnMoreButton\nclick ChooseButton\nclick AnalyticsToggle\n" +
            "click AdvertisingToggle\nclick ApplyButton\nscreen\n");
        var screens = Start.Screens(output);
        Assert.Contains("button ContinueButton", screens[0]);
        Assert.Contains("GDPR ANALYTICS AND ADVERTISING ENABLED", output);
        Assert.Contains("button PlayButton", screens[1]);
        Assert.DoesNotContain("Tap here to choose", screens[1]);
        var saved = Start.Saved(save);
        Assert.True((bool)saved["ConsentDialogShown"] && (bool)saved["AnalyticsConsent"] && (bool)saved["AdvertisingConsent"]);
        Assert.DoesNotContain("Tap here to choose", Start.Run(save, "screen\n"));
    }

    [Fact]
    public void PropsOfTheFirstLevelReactToTheBottle() {
        var output = Start.Run(Start.NewSave(), Start.WinLevel1 + "wait 2\n");
        // Each line is printed by a prop of level 1 as the bottle passes it. The ground-hit sound
        // must appear on exactly one line over the run and the 2 s wait.
        foreach (var line in new[] { "play bell", "play light_on", "GateTrigger trigger onCollide", "LoudspeakerFloor trigger Loudspeaker",
                     "play loudspeaker", "Candies play", "Candies stop", "PadFloor trigger onCollide" })
            Assert.Contains(line, output);
        Assert.Single(output.Split('\n'), l => l.Contains("play bottle_hit_ground"));
    }

    [Fact]
    public void TweakSlidersFeedTheBottleAndKeepTheirValues() {
        Scene.Load();
        var bottle = BottleControl.Instance;
        var tweaks = Scene.Find<BottleTweaks>();
        var slider = Scene.Find<UnityEngine.UI.Slider>("gravitySlider");
        // Setting the slider to 30 must reach bottle.gravity and the ppgravity pref. Show then
        // brings the stored 30 back over the 5 set on the bottle, and firstKickVector is (3, 8, 0)
        // afterwards.
        slider.value = 30f;
        Assert.Equal(30f, bottle.gravity);
        Assert.Equal(30f, PlayerPrefs.GetFloat("ppgravity"));
        bottle.gravity = 5f;
        tweaks.Show();
        Assert.Equal(30f, bottle.gravity);
        Assert.Equal(new Vector3(3f, 8f, 0f), bottle.firstKickVector);

        GamePlayControl.Instance.StartLevel();
        bottle.Kick();
        // After a kick and two Host steps, the RigidBodyInfoUI text must show avZ negative, then
        // naZ and vY starting with a digit, each on its own line.
        Host.Step();
        Host.Step();
        Assert.Matches(@"avZ:-\d.*\nnaZ:\d.*\nvY:\d", Scene.Find<RigidBodyInfoUI>().GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void BackQuitsAndLinksOpen() {
        var output = Start.Run(Start.NewSave(), "click GdprBanner\nclick LearnMoreButton\nclick PolicyLink\nsend MainMenuScreen(Clone) OnVipBtnClick\n" +
            "click PrivacyPolicyButton\nclick TermsButton\nkey escape\nscreen\n");
        Assert.Contains("GameNameReplacer.Awake=文本=Welcome to Bottle Rooms!", output);
        // PolicyLink and PrivacyPolicyButton together must open the privacy URL twice. The escape
        // key must be handled last, ending the output with Quit.
        Assert.Equal(2, output.Split('\n').Count(l => l == "[Application] OpenURL " + Constants.PRIVACY_POLICY_URL));
        Assert.Contains("[Application] OpenURL " + Constants.SUBSCRIPTION_TERMS_URL, output);
        Assert.EndsWith("[Application] Quit\n", output);
    }

    [Fact]
    public void PublicCalls() {
        // The load hook turns analytics consent off, so Tenjin is expected to connect without
        // opting in.
        Scene.Load(data => data.AnalyticsConsent = false);
        // The working folder moves to a new temp folder holding Assets/Resources, where the
        // Resources stub reads from, so the RandomLevelsData round trip runs in a folder of its
        // own.
        var dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(dir, "Assets", "Resources"));
        Directory.SetCurrentDirectory(dir);
        RandomLevelsData.Save(new List<RandomLevel> { new RandomLevel(new[] { 2, 0 }), new RandomLevel(new[] { 1 }) });
        Assert.Equal(new[] { new[] { 2, 0 }, new[] { 1 } }, RandomLevelsData.Load().Select(l => l.roomsIndexes));

        var tenjin = Scene.Find<TenjinApp>();
        tenjin.Connect();
        Assert.False(tenjin.GetTenjin().OptedIn);
        Assert.True(tenjin.GetTenjin().Connected);

        // The remote default is given as a long, and AdDelay must read it as 45.
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> { ["int_ad_delay"] = 45L });
        Assert.Equal(45, Scene.Find<RemoteConfig>().AdDelay);

        var settings = ScriptableObject.CreateInstance<BottlesSettings>();
        settings.bottleList = new List<BottleData> {
            new BottleData { bottleType = EBottleType.BottleDefault, groupType = EBottleGroupType.ForCurrency },
            new BottleData { bottleType = EBottleType.BottleAds2, groupType = EBottleGroupType.ForAds } };
        settings.premiumBottleList = new List<BottleData> { new BottleData { bottleType = EBottleType.BottlePremium1, groupType = EBottleGroupType.Premium } };
        Assert.Equal(EBottleGroupType.ForAds, settings.GetBottleGroupType(EBottleType.BottleAds2));
        // A bottle only in premiumBottleList gives Unknown for its group, yet GetBottleData finds
        // it there. A type in neither list gives null.
        Assert.Equal(EBottleGroupType.Unknown, settings.GetBottleGroupType(EBottleType.BottlePremium1));
        Assert.Same(settings.premiumBottleList[0], settings.GetBottleData(EBottleType.BottlePremium1));
        Assert.Null(settings.GetBottleData(EBottleType.Bottle5));
        Assert.True(settings.IsAllBottleForMoneyUnlocked());

        var iap = ScriptableObject.CreateInstance<IAPSettings>();
        iap.buyItems = new List<BuyItemData> { new BuyItemData { buyItemType = EBuyItemType.RemoveAds, ingameID = "no_ads", androidId = "com.game.noads", isSubscription = true } };
        // GetBuyItemData finds the item by androidId, by ingameID and by type. An unknown id gives
        // null and counts as no subscription.
        Assert.Equal(EBuyItemType.RemoveAds, iap.GetBuyItemData("com.game.noads").buyItemType);
        Assert.Same(iap.buyItems[0], iap.GetBuyItemData("no_ads"));
        Assert.Same(iap.buyItems[0], iap.GetBuyItemData(EBuyItemType.RemoveAds));
        Assert.Null(iap.GetBuyItemData("unknown"));
        Assert.True(iap.IsSubscriptionBuyItem("no_ads"));
        Assert.False(iap.IsSubscriptionBuyItem("unknown"));
    }
}
