/*
 * Fires animator triggers when a collider enters or leaves this trigger and when the component is
 * disabled. Unlike ColliderAnimator, there is no Player tag check, so any collider fires them.
 */
using UnityEngine;

public class TriggerAnimator : MonoBehaviour {
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string animTrigOnCollide = "onCollide";
    [SerializeField]
    private string animTrigOnLeave = "onLeave";
    [SerializeField]
    private string animTrigOnDisable = "onDisable";
    private void OnTriggerEnter(Collider other) {
        animator.SetTrigger(animTrigOnCollide);
    }

    private void OnTriggerExit(Collider other) {
        animator.SetTrigger(animTrigOnLeave);
    }

    private void OnDisable()
    {
        animator.SetTrigger(animTrigOnDisable);
    }
}
