/*
 * Pushes the Player-tagged bottle toward world +X, with force fading linearly over maxDistance,
 * and plays a 3D sound and wind particles while enabled. Trigger entry chooses the bottle and its
 * Rigidbody, and FixedUpdate pushes it until it drifts out of range.
 */
using UnityEngine;
using DarkTonic.MasterAudio;


public class DeskFanBlow : MonoBehaviour {
    private Transform trackingBottle;
    private Rigidbody bodyBottle;

    [SerializeField]
    private ParticleSystem windBlowParticles;
    [SerializeField]
    private float maxDistance = 2f;

    [SerializeField]
    private float blowPower = 10f;

    private void OnEnable() {
        MasterAudio.PlaySound3DAtTransformAndForget("ventilator", transform);
        windBlowParticles.Play();
    }

    private void OnDisable() {
        // The audio call is skipped when no MasterAudio instance exists, which can happen during
        // teardown.
        if (null != MasterAudio.Instance) {
            MasterAudio.StopAllSoundsOfTransform(transform);

        }
        if (null != windBlowParticles) {
            windBlowParticles.Stop();
        }
    }

    private void FixedUpdate() {
        if (trackingBottle != null) {
            // Example: with maxDistance 2 and the bottle 0.5 right of the fan, 1 - 0.25 = 0.75. A
            // bottle left of the fan gets a factor above 1.
            var distanceFactor = 1f - (trackingBottle.position.x - transform.position.x) / maxDistance;
            // Past maxDistance to the right, tracking is dropped, and only a new trigger entry
            // resumes the push.
            if (distanceFactor < 0f) {
                Debug.Log("Lost tracking bottle for power " + distanceFactor);
                trackingBottle = null;
            } else {
                bodyBottle.AddForce(Vector3.right * blowPower * distanceFactor, ForceMode.Acceleration);
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        Debug.Log("Enter tro trigger: " + other.name);
        if (other.gameObject.CompareTag("Player")) {
            Debug.Log("Fan catched player bottle...");
            trackingBottle = other.transform;
            // The Rigidbody is searched up the parent chain because the entering collider may sit
            // on a child of the bottle body.
            bodyBottle = trackingBottle.GetComponentInParent<Rigidbody>();
        }
    }
}
