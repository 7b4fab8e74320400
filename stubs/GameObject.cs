// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, typeof(Transform), true) { }
        internal GameObject(string name, Type transformType, bool register)
        {
            this.name = name;
            var t = (Transform)Activator.CreateInstance(transformType, true);
            t.gameObject = this;
            components.Add(t);
            if (register) Engine.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT) if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }
        internal bool IsPrefab
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT) if (t.gameObject.prefab) return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.ActivationChanged(this);
        }
        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }

        // Self first, then children depth-first; inactive objects skipped unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            return Search<T>(this, includeInactive);
        }
        static T Search<T>(GameObject g, bool inc)
        {
            foreach (var c in g.components) if (c is T t) return t;
            foreach (var ch in g.transform.children)
            {
                if (!inc && !ch.gameObject.activeSelfField) continue;
                var r = Search<T>(ch.gameObject, inc);
                if (r != null) return r;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inc, List<T> list)
        {
            foreach (var c in g.components) if (c is T t) list.Add(t);
            foreach (var ch in g.transform.children)
                if (inc || ch.gameObject.activeSelfField) Collect(ch.gameObject, inc, list);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform.GetType() == type ? transform : ReplaceTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (Engine.playing && !c.awoken && activeInHierarchy && !IsPrefab) { c.awoken = true; Engine.CallMessage(c, Messages.Of(type).awake); }
            return c;
        }
        // A Transform subclass (e.g. a RectTransform) takes the place of the plain Transform.
        Transform ReplaceTransform(Type type)
        {
            Transform old = transform, t = (Transform)Activator.CreateInstance(type, true);
            t.gameObject = this; t.lp = old.lp; t.lr = old.lr; t.ls = old.ls; t.parentT = old.parentT;
            t.children.AddRange(old.children);
            foreach (var ch in t.children) ch.parentT = t;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
            components[0] = t;
            old.destroyed = true;
            return t;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.SceneObjects(true)) if (go.name == name) return go;
            return null;
        }

        // Calls the method of that name (public or not) on every component that has one; exceptions are logged.
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                MethodInfo m = Messages.FindForSend(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                var args = m.GetParameters().Length == 0 ? null : new[] { value };
                try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public override string name => gameObject?.name;
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled => enabledField;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the first step at once; refused (logged) when the object is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = this };
            Engine.StepCoroutine(co);
            if (!co.done) Engine.coroutines.Add(co);
            return co;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal double resumeAt;       // game time the current WaitForSeconds ends
        internal Coroutine waitFor;     // a coroutine this one waits for
        internal int lastFrame;         // frame of the last step (a step per frame at most)
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
