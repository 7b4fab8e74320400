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
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag just compares strings; Unity throws
        /// when a tag that is not defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            var t = new Transform();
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

        // Self first, then children depth-first; inactive objects skipped.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            return Search<T>(this);
        }
        static T Search<T>(GameObject g)
        {
            foreach (var c in g.components) if (c is T t) return t;
            foreach (var ch in g.transform.children)
            {
                if (!ch.gameObject.activeSelfField) continue;
                var r = Search<T>(ch.gameObject);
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
        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            // Only the Awake message is sent here; Unity also calls OnEnable straight after Awake
            // when the object is active.
            if (Engine.playing && !c.awoken && activeInHierarchy && !IsPrefab) { c.awoken = true; Engine.CallMessage(c, Messages.Of(typeof(T)).awake); }
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.SceneObjects()) if (go.name == name) return go;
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
                try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, new[] { value }, null); }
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
        /// <summary>
        /// Assigning a component's name writes the base Object field, so the GameObject keeps its
        /// name and this getter never shows the new one; in Unity, assigning it renames the
        /// GameObject.
        /// </summary>
        public override string name => gameObject?.name;
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component { }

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

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal double resumeAt;       // game time the current WaitForSeconds ends
        internal int lastFrame;         // frame of the last step (a step per frame at most)
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
