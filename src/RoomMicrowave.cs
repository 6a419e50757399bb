/*
 * Shows the on material while the Player touches the microwave, and the off material on exit or
 * disable.
 */
using UnityEngine;

public class RoomMicrowave : MonoBehaviour {
    [SerializeField]
    private MeshRenderer microwaveMesh;
    [SerializeField]
    private Material microwaveOffMat;
    [SerializeField]
    private Material microwaveOnMat;

    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.CompareTag("Player")) {
            // sharedMaterial assigns the asset itself, so no per-renderer material copy is
            // created.
            microwaveMesh.sharedMaterial = microwaveOnMat;
        }
    }

    private void OnCollisionExit(Collision collision) {
        if (collision.gameObject.CompareTag("Player")) {
            microwaveMesh.sharedMaterial = microwaveOffMat;
        }
    }

    /// <summary>
    /// Resetting here stops a disabled microwave from staying lit when it is enabled again.
    /// </summary>
    private void OnDisable() {
        microwaveMesh.sharedMaterial = microwaveOffMat;
    }
}
