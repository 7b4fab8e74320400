// Stand-in for the Unity engine: Object (null-on-destroy, Instantiate, Destroy, Find*), ScriptableObject, LayerMask, inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public virtual string name { get => objName; set => objName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? ReferenceEquals(this, o) : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        // ---- Instantiate ----
        public static GameObject Instantiate(GameObject original, Transform parent) => Cloner.Instantiate(original, parent, false, default, default);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);

        // ---- Destroy: takes effect at the end of the frame ----
        public static void Destroy(GameObject obj)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj);
        }

        // ---- Find: active scene objects (no prefabs, nothing destroyed), hierarchy order ----
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (var go in Engine.SceneObjects())
            {
                if (wantGo) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs; Unity also calls the new instance's Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    /// <summary>
    /// Holds nothing here; Unity's LayerMask carries an integer bit mask of layers.
    /// </summary>
    public struct LayerMask { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    // Deep clone for Instantiate: objects inside the original hierarchy map to their counterparts.
    static class Cloner
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type> {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(GameObject) };
        static readonly Dictionary<Type, FieldInfo[]> userFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> allFields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Decl = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Fields of the type and its bases, stopping at the engine's own base classes (their bookkeeping is not copied).
        static FieldInfo[] Fields(Type type, bool stopAtEngine)
        {
            var cache = stopAtEngine ? userFields : allFields;
            if (cache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !(stopAtEngine && engineBases.Contains(t)); t = t.BaseType)
                list.AddRange(t.GetFields(Decl));
            return cache[type] = list.ToArray();
        }

        public static GameObject Instantiate(GameObject original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Object src, Object dst)>();
            GameObject clone = CloneTree(original, map, pairs);
            clone.name = original.name + "(Clone)";
            foreach (var (src, dst) in pairs)
                foreach (var fi in Fields(src.GetType(), true)) fi.SetValue(dst, Map(fi.GetValue(src), map));
            Transform t = clone.transform;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            else Engine.roots.Add(clone);
            if (hasPose) { t.position = pos; t.rotation = rot; }
            Engine.ActivationChanged(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Object, Object)> pairs)
        {
            var go = new GameObject(src.name, false);
            go.tag = src.tag; go.activeSelfField = src.activeSelfField;
            Transform st = src.transform, t = go.transform;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            map[src] = go; map[st] = t;
            pairs.Add((st, t));
            for (int i = 1; i < src.components.Count; i++)
            {
                var sc = src.components[i];
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.gameObject = go; go.components.Add(c);
                map[sc] = c; pairs.Add((sc, c));
            }
            foreach (var ch in st.children)
            {
                var cc = CloneTree(ch.gameObject, map, pairs);
                cc.transform.parentT = t; t.children.Add(cc.transform);
            }
            return go;
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            Type type = v.GetType();
            if (type.IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Material mat) { var nm = new Material(mat); map[v] = nm; return nm; }
            if (v is Object) return v;
            if (v is Delegate d)
            {
                Delegate res = null;
                foreach (var one in d.GetInvocationList())
                {
                    Delegate n = one;
                    if (one.Target is Component && map.TryGetValue(one.Target, out var nt)) n = Delegate.CreateDelegate(one.GetType(), nt, one.Method);
                    res = Delegate.Combine(res, n);
                }
                return map[v] = res;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(Map(e, map));
                return nl;
            }
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            map[v] = copy;
            foreach (var fi in Fields(type, false)) fi.SetValue(copy, Map(fi.GetValue(v), map));
            return copy;
        }
    }
}
