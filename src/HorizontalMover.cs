/*
 * Slides a Rigidbody back and forth along X relative to its parent, keeping its initial local Y
 * and Z. An endless yoyo DOTween tween moves localX between minX and maxX, and each tween update
 * applies the position through MovePosition. The tween is killed on disable and rebuilt on enable.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class HorizontalMover : GenericInteractive {
    Rigidbody body;
    Vector3 initLocalPos;
    Vector3 initGlobalPos;
    float localX;
    Tween mover;

    public float minX = -0.5f;
    public float maxX = 0.5f;
    public float timeAnim = 3f;
    public float timeAnimRndBias = 1f;
    public readonly ShelfObject.Mode mode = ShelfObject.Mode.HorizontalMove;
    
    public override void Init() {
        body = GetComponent<Rigidbody>();
        initLocalPos = body.transform.localPosition;
        initGlobalPos = transform.parent.position;
        Run();
    }

    public void Run() {
        // Killing the old tween first keeps a single tween driving the body.
        if (mover != null) {
            mover.Kill();
            mover = null;
        }
        localX = minX;
        // The duration is drawn once per Run. Example: timeAnim 3 with bias 1 gives a sweep of 2
        // to 4 seconds.
        mover = DOTween.To(() => localX, x => localX = x, maxX, timeAnim + Random.Range(-timeAnimRndBias, timeAnimRndBias))
            .SetEase(Ease.InOutQuad)
            .SetLoops(-1, LoopType.Yoyo)
            .OnUpdate(delegate {
                // localX is added straight to the parent's world position, so parent rotation and
                // scale are ignored.
                body.MovePosition(transform.parent.position + new Vector3(localX, initLocalPos.y, initLocalPos.z));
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
        // only the second one.
        Init();
        Run();
    }

}
