using System;
using UnityEngine;

/// <summary>
/// The game's side of the ads, which the Android side plays: it asks for the banner and hears when
/// a rewarded video has loaded.
/// </summary>
public class AdsController : MonoBehaviour {
    public static AdsController Instance { get; private set; }

    public bool IsRewardedLoaded { get; private set; }
    public event Action OnRewardedLoaded;

    void Awake() {
        Instance = this;
    }

    public void ShowBanner() {
        if (GameData.Instance.NoAds || GameData.Instance.IsVip || !GameSettings.Instance.BannerEnabled) {
            return;
        }
        using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
            jo.Call("BannerBottom");
        }
    }

    /// <summary>
    /// Sent by the Android side once a rewarded video is ready to show.
    /// </summary>
    public void RewardVideoLoaded() {
        IsRewardedLoaded = true;
        if (OnRewardedLoaded != null) OnRewardedLoaded();
    }
}
