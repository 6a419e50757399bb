// Stand-in for the Unity engine (UnityEngine): log, application, screen, layers, PlayerPrefs (kept in
// a file), Resources (read from Assets/Resources/), JsonUtility (handed on to Newtonsoft.Json), and
// the Android side (AndroidJavaClass/AndroidJavaObject), which prints each call and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
    public static class Debug {
        public static TextWriter Out = Console.Out;
        public static void Log(object message) => Out.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Out.WriteLine(string.Format(format, args));
        public static void LogWarning(object message) => Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Out.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
    }

    public static class Application {
        public static string productName = "Game";
        public static void Quit() {
            Debug.Log("[Application] Quit");
            // Quit only prints and sets Host.QuitRequested here; Unity's Application.Quit ends the
            // player.
            Host.QuitRequested = true;
        }
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
    }

    public static class Screen {
        public static int width = 1080;
        public static int height = 1920;
        /// <summary>
        /// The size is fixed at 1080 by 1920 and the refresh rate at 60 unless the fields are set,
        /// unlike Unity, which reports the real display.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class LayerMask {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0, ["UI"] = 5 };
        public static void Define(string name, int layer) => layers[name] = layer;
        public static int NameToLayer(string name) => layers.TryGetValue(name, out var l) ? l : -1;
    }

    /// <summary>Kept as JSON in the file at FilePath, written on each change.</summary>
    public static class PlayerPrefs {
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json";
        static Dictionary<string, object> values;

        public static string FilePath { get => path; set { path = value; values = null; } }

        static Dictionary<string, object> Values {
            get {
                if (values == null)
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
                return values;
            }
        }

        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) {
            Values[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;
    }

    public class TextAsset : Object {
        public readonly string text;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Loads from Assets/Resources/ under the working folder, by name without extension.</summary>
    public static class Resources {
        public static T Load<T>(string name) where T : Object {
            var dir = Path.Combine("Assets", "Resources", Path.GetDirectoryName(name) ?? "");
            // Only TextAsset loads here, and any other type gives null, unlike Unity, which loads
            // other asset types from Resources too.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(name) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name } as T;
        }
    }

    /// <summary>Public and [SerializeField] fields only, as Unity's JsonUtility.</summary>
    public static class JsonUtility {
        class FieldsOnly : DefaultContractResolver {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    /// <summary>The game's Android side. Each call is printed with its arguments; nothing is played or answered.</summary>
    public class AndroidJavaObject : IDisposable {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>
        /// Nothing reaches Java here, unlike Unity, which invokes the Java method; the call only
        /// prints the class, method and arguments.
        /// </summary>
        public void Call(string methodName, params object[] args) =>
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject =>
            (T)Activator.CreateInstance(typeof(T), className + "." + fieldName, new object[0]);

        /// <summary>No Java reference is held here, so there is nothing to release.</summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
