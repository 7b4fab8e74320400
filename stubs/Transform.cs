// Stand-in for the Unity engine: Transform (hierarchy, local values, world values composed from the parents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp = Vector3.zero;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentT;
        public void SetParent(Transform p)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(gameObject);
            position = wp; rotation = wr;
            localScale = p == null ? ws : Div(ws, p.lossyScale);
            Engine.ActivationChanged(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : 0;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? lp : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, lp);
            set => lp = parentT == null ? value : Div(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
    }
}
