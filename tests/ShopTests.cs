/*
 * Checks the shop screen's random unlock, paging and bottle taps. OpenShop seeds the gem count
 * before the scene is built and returns the shop from the top of the stack. Button and dot lookups
 * are properties, so each assertion reads the current objects. The gem totals show that a random
 * unlock costs 1000 gems.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop's random unlock, page switching and bottle taps.</summary>
public class ShopTests {
    static ShopScreen OpenShop(int gems) {
        Scene.Load(data => data.Gems = gems);
        Scene.Click("ShopButton");
        return (ShopScreen)UIManager.Instance.TopScreen;
    }

    static Button RandomButton => Scene.Find<Button>("UnlockRandomButton");

    /// <summary>
    /// Reads the alpha of Dot1 to Dot4 in order; the current page's dot is at 1 and the others at
    /// 0.35.
    /// </summary>
    static float[] DotAlphas => Enumerable.Range(1, 4).Select(i => Scene.Find<Image>("Dot" + i).color.a).ToArray();

    [Fact]
    public void RandomUnlockNeedsTheGemsAndALockedBottleOnThePage() {
        // 999 gems is too few. Adding 1001 makes 2000, and the button turns on.
        var shop = OpenShop(999);
        Assert.False(RandomButton.interactable);
        GameData.Instance.AddGems(1001);
        Assert.True(RandomButton.interactable);

        // Unlocking Bottle1 to Bottle7 leaves Bottle8 as the only locked bottle on the first page,
        // so the random pick must land on it.
        foreach (var type in new[] { EBottleType.Bottle1, EBottleType.Bottle2, EBottleType.Bottle3, EBottleType.Bottle4,
                     EBottleType.Bottle5, EBottleType.Bottle6, EBottleType.Bottle7 })
            GameData.Instance.SetIsUnlockedBottle(type, true);
        shop.OnUnlockRandomBtnClick();
        Assert.True(GameData.Instance.IsBottleUnlocked(EBottleType.Bottle8));
        Assert.Equal(1000, GameData.Instance.Gems);
        // At 1000 gems the button is still off because the page has no locked bottle left, and a
        // click charges nothing.
        Assert.False(RandomButton.interactable);
        shop.OnUnlockRandomBtnClick();
        Assert.Equal(1000, GameData.Instance.Gems);

        // The second page still has locked bottles. The unlock spends the last 1000 gems, bringing
        // the total to ten unlocked bottles.
        Scene.Find<EnhancedUI.EnhancedScroller.EnhancedScroller>().Swipe(1);
        Assert.True(RandomButton.interactable);
        shop.OnUnlockRandomBtnClick();
        Assert.Equal(0, GameData.Instance.Gems);
        Assert.Equal(10, GameData.Instance.bottlesStates.Count(s => s.isUnlocked));
    }

    [Fact]
    public void SwipesMoveTheDotsTitleAndButtons() {
        OpenShop(0);
        // Once a rewarded video is reported as loaded, the gift button shows on the first page.
        Host.UnitySendMessage("AdsController", "RewardVideoLoaded", null);
        var gift = Scene.Find<Button>("GiftAdsButton").gameObject;
        Assert.True(gift.activeSelf);
        // The third page hides the gift and random buttons, sets its own title and lights the
        // third dot.
        Scene.Find<EnhancedUI.EnhancedScroller.EnhancedScroller>().Swipe(2);
        Assert.False(gift.activeSelf);
        Assert.False(RandomButton.gameObject.activeSelf);
        Assert.Equal("视频解锁", Scene.Find<Text>("ListTitleText").text);
        Assert.Equal(new[] { 0.35f, 0.35f, 1f, 0.35f }, DotAlphas);
    }

    [Fact]
    public void TheOneShotVipFlagOpensTheShopOnItsLastPage() {
        Scene.Load(data => data.IsNeedShowShopVip = true);
        Scene.Click("ShopButton");
        Host.Run(0.1f);
        // Gems are added so the random button's hidden state can't come from a lack of gems.
        GameData.Instance.AddGems(1000);
        // Opening the shop clears the one-shot flag.
        Assert.False(GameData.Instance.IsNeedShowShopVip);
        Assert.Equal("视频解锁", Scene.Find<Text>("ListTitleText").text);
        Assert.False(RandomButton.gameObject.activeSelf);
        Assert.Equal(new[] { 0.35f, 0.35f, 1f, 0.35f }, DotAlphas);
    }

    [Fact]
    public void ALockedGemBottleTapDoesNothingAndAnUnlockedOneBecomesCurrent() {
        OpenShop(0);
        // Tapping a locked gem bottle neither unlocks it nor selects it.
        Scene.Click("Bottle2(Clone)");
        Assert.False(GameData.Instance.IsBottleUnlocked(EBottleType.Bottle2));
        Assert.Equal(EBottleType.BottleDefault, GameData.Instance.CurrentBottle);

        GameData.Instance.SetIsUnlockedBottle(EBottleType.Bottle2, true);
        Scene.Click("Bottle2(Clone)");
        // After the tap, only Bottle2's item shows its border, and the bottle's model is swapped
        // to Bottle2.
        Assert.Equal(EBottleType.Bottle2, GameData.Instance.CurrentBottle);
        Assert.Equal(new[] { "Bottle2" }, UnityEngine.Object.FindObjectsOfType<ShopBottleItemView>()
            .Where(v => v.transform.Find("Border").gameObject.activeSelf).Select(v => v.BottleData.bottleType.ToString()));
        Assert.Equal("Bottle2(Clone)", BottleControl.Instance.transform.Find("Model").GetChild(0).name);
    }
}
