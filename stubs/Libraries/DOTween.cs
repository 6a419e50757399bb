// Stand-in for DOTween (DG.Tweening): value tweens with eases, loops and callbacks, run over the
// engine stand-in's game time (Host.Ticked), plus DOTweenAnimation as plain play state.
// Written from the callers in src/ and the library's public docs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only these seven eases exist here, while DOTween's Ease also has many others, such as the
    /// cubic, elastic and bounce families.
    /// </summary>
    public enum Ease { Linear, OutSine, InOutSine, OutQuad, InOutQuad, InBack, InOutBack }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;          // time inside the current loop
        internal int loops = 1;          // -1 = endless
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;  // DOTween's default ease
        internal bool autoKill = true;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal bool started;
        internal bool completed;

        internal bool active = true;

        internal abstract void Startup();
        internal abstract void Apply(float easedPosition);

        // Float steps rarely sum exactly to the duration, so a hair under it counts as reached.
        const float Epsilon = 1e-5f;

        internal void Step(float dt)
        {
            if (!active || completed)
                return;
            if (hasTarget && target == null)
            {
                KillNow();
                return;
            }
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                elapsed += dt;
                bool finished = false;
                if (duration <= 0f)
                {
                    finished = true;
                }
                else
                {
                    while (elapsed >= duration - Epsilon)
                    {
                        if (loops != -1 && completedLoops + 1 >= loops)
                        {
                            finished = true;
                            break;
                        }
                        elapsed = Math.Max(0f, elapsed - duration);
                        completedLoops++;
                    }
                }
                if (finished)
                {
                    if (loops != -1)
                        completedLoops = loops;
                    ApplyEnd();
                }
                else
                {
                    float t = elapsed / duration;
                    if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
                        t = 1f - t;   // the backward half plays the same curve in reverse
                    Apply(Eases.Evaluate(ease, t));
                }
                Invoke(onUpdate);
                if (finished)
                    Complete();
            }
            catch (Exception e)
            {
                // Like DOTween's safe mode: a getter or setter failing (e.g. on a destroyed object)
                // stops the tween instead of breaking the frame.
                Debug.LogWarning("[DOTween] tween stopped after an error in its getter or setter: " + e.Message);
                KillNow();
            }
        }

        void Complete()
        {
            completed = true;
            Invoke(onComplete);
            if (autoKill)
                KillNow();
        }

        void ApplyEnd()
        {
            elapsed = duration;
            // A yoyo with an even number of loops ends back where it started.
            bool backAtStart = loopType == LoopType.Yoyo && completedLoops % 2 == 0;
            Apply(Eases.Evaluate(ease, backAtStart ? 0f : 1f));
        }

        internal void KillNow()
        {
            active = false;
            TweenManager.Remove(this);
        }

        static void Invoke(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// Empty in this stub, while DOTween's Tweener also offers ChangeStartValue, ChangeEndValue and
    /// ChangeValues.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        T startValue;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        // The start value is read when the tween first runs, as DOTween does at startup.
        internal override void Startup() => startValue = getter();

        internal override void Apply(float easedPosition) => setter(lerp(startValue, endValue, easedPosition));
    }

    internal static class Eases
    {
        const float Overshoot = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return Mathf.Sin(t * Mathf.PI * 0.5f);
                case Ease.InOutSine:
                    return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.InOutBack:
                {
                    float s = Overshoot * 1.525f;
                    float u = t * 2f;
                    if (u < 1f)
                        return 0.5f * (u * u * ((s + 1f) * u - s));
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
                default:
                    return t;
            }
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Host.Ticked += Tick;
            Host.Reset += () => tweens.Clear();
        }

        public static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        public static void Remove(Tween tween) => tweens.Remove(tween);

        public static int KillTarget(UnityEngine.Object target)
        {
            var killed = tweens.FindAll(t => t.hasTarget && ReferenceEquals(t.target, target));
            foreach (var tween in killed)
                tween.KillNow();
            return killed.Count;
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            // A copy, since callbacks may start or kill tweens; new ones begin on the next frame.
            foreach (var tween in tweens.ToArray())
                tween.Step(dt);
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Only float, Vector2 and Vector3 overloads exist here, while DOTween's To also covers
        /// other types such as int, Color and Quaternion.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => TweenManager.Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => TweenManager.Add(new TweenerCore<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => TweenManager.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Safe on a null tween: logs and returns. Killing an already killed tween does nothing.
        public static void Kill(this Tween t)
        {
            if (t == null)
            {
                Debug.LogWarning("[DOTween] Kill called on a null tween");
                return;
            }
            // Unlike DOTween's Kill, which takes a complete flag, this one has none, so the tween
            // always stops where it is, without jumping to its end or calling OnComplete.
            if (t.active)
                t.KillNow();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => On(target, DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration));

        // Kills the tweens started on this object, without completing them.
        public static int DOKill(this Component target) => TweenManager.KillTarget(target);

        // A tween on a Unity object stops when the object is destroyed.
        internal static Tweener On(UnityEngine.Object target, Tweener tween)
        {
            tween.target = target;
            tween.hasTarget = true;
            return tween;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
            => ShortcutExtensions.On(target, DOTween.To(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration));
    }

    // The inspector-made animation component, kept as play state only: it animates nothing itself.
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool IsPlaying { get; private set; }
        public bool IsRewound { get; private set; } = true;  // at its start values

        public void DOPlay()
        {
            IsPlaying = true;
            IsRewound = false;
        }

        public void DOPause() => IsPlaying = false;

        public void DORewind()
        {
            IsPlaying = false;
            IsRewound = true;
        }

        // fromHere = true would restart from the current values instead of the original start.
        public void DORestart(bool fromHere = false)
        {
            // fromHere is ignored here, and only the two flags change, while the library restarts
            // the inspector-made tween itself.
            IsPlaying = true;
            IsRewound = false;
        }
    }
}
