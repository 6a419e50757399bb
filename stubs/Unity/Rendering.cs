// Stand-in for the Unity engine (UnityEngine): animators, particles, renderers, materials, lights
// and sprites as plain state. Nothing is drawn; animator triggers and particle plays are printed.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Play only sets isPlaying here, unlike Unity's ParticleSystem.Play, which also starts
    /// emitting over time; in this stub, particles come only from Emit.
    /// </summary>
    public class Animator : Behaviour {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        /// <summary>Triggers set and not yet used by a step of the animator.</summary>
        public readonly List<string> pendingTriggers = new List<string>();
        public readonly List<string> firedTriggers = new List<string>();

        public static int StringToHash(string name) {
            int h = 0;
            foreach (var ch in name) h = unchecked(h * 31 + ch);
            names[h] = name;
            return h;
        }

        public void SetTrigger(string name) {
            Debug.Log("[Animator] " + this.name + " trigger " + name);
            pendingTriggers.Add(name);
            firedTriggers.Add(name);
        }

        public void SetTrigger(int id) => SetTrigger(names.TryGetValue(id, out var n) ? n : id.ToString());

        /// <summary>One step of the state machine: the pending triggers are used.</summary>
        public void Update(float deltaTime) => pendingTriggers.Clear();
    }

    public class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position;
        }

        readonly List<Particle> particles = new List<Particle>();
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
            Debug.Log("[Particles] " + name + " play");
        }

        public void Stop() {
            isPlaying = false;
            particles.Clear();
            Debug.Log("[Particles] " + name + " stop");
        }

        public void Emit(int count) {
            // Every emitted particle starts at the transform's position, unlike Unity, which
            // places emitted particles by the system's shape settings.
            for (int i = 0; i < count; i++) particles.Add(new Particle { position = transform.position });
            Debug.Log("[Particles] " + name + " emit " + count);
        }

        public int GetParticles(Particle[] buffer) {
            int n = System.Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size) {
            particles.Clear();
            for (int i = 0; i < size; i++) particles.Add(buffer[i]);
        }
    }

    public class Material : Object {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Material(string name) { this.name = name; }
        public Material(Material source) {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Renderer : Component {
        public Material sharedMaterial;
        [SerializeField] bool instanced;
        public bool enabled = true;

        /// <summary>The first read gives this renderer its own copy of the shared material.</summary>
        public Material material {
            get {
                if (!instanced && sharedMaterial != null) {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour { }

    public class Sprite : Object {
        public Sprite(string name) { this.name = name; }
    }
}
