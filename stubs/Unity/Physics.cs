// Stand-in for the Unity engine (UnityEngine): a plain physics step. Bodies fall with gravity and move
// by their velocity; box colliders (centre and size, no rotation) are overlap-tested each step:
// triggers send OnTriggerEnter/Exit, solid pairs send OnCollisionEnter/Exit to both sides and a
// moving body is kept out of solid colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Rigidbody holds a velocity and a pending move that Simulate consumes each step, and Simulate
    /// keeps the overlapping collider pairs in contacts from one step to the next so that each
    /// enter and exit message goes out once.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        internal Vector3? moveTarget;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>Moves the body to the position in the next physics step.</summary>
        public void MovePosition(Vector3 p) => moveTarget = p;

        /// <summary>
        /// Velocity changes at once here, unlike Unity, which gathers forces and applies them in
        /// the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            if (isKinematic) return;
            velocity += Change(force, mode);
        }

        /// <summary>
        /// Torque goes through the same division by mass, unlike Unity, which scales torque by the
        /// body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
            if (isKinematic) return;
            angularVelocity += Change(torque, mode);
        }

        Vector3 Change(Vector3 v, ForceMode mode) {
            switch (mode) {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }
    }

    public class Collider : Component {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => new Bounds { min = Box.min, max = Box.max };
        internal virtual (Vector3 min, Vector3 max) Box => (transform.position, transform.position);
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box ignores the transform's rotation, unlike Unity, whose box collider turns with
        /// its object.
        /// </summary>
        internal override (Vector3 min, Vector3 max) Box {
            get {
                var s = transform.lossyScale;
                var c = transform.position + Vector3.Scale(s, center);
                var h = new Vector3(System.Math.Abs(s.x * size.x), System.Math.Abs(s.y * size.y), System.Math.Abs(s.z * size.z)) / 2f;
                return (c - h, c + h);
            }
        }
    }

    public struct Bounds {
        public Vector3 min, max;
    }

    public class Collision {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        const float Touch = 0.01f;

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) {
            if (ignore) { ignoredLayers.Add((a, b)); ignoredLayers.Add((b, a)); } else { ignoredLayers.Remove((a, b)); ignoredLayers.Remove((b, a)); }
        }

        internal static void Simulate(float dt) {
            var colliders = Host.ActiveObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
            foreach (var body in Host.ActiveObjects().SelectMany(g => g.components).OfType<Rigidbody>().ToList()) {
                if (body.isKinematic) {
                    if (body.moveTarget.HasValue) body.position = body.moveTarget.Value;
                    body.moveTarget = null;
                    continue;
                }
                if (body.moveTarget.HasValue) { body.position = body.moveTarget.Value; body.moveTarget = null; }
                if (body.useGravity) body.velocity += gravity * dt;
                body.position += body.velocity * dt;
                if (!body.freezeRotation && body.angularVelocity != Vector3.zero)
                    body.rotation = Quaternion.Euler(body.angularVelocity * (dt * Mathf.Rad2Deg)) * body.rotation;
                foreach (var own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (var other in colliders)
                        if (!other.isTrigger && other.attachedRigidbody != body && Collides(own, other)) PushOut(body, own, other);
            }

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    var a = colliders[i];
                    var b = colliders[j];
                    var ra = a.attachedRigidbody;
                    var rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || !Collides(a, b)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (Overlap(a, b, trigger ? 0 : Touch)) now.Add((a, b));
                }
            foreach (var pair in contacts.Where(p => !now.Contains(p) && Live(p.Item1) && Live(p.Item2)).ToList()) Notify(pair, "Exit");
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList()) Notify(pair, "Enter");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static bool Live(Collider c) => c.gameObject.activeInHierarchy && c.enabled;

        static bool Collides(Collider a, Collider b) => !ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));

        static bool Overlap(Collider a, Collider b, float margin) {
            var (amin, amax) = a.Box;
            var (bmin, bmax) = b.Box;
            return amin.x < bmax.x + margin && bmin.x < amax.x + margin
                && amin.y < bmax.y + margin && bmin.y < amax.y + margin
                && amin.z < bmax.z + margin && bmin.z < amax.z + margin;
        }

        /// <summary>Moves the body out along the axis of least overlap and stops its motion into the collider.</summary>
        static void PushOut(Rigidbody body, Collider own, Collider other) {
            if (!Overlap(own, other, 0)) return;
            var (amin, amax) = own.Box;
            var (bmin, bmax) = other.Box;
            // Push-out uses only the x and y axes, unlike Unity, which separates bodies along any
            // direction.
            float[] pushes = { bmax.x - amin.x, bmin.x - amax.x, bmax.y - amin.y, bmin.y - amax.y };
            int best = 0;
            for (int i = 1; i < pushes.Length; i++) if (System.Math.Abs(pushes[i]) < System.Math.Abs(pushes[best])) best = i;
            var v = body.velocity;
            if (best < 2) {
                body.position += new Vector3(pushes[best], 0, 0);
                if (v.x * pushes[best] < 0) v.x = 0;
            } else {
                body.position += new Vector3(0, pushes[best], 0);
                if (v.y * pushes[best] < 0) v.y = 0;
            }
            body.velocity = v;
        }

        static void Notify((Collider a, Collider b) pair, string phase) {
            var (a, b) = pair;
            if (a.isTrigger || b.isTrigger) {
                Send(a, "OnTrigger" + phase, b);
                Send(b, "OnTrigger" + phase, a);
            } else {
                Send(a, "OnCollision" + phase, new Collision { collider = b, rigidbody = b.attachedRigidbody, relativeVelocity = Velocity(b) - Velocity(a) });
                Send(b, "OnCollision" + phase, new Collision { collider = a, rigidbody = a.attachedRigidbody, relativeVelocity = Velocity(a) - Velocity(b) });
            }
        }

        static Vector3 Velocity(Collider c) => c.attachedRigidbody?.velocity ?? Vector3.zero;

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        static void Send(Collider to, string message, object arg) {
            if (to.destroyed) return;
            var targets = new List<GameObject> { to.gameObject };
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                if (go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Host.Send(mb, message, arg, true);
        }
    }
}
