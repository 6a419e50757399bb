// Stand-in for the Unity engine (UnityEngine): the player loop. The start (example/) plays the host
// through Host: it loads the scene it built, steps frames of game time and hands in the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public static class Host {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool loaded;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised once a frame after Update and the coroutines (tweens and timers run on it).</summary>
        public static event Action Ticked;
        /// <summary>Raised by Clear, so library stand-ins drop their state.</summary>
        public static event Action Reset;

        public static float FrameTime = 0.02f;
        public static bool QuitRequested { get; internal set; }

        internal static IEnumerable<GameObject> SceneObjects() =>
            roots.Where(r => r.InScene).ToList().SelectMany(r => r.Walk()).Where(g => g.InScene);

        /// <summary>Marks a built hierarchy as a prefab asset: out of the scene, no messages.</summary>
        public static void MakePrefab(GameObject go) {
            foreach (var g in go.Walk()) g.isPrefab = true;
        }

        /// <summary>Sends Awake and OnEnable to the scene's active behaviours, in the order they were made.</summary>
        public static void LoadScene() {
            loaded = true;
            foreach (var r in roots.Where(r => r.InScene).ToList())
                if (r.activeInHierarchy) ActivateTree(r);
        }

        /// <summary>Destroys the whole scene and resets time, input and random, for a fresh load.</summary>
        public static void Clear() {
            foreach (var r in roots.Where(r => r.InScene).ToList()) DestroyGameObject(r);
            loaded = false;
            roots.Clear();
            destroyQueue.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            // A fixed seed gives the same random sequence after every Clear. Unity picks its own
            // seed at startup.
            Random.InitState(0);
            Input.Clear();
            QuitRequested = false;
            EventSystem.current = null;
            Physics.contacts.Clear();
            Reset?.Invoke();
        }

        /// <summary>
        /// Each Step sends FixedUpdate exactly once and always advances time by FrameTime. Unity
        /// runs FixedUpdate on its own fixed timestep, zero or more times a frame, and lets frame
        /// time vary.
        /// </summary>
        public static void Step() {
            // What the start did between frames ended with the frame before.
            ProcessDestroyed();
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.frameCount++;
            var behaviours = Behaviours();
            foreach (var mb in behaviours) {
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            }
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Send(mb, "FixedUpdate");
            Physics.Simulate(FrameTime);
            // LateUpdate is never sent here. Unity sends it to every active and enabled behaviour
            // after Update each frame.
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (var mb in Behaviours()) foreach (var co in mb.coroutines.ToList()) if (!co.endOfFrame) co.Tick();
            Ticked?.Invoke();
            foreach (var mb in Behaviours()) foreach (var co in mb.coroutines.ToList()) if (co.endOfFrame) co.Tick();
            ProcessDestroyed();
            Input.EndFrame();
        }

        public static void Run(float seconds) {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Step();
        }

        static List<MonoBehaviour> Behaviours() => SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        internal static void ProcessDestroyed() {
            while (destroyQueue.Count > 0) {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyGameObject(go);
                else if (obj is Transform t) DestroyGameObject(t.gameObject);
                else if (obj is Component c) {
                    if (c is MonoBehaviour mb) { if (mb.gameObject.activeInHierarchy) Deactivate(mb, true); if (mb.awoken) Send(mb, "OnDestroy"); }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                } else obj.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go) {
            if (loaded && go.InScene && go.activeInHierarchy) DeactivateTree(go);
            foreach (var g in go.Walk().ToList()) {
                foreach (var mb in g.components.OfType<MonoBehaviour>()) if (mb.awoken && g.InScene) Send(mb, "OnDestroy");
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            go.transform.SetParent(null, false);
            roots.Remove(go);
        }

        internal static void ActivateTree(GameObject go) {
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go) {
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb) Deactivate(mb, true);
        }

        internal static void Activate(MonoBehaviour mb) {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableSent && mb.gameObject.activeInHierarchy) { mb.onEnableSent = true; Send(mb, "OnEnable"); }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines) {
            if (stopCoroutines) mb.StopAllCoroutines();
            if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
        }

        internal static MethodInfo FindMethod(Type type, string name) {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name; an exception is logged and play goes on, as in Unity.</summary>
        internal static bool Send(Component target, string name, object arg = null, bool hasArg = false) {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            try {
                m.Invoke(target, ps.Length == 0 ? null : new[] { hasArg || arg != null ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // The player's input, handed in by the start.

        /// <summary>A screen tap: mouse button 0 is down for one frame, then the pointer, on release,
        /// clicks the topmost full-screen raycast target that was under it, if one was shown.</summary>
        public static void Tap() {
            var target = EventSystem.RaycastTarget();
            Input.mouseDown = true;
            Step();
            if (target != null && target.gameObject.activeInHierarchy) Click(target.gameObject);
        }

        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>A click on an object: an interactable Button's onClick, else the nearest pointer
        /// click handler on it or its parents.</summary>
        public static bool Click(GameObject go) {
            // Unity sends a click to every enabled click handler on the first object up the
            // hierarchy that has one, and a Button is one of them. Here an enabled Button takes
            // the click alone, so other handlers on its object are skipped. In the parent search,
            // handlers are called without checking whether they are enabled, which Unity does
            // check.
            if (EventSystem.current == null) EventSystem.current = new EventSystem();
            EventSystem.current.currentSelectedGameObject = go;
            var button = go.GetComponent<UI.Button>();
            if (button != null && button.enabled) {
                if (button.interactable) button.onClick.Invoke();
                return button.interactable;
            }
            for (var t = go.transform; t != null; t = t.parent) {
                var handlers = t.gameObject.GetComponents<IPointerClickHandler>();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers) h.OnPointerClick(new PointerEventData(EventSystem.current));
                return true;
            }
            return false;
        }

        /// <summary>What the Android side sends back: calls the method on the active object of that name.</summary>
        public static bool UnitySendMessage(string objectName, string methodName, string arg) {
            var go = GameObject.Find(objectName);
            if (go == null) { Debug.LogWarning("SendMessage: no active object named " + objectName); return false; }
            bool found = false;
            foreach (var c in go.components.ToArray()) {
                var m = FindMethod(c.GetType(), methodName);
                if (m != null) found |= Send(c, methodName, arg, m.GetParameters().Length == 1);
            }
            if (!found) Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + objectName);
            return found;
        }

        public static IEnumerable<GameObject> ActiveObjects() => SceneObjects().Where(g => g.activeInHierarchy);
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Yielded, it is run as a nested routine that waits a frame at a time until the condition holds.</summary>
    public sealed class WaitUntil : IEnumerator {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public object Current => null;
        public bool MoveNext() => !predicate();
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float resumeAt;
        Coroutine waitingFor;
        internal bool endOfFrame, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Tick() {
            if (done || Time.time + 1e-5f < resumeAt || waitingFor != null && !waitingFor.done) return;
            Advance();
        }

        internal void Advance() {
            endOfFrame = false;
            waitingFor = null;
            while (stack.Count > 0) {
                bool more;
                try {
                    more = stack.Peek().MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    stack.Clear();
                    break;
                }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = stack.Peek().Current;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) endOfFrame = true;
                else if (y is Coroutine c) waitingFor = c;
                else resumeAt = Time.time + 1e-4f;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        /// <summary>
        /// This follows FrameTime here. In Unity it is a separate setting, 0.02 by default, that
        /// frame time does not change.
        /// </summary>
        public static float fixedDeltaTime => Host.FrameTime;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input {
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>
        /// Only button 0 can ever read as down, and the pointer below always sits at the screen's
        /// centre. Unity reports every mouse button and the real pointer position.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        internal static void EndFrame() { mouseDown = false; keysDown.Clear(); }
        internal static void Clear() => EndFrame();
    }
}
