/*
 * A scene singleton that exposes inspector-set flags for ads, revive, level rewards, VIP and
 * no-ads as read-only properties. Awake stores the component in the static Instance, so Instance
 * is null before any Awake and points to whichever GameSettings woke last. Start only logs: it
 * prints each active transform under this object with its index, plus the text of any child named
 * Title, Text or text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettings : MonoBehaviour {
    [SerializeField]
    private bool vipReminderEnabled = false;

    

    [SerializeField]
    private bool vipModeEnabled = false;

    [SerializeField]
    private bool reviveEnabled = true;
    [SerializeField]
    private bool levelOverRewardEnabled = true;

    [SerializeField]
    private bool bannerEnabled = true;
    [SerializeField]
    private bool interstitialEnabled = true;
    [SerializeField]
    private bool rewardedEnabled = true;
    [SerializeField]
    private bool noAdsEnabled = true;
    [SerializeField]
    private bool userReturnIntersitital = true;

    public bool ReviveEnabled {
        get {
            return reviveEnabled;
        }
    }
    public bool LevelOverRewardEnabled {
        get {
            return levelOverRewardEnabled;
        }
    }

    public bool BannerEnabled {
        get {
            return bannerEnabled;
        }
    }
    public bool InterstitialEnabled {
        get {
            return interstitialEnabled;
        }
    }
    public bool RewardedEnabled {
        get {
            return rewardedEnabled;
        }
    }
    public bool VipReminderEnabled {
        get {
            return vipReminderEnabled;
        }
    }
    public bool NoAdsEnabled {
        get {
            return noAdsEnabled;
        }
    }

    public bool UserReturnIntersitital {
        get {
            return userReturnIntersitital;
        }
    }

    public bool VipModeEnabled {
        get {
            return vipModeEnabled;
        }
    }

    /// <summary>
    /// Assigned in Awake and never cleared here, so it can outlive the component.
    /// </summary>
    private static GameSettings instance;
    public static GameSettings Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// For objects present at scene load, Awake runs before any Start, so other scripts can read
    /// Instance from their Start.
    /// </summary>
    private void Awake() {
        instance = this;
    }

    private void Start() {
        // The result includes this object's own Transform at index 0. Inactive children are left
        // out because includeInactive defaults to false.
        Transform[] child_trans = gameObject.GetComponentsInChildren<Transform>();        

        for (int i = 0; i < child_trans.Length; i++) {
            print("游戏设置="+ child_trans[i].name + "=i=" + i);
            if (child_trans[i].name == "Title") {
                // Any child with one of these three names is expected to carry a UI Text
                // component.
                print(child_trans[i].GetComponent<Text>().text);
            }
            if (child_trans[i].name == "Text") {
                print(child_trans[i].GetComponent<Text>().text);
            }
            if (child_trans[i].name == "text") {
                print(child_trans[i].GetComponent<Text>().text);
            }
        }
    }


}
