/*
 * Reads the ad delay from Firebase Remote Config, and can activate fetched values and log each
 * key.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using UnityEngine;

public class RemoteConfig : MonoBehaviour {
    private const string AD_DELAY_KEY = "int_ad_delay";

    private Dictionary<string, object> defaults = new Dictionary<string, object>();

    public static RemoteConfig Instance { get; private set; }

    public int AdDelay {
        get {
            // Reads the key as a long on every access and casts it to int.
            return (int)FirebaseRemoteConfig.GetValue(AD_DELAY_KEY).LongValue;
        }
    }

    private void Awake() {

    }

    private void Start() {

    }

    void OnFetched(Task task) {
        Debug.Log("Firebase OnFetched: " + task.IsCompleted);
        // Fetched values are activated only once the task reports completion, and then every key
        // is logged with its string value.
        if (task.IsCompleted) {
            FirebaseRemoteConfig.ActivateFetched();
            foreach (var key in FirebaseRemoteConfig.Keys) {
                Debug.Log(string.Format("Key: {0}, Value: {1}", key, FirebaseRemoteConfig.GetValue(key).StringValue));
            }
        }
    }
}
