/*
 * Copies the game's sound setting onto MasterAudio. It subscribes to sound-state changes in Awake
 * and applies the current state once in Start.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MuteController : MonoBehaviour {


    private void Awake() {
        GameData.Instance.OnSoundStateChanged += UpdateMute;
    }

    private void Start() {
        UpdateMute();
    }

    public void UpdateMute() {
        if (GameData.Instance.SoundIsOn) {
            MasterAudio.UnmuteEverything();
        } else {
            MasterAudio.MuteEverything();
        }
    }
}
