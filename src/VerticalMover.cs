/*
 * Moves a Rigidbody up and down relative to its parent, keeping its initial local X and Z. An
 * endless yoyo DOTween tween moves localY between minY and maxY, and each tween update applies the
 * position through MovePosition. The tween is killed on disable and rebuilt on enable.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class VerticalMover : GenericInteractive {
    Rigidbody body;
    Vector3 initLocalPos;
    Vector3 initGlobalPos;
    float localY;
    Tween mover;

    public float minY = -0.5f;
    public float maxY = 0.5f;
    public float timeAnim = 3f;
    public float timeAnimRndBias = 0.5f;

    public override void Init() {
        body = GetComponent<Rigidbody>();
        initLocalPos = body.transform.localPosition;
        initGlobalPos = transform.parent.position;
        Run();
    }

    public void Run() {
        if (mover != null) {
            mover.Kill();
            mover = null;
        }
        // Each Run restarts at minY whatever the body's current height.
        localY = minY;
        // Example: timeAnim 3 with bias 0.5 gives a sweep of 2.5 to 3.5 seconds, drawn once per
        // Run.
        mover = DOTween.To(() => localY, y => localY = y, maxY, timeAnim + Random.Range(-timeAnimRndBias, timeAnimRndBias))
            .SetEase(Ease.InOutQuad)
            .SetLoops(-1, LoopType.Yoyo)
            .OnUpdate(delegate {
                // localY is added straight to the parent's world position, so parent rotation and
                // scale are ignored.
                body.MovePosition(transform.parent.position + new Vector3(initLocalPos.x, localY, initLocalPos.z));
            });
    }

    public override void OnDisable() {
        if (mover != null) {
            mover.Kill();
            mover = null;
        }
    }

    public override void OnEnable() {
        // Init already calls Run, so the tween is built twice here, and Run's kill step leaves
        // only the last one.
        Init();
        Run();
    }
}
