/*
 * Checks UIManager's screen stack, the GDPR dialog's pages and the store purchase results. Screens
 * are reused instances, hidden by deactivating their first child rather than destroyed, so the
 * tests compare instances with Assert.Same. Purchase results come back on a later frame, so the
 * tests step the host before asserting.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The screen stack of UIManager, the GDPR pages and the store's answers.</summary>
public class ScreensTests {
    /// <summary>
    /// A screen counts as shown when its first child is active; the screen object itself stays in
    /// place.
    /// </summary>
    static bool Shown(WindowUI screen) => screen.transform.GetChild(0).gameObject.activeSelf;

    [Fact]
    public void ScreensStackAndGoingBackShowsTheOneBeneath() {
        Scene.Load();
        var menu = UIManager.Instance.TopScreen;
        // Opening the shop hides the menu beneath it.
        var shop = UIManager.ShowScreen(EScreenType.ShopScreen);
        Assert.False(Shown(menu));
        Assert.Same(shop, UIManager.Instance.TopScreen);
        // The waiting screen overlays without becoming the top of the stack.
        UIManager.ShowWaitingScreen();
        Assert.Same(shop, UIManager.Instance.TopScreen);
        UIManager.HideWaitingScreen();

        UIManager.GoBack();
        Assert.Same(menu, UIManager.Instance.TopScreen);
        Assert.True(Shown(menu));
        Assert.False(Shown(shop));
        // Showing the shop again returns the same instance.
        Assert.Same(shop, UIManager.ShowScreen(EScreenType.ShopScreen));

        // Hiding a screen below the top leaves the top alone. Going back from the shop then
        // empties the stack, since the menu is already gone.
        UIManager.HideScreen(EScreenType.MainMenuScreen);
        Assert.Same(shop, UIManager.Instance.TopScreen);
        UIManager.GoBack();
        Assert.Null(UIManager.Instance.TopScreen);
    }

    [Fact]
    public void ScreensOfAnUnloadedSceneNoLongerFollowTheGems() {
        Scene.Load();
        UIManager.ShowScreen(EScreenType.ShopScreen);
        UIManager.ShowScreen(EScreenType.GameOverScreen);
        // Inactive objects are included in the search; three labels are expected across the three
        // screens.
        var labels = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(true).Where(t => t.name == "GemsValue").ToList();
        Host.Clear();
        // After the scene is cleared, adding 7 gems to the fresh save's 0 must not reach the old
        // labels.
        GameData.Instance.AddGems(7);
        Assert.Equal(3, labels.Count);
        Assert.DoesNotContain(labels, l => l.text == "7");
    }

    [Fact]
    public void GdprOpensOnTheSelectPageOnceShownAndWarnsWithoutFullConsent() {
        // With the dialog marked as already shown, it must open on the select page, not the
        // welcome page.
        Scene.Load(data => data.ConsentDialogShown = true);
        int finished = 0;
        GdprUI.OnConsentDialogShownEvent += () => finished++;
        UIManager.ShowScreen(EScreenType.GdprScreen);
        Assert.True(Scene.Find<Transform>("SelectPage").gameObject.activeSelf);
        Assert.False(Scene.Find<Transform>("WelcomePage").gameObject.activeSelf);

        // Applying with only analytics toggled shows the warning and saves analytics consent
        // without advertising consent. The finished event has not fired yet.
        Scene.Click("AnalyticsToggle");
        Scene.Click("ApplyButton");
        Assert.True(Scene.Find<Transform>("WarningPage").gameObject.activeSelf);
        Assert.Equal(0, finished);
        Assert.True(GameData.Instance.AnalyticsConsent);
        Assert.False(GameData.Instance.AdvertisingConsent);

        // Ignoring the warning fires the finished event once and returns to the main menu.
        Scene.Click("IgnoreButton");
        Assert.Equal(1, finished);
        Assert.Equal(EScreenType.MainMenuScreen, UIManager.Instance.TopScreen.ScreenType);
    }

    [Fact]
    public void APaidOrRestoredRemoveAdsTurnsTheAdsOff() {
        Scene.Load();
        // The paid mark lives outside the scene, so it survives the reload below. The finally
        // block clears it even when an assertion fails.
        StoreStandIn.MarkPaidForTest("remove_ads");
        try {
            bool? result = null;
            var item = new BuyItemData { buyItemType = EBuyItemType.RemoveAds, androidId = "remove_ads" };
            IAPManager.Instance.BuyProduct(item, paid => result = paid);
            // The purchase callback is not called during BuyProduct; it arrives after one step,
            // and NoAds is set.
            Assert.Null(result);
            Host.Step();
            Assert.True(result);
            Assert.True(GameData.Instance.NoAds);

            // A reload gives a fresh save; restoring the purchases must set NoAds again.
            Scene.Load();
            IAPManager.Instance.RestorePurchases();
            Assert.True(GameData.Instance.NoAds);
        } finally {
            StoreStandIn.ClearPaidForTest();
        }
    }
}
