/*
 * When the Player enters the trigger, launches two kinematic toasts upward with a small spin, then
 * moves both to the Default layer once they are falling. Disabling makes them kinematic again and
 * puts them on the IgnoreCollision layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomToaster : MonoBehaviour {
    [SerializeField]
    private Rigidbody firstToast;
    [SerializeField]
    private Rigidbody secondToast;

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            // Every Player entry starts a new coroutine, so repeated entries add more impulses.
            StartCoroutine(TriggerToasts());
        }
    }

    private IEnumerator TriggerToasts() {
        // Kinematic bodies ignore forces, so physics has to be switched on before the impulses are
        // applied.
        firstToast.isKinematic = false;
        secondToast.isKinematic = false;
        firstToast.AddForce(new Vector3(0, 5f, 0), ForceMode.Impulse);
        secondToast.AddForce(new Vector3(0, 5f, 0), ForceMode.Impulse);
        firstToast.AddTorque(new Vector3(-0.01f, 0, 0f), ForceMode.Impulse);
        secondToast.AddTorque(new Vector3(-0.01f, 0, 0f), ForceMode.Impulse);
        // Waits until both toasts are falling.
        yield return new WaitUntil(() => firstToast.velocity.y < 0 && secondToast.velocity.y < 0);
        // Both toasts keep their earlier layer, IgnoreCollision after a disable, for the whole
        // rise.
        firstToast.gameObject.layer = LayerMask.NameToLayer("Default");
        secondToast.gameObject.layer = LayerMask.NameToLayer("Default");
    }

    private void OnDisable() {
        // Only physics mode and layer are reset here; the toasts' positions are not restored.
        firstToast.isKinematic = true;
        secondToast.isKinematic = true;
        firstToast.gameObject.layer = LayerMask.NameToLayer("IgnoreCollision");
        secondToast.gameObject.layer = LayerMask.NameToLayer("IgnoreCollision");
    }
}
