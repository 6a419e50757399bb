/*
 * Fires animator triggers when a Player-tagged object starts or stops colliding with this object,
 * and another one whenever the component is disabled. Trigger names are set per instance.
 */
using UnityEngine;

public class ColliderAnimator : MonoBehaviour {
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string animTrigOnCollide = "onCollide";
    [SerializeField]
    private string animTrigOnLeave = "onLeave";
    [SerializeField]
    private string animTrigOnDisable = "onDisable";

    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.CompareTag("Player")) {
            animator.SetTrigger(animTrigOnCollide);
        }
    }

    private void OnCollisionExit(Collision collision) {
        if (collision.gameObject.CompareTag("Player")) {
            animator.SetTrigger(animTrigOnLeave);
        }
    }

    /// <summary>
    /// This trigger fires with no tag check and no regard to current contact.
    /// </summary>
    private void OnDisable() {
        animator.SetTrigger(animTrigOnDisable);
    }

}
