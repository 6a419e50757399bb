// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, transforms and
// behaviours. Messages (Awake, OnEnable, Start, Update, ...) are sent by name as Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Game objects, components, transforms and behaviours that keep a parent-child tree and a root
    /// list in Host, and pass activation, destruction and coroutine steps to Host and Cloner.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute {
        public string fileName, menuName;
        public int order;
    }

    public class Object {
        internal bool destroyed;
        public string name;

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// The type name here has no namespace, unlike Unity, which writes the full name such as
        /// UnityEngine.Transform.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays);

        public static void Destroy(Object obj) {
            if (obj != null) Host.destroyQueue.Add(obj);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : class =>
            Host.SceneObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : class => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool activeSelfValue = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types) {
            this.name = name;
            bool rect = types.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            Host.roots.Add(this);
            foreach (var t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, Transform transform) {
            this.name = name;
            Attach(transform);
            Host.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !isPrefab && !destroyed;

        internal void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            if (type == typeof(RectTransform) && !(transform is RectTransform)) {
                var rt = new RectTransform();
                transform.CopyTo(rt);
                components[0] = rt;
                rt.gameObject = this;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type);
            Cloner.InitSerialized(c);
            Attach(c);
            if (Host.loaded && InScene && activeInHierarchy && c is MonoBehaviour mb) Host.Activate(mb);
            return c;
        }

        public void SetActive(bool value) {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (!Host.loaded || !InScene || was == activeInHierarchy) return;
            if (value) Host.ActivateTree(this); else Host.DeactivateTree(this);
        }

        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Walk().Where(g => includeInactive || g.activeInHierarchy || g.isPrefab && g.ActiveInPrefab())
                .SelectMany(g => g.components).OfType<T>().ToArray();
        /// <summary>
        /// Inactive game objects are searched too, unlike Unity, which by default skips components
        /// on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (var t = transform; t != null; t = t.parent) {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        bool ActiveInPrefab() => activeSelfValue && (transform.parent == null || transform.parent.gameObject.ActiveInPrefab());

        internal IEnumerable<GameObject> Walk() {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Walk()) yield return g;
        }

        /// <summary>
        /// Only an exact name matches here, unlike Unity, which also treats a name with slashes as
        /// a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object {
        GameObject owner;
        public GameObject gameObject { get => owner; internal set { owner = value; } }
        public Transform transform => owner.transform;
        public new string name { get => owner.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public override string ToString() => owner?.name + " (" + GetType().Name + ")";
    }

    public class Behaviour : Component {
        bool enabledValue = true;
        public bool enabled {
            get => enabledValue;
            set {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && Host.loaded && gameObject.InScene && gameObject.activeInHierarchy) {
                    if (value) Host.Activate(mb); else Host.Deactivate(mb, false);
                }
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, onEnableSent, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        public Coroutine StartCoroutine(string methodName) {
            var m = Host.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine co) { if (co != null) { co.done = true; coroutines.Remove(co); } }
        public void StopAllCoroutines() {
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
        }
    }

    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyTo(Transform t) {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
            t.parentValue = parentValue;
            t.children.AddRange(children);
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(this)] = t;
            foreach (var c in children) c.parentValue = t;
        }

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale);

        public Vector3 position {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p) {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform p, bool worldPositionStays = true) {
            if (p == parentValue) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentValue != null) parentValue.children.Remove(this); else Host.roots.Remove(gameObject);
            parentValue = p;
            if (p != null) p.children.Add(this); else Host.roots.Add(gameObject);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (Host.loaded && gameObject.InScene && wasActive != gameObject.activeInHierarchy) {
                if (wasActive) Host.DeactivateTree(gameObject); else Host.ActivateTree(gameObject);
            }
        }

        /// <summary>
        /// A root transform keeps its place here, unlike Unity, which also reorders root objects
        /// within the scene.
        /// </summary>
        public void SetSiblingIndex(int index) {
            if (parentValue == null) return;
            var list = parentValue.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        /// <summary>
        /// Only direct children are matched by name, unlike Unity, which also follows a
        /// slash-separated path to deeper children.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        /// <summary>
        /// offsetMax is a plain field here, unlike Unity, where it is computed from the anchored
        /// position and size and setting it changes them.
        /// </summary>
        public Vector2 offsetMax;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The anchored position is just the local x and y here, unlike Unity, where it is measured
        /// from the anchors' reference point.
        /// </summary>
        public Vector2 anchoredPosition {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// The rectangle comes from sizeDelta alone, centred on the pivot, unlike Unity, whose rect
        /// also depends on the anchors, the parent's size and the pivot.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
        /// <summary>Stretched over its parent on both axes (anchors 0,0 to 1,1).</summary>
        internal bool Stretched => anchorMin == Vector2.zero && anchorMax == Vector2.one;
    }
}
