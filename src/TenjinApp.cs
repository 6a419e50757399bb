#if UNITY_IOS
using AppTrackingTransparency;
#endif
using UnityEngine;

public class TenjinApp : MonoBehaviour {
    public static TenjinApp Instance;

    [SerializeField]
    private string ApiKey = string.Empty;

    private void Awake() {
    }


    private void OnApplicationPause(bool pauseStatus) {
    }

    public BaseTenjin GetTenjin() {
        return Tenjin.getInstance(ApiKey);
    }

    public void Connect() {
        var instance = GetTenjin();

        if (GameData.Instance.AnalyticsConsent) {
            instance.OptIn();
        } else {
            instance.OptOut();
        }

        instance.Connect();
    }
}
