/*
 * Carries the Player on a skateboard. The first trigger entry tweens the board's X toward the
 * destination over duration. Every entry parents the bottle controller to the board and replays
 * the rolling sound, and exit unparents it. The sound stops when the tween completes.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class SkateboardMover : MonoBehaviour {
    [SerializeField]
    private Transform thisTransform;
    [SerializeField]
    private Transform destination;
    [SerializeField]
    private float duration;
    private bool moving = false;
    private float startTime;
    private Vector3 startPosition;
    private Vector3 currentPosition;

    private Tween tweener;

    private void Awake() {
        startPosition = thisTransform.position;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            // moving stays true after the tween ends, so later entries only reparent and replay
            // the sound until the component is disabled.
            if (!moving) {
                startTime = Time.time;
                moving = true;
                currentPosition = thisTransform.position;
                // Only X is tweened; the board's Y and Z are read fresh on every step.
                tweener = DOTween.To(() => thisTransform.position.x, x => {
                    var pos = thisTransform.position;
                    pos.x = x;
                    thisTransform.position = pos;
                }, destination.position.x, duration).SetEase(Ease.InOutQuad).OnComplete(delegate {
                    MasterAudio.StopAllOfSound("skateboard_rolling");
                });               
            }

            BottleControl.Instance.transform.parent = thisTransform;
            MasterAudio.PlaySoundAndForget("skateboard_rolling");

        }
    }

    private void OnDisable() {
        // Clearing moving lets the next entry after re-enabling start a new ride from wherever the
        // board is now.
        tweener.Kill();
        moving = false;
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Player")) {            
            BottleControl.Instance.transform.parent = null;
        }
    }
}
