// A stand-in for the Unity engine: the transform hierarchy (local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return par == null ? lp : par.TransformPoint(lp); }
            set { lp = par == null ? value : par.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return par == null ? lr : par.rotation * lr; }
            set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = lr * Vector3.Scale(ls, p) + lp;
            return par == null ? local : par.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (par != null) p = par.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(ls.x == 0 ? 0 : q.x / ls.x, ls.y == 0 ? 0 : q.y / ls.y, ls.z == 0 ? 0 : q.z / ls.z);
        }

        public Transform parent { get { return par; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par) return;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (par != null) par.children.Remove(this);
            par = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
            }
            if (wasActive != go.activeInHierarchy) Engine.ActiveChanged(go, !wasActive);
            else if (p != null && go.activeInHierarchy && !p.root.gameObject.asset) Engine.Awaken(go);
        }

        /// <summary>
        /// Only direct children are searched, by exact name, and a slash is matched as an ordinary
        /// character, unlike Unity, where Find follows a path such as "a/b" down the hierarchy.
        /// </summary>
        public Transform Find(string n)
        {
            foreach (Transform c in children) if (c.name == n) return c;
            return null;
        }
        public void SetSiblingIndex(int i)
        {
            if (par == null) return;
            par.children.Remove(this);
            par.children.Insert(System.Math.Max(0, System.Math.Min(i, par.children.Count)), this);
        }
        public void SetAsLastSibling() { if (par != null) SetSiblingIndex(par.children.Count); }

        public void LookAt(Vector3 target) { Vector3 d = target - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d); }
        public void LookAt(Transform target) { LookAt(target.position); }

        /// <summary>Puts another transform (a RectTransform) in this one's place, keeping the hierarchy.</summary>
        internal void SwapTo(Transform t)
        {
            t.go = go; t.lp = lp; t.lr = lr; t.ls = ls; t.par = par; t.children = children;
            if (par != null) par.children[par.children.IndexOf(this)] = t;
            foreach (Transform c in children) c.par = t;
            go.components[go.components.IndexOf(this)] = t;
            go.tf = t;
        }

        internal override Component CloneFor(GameObject owner)
        {
            Transform t = (Transform)base.CloneFor(owner);
            t.par = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// This stub has no anchors, so anchoredPosition is just the local position and sizeDelta
        /// is always the full width and height used by offsetMin, offsetMax and rect; in Unity
        /// sizeDelta equals the size only when both anchors sit at one point.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 max = offsetMax; sizeDelta = max - value; anchoredPosition = value + Vector2.Scale(sizeDelta, pivot); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { Vector2 min = offsetMin; sizeDelta = value - min; anchoredPosition = min + Vector2.Scale(sizeDelta, pivot); }
        }
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

        /// <summary>Corners from position, size and scale: bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
