// Stand-in for the Unity engine (UnityEngine): Instantiate. A copy gets its own children and
// components with their serialized fields (public or [SerializeField]); references to objects inside
// the original point at the copy, UnityEvent listeners bound to the original's components included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine {
    internal static class Cloner {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays) {
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also instantiate other objects, such as a ScriptableObject. This stub
            // throws NotSupportedException for anything that is neither a GameObject nor a
            // Component.
            if (srcRoot == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(srcRoot, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            copy.name = srcRoot.name + "(Clone)";
            foreach (var g in copy.Walk()) g.isPrefab = false;
            copy.transform.SetParent(parent, worldPositionStays);
            if (Host.loaded && copy.activeInHierarchy) Host.ActivateTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
            var t = (Transform)Activator.CreateInstance(src.transform.GetType());
            var go = new GameObject(src.name, t) { layer = src.layer, tag = src.tag, isPrefab = true };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = t;
            foreach (var c in src.components.Skip(1)) {
                var n = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (var child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        /// <summary>As Unity's serializer leaves them: no serialized string, list, array, event or
        /// serializable class is null.</summary>
        internal static void InitSerialized(object obj) {
            foreach (var f in SerializedFields(obj.GetType())) {
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsValueType) continue;
                var t = f.FieldType;
                f.SetValue(obj, t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type) {
            for (; type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map) {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        /// <summary>
        /// Unity serializes a custom struct only if it has [Serializable], and it does not
        /// serialize nested collections such as int[][] or List&lt;int[]&gt;. This stub counts
        /// every value type as serialized, and arrays and lists of any depth too.
        /// </summary>
        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
            || typeof(UnityEventBase).IsAssignableFrom(t)
            || t.IsArray && Serializable(t.GetElementType())
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])
            || t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);

        static object CopyValue(object v, Dictionary<object, object> map) {
            switch (v) {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneWith(d => Remap(d, map));
                case Array a: {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                }
                case IList list: {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
                }
            }
            if (v.GetType().IsValueType) return v;
            var obj = RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, obj, map);
            return obj;
        }

        /// <summary>A listener bound to an object of the original (or a closure over one) is bound to the copy.</summary>
        static Delegate Remap(Delegate d, Dictionary<object, object> map) {
            var target = d.Target;
            if (target == null) return d;
            if (map.TryGetValue(target, out var mapped)) return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            if (!target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return d;
            var closure = RuntimeHelpers.GetUninitializedObject(target.GetType());
            foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                var value = f.GetValue(target);
                f.SetValue(closure, value != null && map.TryGetValue(value, out var m) ? m : value);
            }
            return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
        }
    }
}
