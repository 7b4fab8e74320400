// Stand-in for the Unity engine: the player loop (Engine), Time, and the script messages found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();   // root objects in creation order (prefabs flagged)
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> posted = new List<Action>();
        static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        internal static double now;
        internal static int frame;
        public static bool playing { get; private set; }

        // Destroys everything at once and puts the engine back to its start state.
        public static void Reset()
        {
            foreach (var g in roots.ToArray()) MarkDestroyed(g);
            foreach (var o in pendingDestroy) o.destroyed = true;
            roots.Clear(); coroutines.Clear(); posted.Clear(); pendingDestroy.Clear();
            now = 0; frame = 0; playing = false;
            DG.Tweening.DOTween.Clear();
            Input.Reset();
        }

        // An asset: never updated, never found, no Awake/Start. Instantiate of it makes scene objects.
        public static void MakePrefab(GameObject root) { root.prefab = true; }

        // The scene is loaded: Awake on every component of the active scene objects, hierarchy order.
        public static void BeginPlay()
        {
            playing = true;
            foreach (var go in SceneObjects()) AwakeObject(go);
        }

        // One frame of Time.fixedDeltaTime.
        public static void Step()
        {
            frame++;
            now = Math.Round(now + Time.fixedDeltaTime, 6);
            var comps = new List<Component>();
            foreach (var go in SceneObjects())
                foreach (var c in go.components) if (Messages.Of(c.GetType()).any) comps.Add(c);

            foreach (var c in comps) if (!c.started && Runnable(c)) { c.started = true; CallMessage(c, Messages.Of(c.GetType()).start); }
            // Every frame runs exactly one FixedUpdate and one physics step before Update. Unity
            // runs as many fixed steps as elapsed time calls for, which may be none or several.
            foreach (var c in comps) if (c.started && Runnable(c)) CallMessage(c, Messages.Of(c.GetType()).fixedUpdate);
            Physics.Simulate(Time.fixedDeltaTime);
            foreach (var c in comps) if (c.started && Runnable(c)) CallMessage(c, Messages.Of(c.GetType()).update);

            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.lastFrame == frame || now + 1e-6 < co.resumeAt) continue;
                StepCoroutine(co);
            }
            coroutines.RemoveAll(co => co.done);

            var actions = posted;
            posted = new List<Action>();
            foreach (var a in actions) a();

            DG.Tweening.DOTween.Tick(Time.deltaTime);

            for (int i = 0; i < pendingDestroy.Count; i++) DestroyNow(pendingDestroy[i]);
            pendingDestroy.Clear();
        }

        // Steps until that much game time has passed.
        public static void Run(float seconds)
        {
            double target = Math.Round(now + seconds, 6);
            while (now < target - 1e-9) Step();
        }

        // Runs the action during the next frame (after coroutines).
        public static void Post(Action action) { posted.Add(action); }

        // ---- internals ----
        static bool Runnable(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

        internal static void CallMessage(object target, MethodInfo m)
        {
            if (m == null) return;
            try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void StepCoroutine(Coroutine co)
        {
            co.lastFrame = frame;
            co.resumeAt = double.MinValue;
            try { if (!co.routine.MoveNext()) { co.done = true; return; } }
            catch (Exception e) { co.done = true; Debug.LogException(e); return; }
            object y = co.routine.Current;
            // Only WaitForSeconds delays a routine. Any other yielded value, a nested IEnumerator
            // included, resumes on the next frame, where Unity would wait for the nested routine
            // to finish.
            if (y is WaitForSeconds w) co.resumeAt = now + w.seconds;
        }

        // Active scene objects depth-first in hierarchy order; no prefabs, nothing destroyed.
        internal static List<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (var g in roots) Walk(g, list);
            return list;
        }
        static void Walk(GameObject g, List<GameObject> list)
        {
            if (g.destroyed || g.prefab || !g.activeSelfField) return;
            list.Add(g);
            foreach (var ch in g.transform.children) Walk(ch.gameObject, list);
        }

        // After SetActive / SetParent / Instantiate: Awake what became active, stop coroutines of what became inactive.
        internal static void ActivationChanged(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                if (!playing || go.IsPrefab) return;
                var list = new List<GameObject>();
                Walk(go, list);
                foreach (var g in list) AwakeObject(g);
            }
            else
                foreach (var co in coroutines) if (!co.done && !co.owner.gameObject.activeInHierarchy) co.done = true;
        }
        static void AwakeObject(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray())
                if (!c.awoken && !c.destroyed) { c.awoken = true; CallMessage(c, Messages.Of(c.GetType()).awake); }
        }

        internal static void QueueDestroy(GameObject g) { if (!pendingDestroy.Contains(g)) pendingDestroy.Add(g); }
        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            Transform t = g.transform;
            if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(g);
            MarkDestroyed(g);
        }
        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var ch in g.transform.children) MarkDestroyed(ch.gameObject);
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public const float fixedDeltaTime = 0.02f;
        public static float deltaTime => fixedDeltaTime;   // one fixed step per frame, so the same inside FixedUpdate and Update
    }

    // Script messages (public or private, no parameters), cached per type.
    sealed class Messages
    {
        public MethodInfo awake, start, update, fixedUpdate;
        public bool any;
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo[]> byName = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Decl = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Only Awake, Start, Update and FixedUpdate are looked up; OnEnable, OnDisable, LateUpdate
        /// and OnDestroy, which Unity sends, are never called here.
        /// </summary>
        public static Messages Of(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            m = new Messages { awake = Find(t, "Awake"), start = Find(t, "Start"), update = Find(t, "Update"), fixedUpdate = Find(t, "FixedUpdate") };
            m.any = m.awake != null || m.start != null || m.update != null || m.fixedUpdate != null;
            return cache[t] = m;
        }
        static MethodInfo Find(Type t, string name)
        {
            foreach (var mi in Named(t, name)) if (mi.GetParameters().Length == 0) return mi;
            return null;
        }
        // Methods of that name with 0 or 1 parameter, most derived first.
        static MethodInfo[] Named(Type type, string name)
        {
            if (byName.TryGetValue((type, name), out var r)) return r;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var mi in t.GetMethods(Decl))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1)
                        list.Add(mi);
            return byName[(type, name)] = list.ToArray();
        }
        // SendMessage: a one-parameter method that takes the value.
        public static MethodInfo FindForSend(Type t, string name, object value)
        {
            foreach (var mi in Named(t, name))
            {
                var ps = mi.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return mi;
            }
            return null;
        }
    }
}
