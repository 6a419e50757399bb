/*
 * Checks the save rules of GameData straight through its singleton, one fact per rule: gem changes
 * and their event, bottle states, the VIP switch and the once-per-cycle daily stamp. Each test
 * calls Scene.Load first and then checks returned values, event counts and, for gems, the JSON
 * string kept in PlayerPrefs under the save key.
 */
using UnityEngine;
using Xunit;

/// <summary>The save's rules: gems, bottle states, VIP and the daily stamp.</summary>
public class GameDataTests {
    [Fact]
    public void GemsAreAddedOnlyWhenPositiveAndDeductedOnlyWhenHeld() {
        Scene.Load();
        var data = GameData.Instance;
        int changes = 0;
        data.OnChangeGems += _ => changes++;
        // Zero and negative amounts must fire no change event, so the counter is still 0 after
        // both.
        data.AddGems(0);
        data.AddGems(-5);
        Assert.Equal(0, changes);
        data.AddGems(120);
        // With 120 held, deducting 121 must fail and leave the gems untouched, so the deduction of
        // 100 then succeeds and leaves 20, giving two change events in all.
        Assert.False(data.DeductGems(121));
        Assert.True(data.DeductGems(100));
        Assert.Equal(20, data.Gems);
        Assert.Equal(2, changes);
        // The save is checked as serialized JSON under its PlayerPrefs key, so a gem change must
        // reach the stored string, not only the field.
        Assert.Contains("\"Gems\":20", PlayerPrefs.GetString("GameData_save_v001"));
    }

    [Fact]
    public void BottleStatesAreKeptPerBottleAndMadeWhenMissing() {
        Scene.Load();
        var data = GameData.Instance;
        Assert.True(data.IsBottleUnlocked(EBottleType.BottleDefault));
        Assert.False(data.IsBottleUnlocked(EBottleType.Bottle3));
        Assert.Equal(1, data.IncreaseShowedAdsBottle(EBottleType.BottleAds2));
        Assert.Equal(2, data.IncreaseShowedAdsBottle(EBottleType.BottleAds2));

        // With the state list emptied, the ads counter gives 0 and the state lookup gives null.
        // SetIsUnlockedBottle and IsBottleUnlocked still work on both bottles, yet locking the
        // default bottle alone leaves it reported unlocked. AllUnlockedBottle(false) does lock it.
        data.bottlesStates.Clear();
        Assert.Equal(0, data.IncreaseShowedAdsBottle(EBottleType.BottleAds2));
        Assert.Null(data.GetBottleStateData(EBottleType.BottleAds2));
        data.SetIsUnlockedBottle(EBottleType.BottleDefault, false);
        data.SetIsUnlockedBottle(EBottleType.Bottle3, true);
        Assert.True(data.IsBottleUnlocked(EBottleType.BottleDefault));
        Assert.True(data.IsBottleUnlocked(EBottleType.Bottle3));
        data.AllUnlockedBottle(false);
        Assert.False(data.IsBottleUnlocked(EBottleType.BottleDefault));
    }

    [Fact]
    public void VipUnlocksThePremiumBottlesAndLosingItMovesThePlayerOff() {
        Scene.Load();
        var data = GameData.Instance;
        int vipChanges = 0;
        data.OnChangeVip += _ => vipChanges++;
        data.EnableVip();
        // A second EnableVip must not fire OnChangeVip again, hence one change for two calls.
        data.EnableVip();
        Assert.Equal(1, vipChanges);
        Assert.True(data.IsBottleUnlocked(EBottleType.BottlePremium2));
        data.CurrentBottle = EBottleType.BottlePremium2;

        // Losing VIP while on a premium bottle must lock that bottle, move CurrentBottle back to
        // BottleDefault and ask the Android side for the bottom banner again.
        data.DisableVip();
        Assert.False(data.IsBottleUnlocked(EBottleType.BottlePremium2));
        Assert.Equal(EBottleType.BottleDefault, data.CurrentBottle);
        Assert.Contains("BannerBottom()", Scene.Log.ToString());

        data.EnableVip();
        data.CurrentBottle = EBottleType.BottlePremium3;
        // With the subscription marked paid, DisableVip must keep NoAds, the premium bottle and
        // the current choice.
        data.IsSubscriptionPaid = true;
        data.DisableVip();
        Assert.True(data.NoAds);
        Assert.True(data.IsBottleUnlocked(EBottleType.BottlePremium3));
        Assert.Equal(EBottleType.BottlePremium3, data.CurrentBottle);
    }

    [Fact]
    public void TheDailyStampIsTakenOncePerCycle() {
        Scene.Load();
        var data = GameData.Instance;
        // MinValue stands for no stamp. The first update takes one, and a second in the same cycle
        // must leave MinValue in place. Only after IsDailyUpdateNeeded(true) does the next update
        // stamp again.
        data.LastDailyActivity = System.DateTime.MinValue;
        data.UpdateLastActivityTime();
        var stamp = data.LastDailyActivity;
        Assert.NotEqual(System.DateTime.MinValue, stamp);
        data.LastDailyActivity = System.DateTime.MinValue;
        data.UpdateLastActivityTime();
        Assert.Equal(System.DateTime.MinValue, data.LastDailyActivity);
        data.IsDailyUpdateNeeded(true);
        data.UpdateLastActivityTime();
        Assert.NotEqual(System.DateTime.MinValue, data.LastDailyActivity);
    }
}
