// Stands in for UnityEngine.Transform and RectTransform. The geometry is kept simple: a world position is the
// parent's world position plus the local one (rotation and scale do not move children); world angles and scales
// add up / multiply along the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition, m_localEuler, m_localScale = Vector3.one;

        internal virtual void CopyFrom(Transform t)
        {
            m_localPosition = t.m_localPosition; m_localEuler = t.m_localEuler; m_localScale = t.m_localScale;
        }

        /// <summary>Setting it keeps the world position, as SetParent(p) does.</summary>
        public Transform parent { get => m_parent; set => SetParent(value, true); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, m_parent)) return;
            Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                eulerAngles = euler;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            m_go.RefreshTree();
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        /// <summary>A child by name, or by path "a/b/c" down the children; inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_children.Find(c => !c.m_destroyed && c.m_go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.position + m_localPosition;
            set => m_localPosition = m_parent == null ? value : value - m_parent.position;
        }
        public Vector3 localEulerAngles { get => m_localEuler; set => m_localEuler = Norm(value); }
        public Vector3 eulerAngles
        {
            get => m_parent == null ? m_localEuler : Norm(m_parent.eulerAngles + m_localEuler);
            set => m_localEuler = Norm(m_parent == null ? value : value - m_parent.eulerAngles);
        }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        static Vector3 Norm(Vector3 e) => new Vector3(Norm(e.x), Norm(e.y), Norm(e.z));
        static float Norm(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

        /// <summary>
        /// Only adds the world position, whereas Unity's TransformPoint also applies the
        /// transform's rotation and scale, so results differ once either is set.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + p;
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        /// <summary>
        /// Likewise only subtracts the world position, ignoring rotation and scale, unlike Unity's
        /// InverseTransformPoint.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;

        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(Quaternion.Euler(eulerAngles)) * d;

        /// <summary>Turns about an axis given in the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle) =>
            localEulerAngles = (Quaternion.Euler(m_localEuler) * Quaternion.AngleAxis(angle, axis)).eulerAngles;
    }

    /// <summary>A UI transform: anchors, pivot and size inside the parent's rect (the screen for a root).</summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// These are internal fields here, whereas Unity exposes anchorMin, anchorMax and pivot as
        /// public properties.
        /// </summary>
        internal Vector2 anchorMin = new Vector2(.5f, .5f), anchorMax = new Vector2(.5f, .5f), pivot = new Vector2(.5f, .5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }

        Rect ParentRect => m_parent is RectTransform p ? p.rect : m_parent == null ? new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height) : new Rect();

        public Rect rect
        {
            get
            {
                Rect p = ParentRect;
                float w = p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        // The point in the parent's local space that anchoredPosition is measured from.
        Vector2 AnchorPoint
        {
            get
            {
                Rect p = ParentRect;
                return new Vector2(p.x + p.width * Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), p.y + p.height * Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorPoint;
            set { Vector2 a = AnchorPoint + value; localPosition = new Vector3(a.x, a.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }
    }
}
