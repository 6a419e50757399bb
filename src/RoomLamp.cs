/*
 * Lamp that switches on the first time a Player-tagged object hits it, and resets to off whenever
 * the object is disabled.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class RoomLamp : MonoBehaviour {
    [SerializeField]
    Light lampLight;
    [SerializeField]
    MeshRenderer lampMesh;
    [SerializeField]
    Material lampOffMat;
    [SerializeField]
    Material lampOnMat;

    private void OnCollisionEnter(Collision collision) {
        // The enabled check keeps repeat hits on a lit lamp from replaying the sound.
        if (collision.gameObject.CompareTag("Player") && !lampLight.enabled) {
            lampLight.enabled = true;
            lampMesh.sharedMaterial = lampOnMat;
            MasterAudio.PlaySoundAndForget("light_on");
        }
    }

    /// <summary>
    /// Disabling restores the off light and material, so the lamp is dark again when reactivated.
    /// </summary>
    void OnDisable() {
        lampLight.enabled = false;
        lampMesh.sharedMaterial = lampOffMat;
    }

}
