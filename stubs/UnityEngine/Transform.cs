// Stand-in for the Unity engine: Transform (hierarchy, sibling order, local/world pose) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition
        {
            get => m_localPosition;
            set => m_localPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_localRotation;
            set => m_localRotation = value;
        }

        public Vector3 localScale
        {
            get => m_localScale;
            set => m_localScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => m_localRotation.eulerAngles;
            set => m_localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// This uses the world rotation and lossyScale, not a full matrix. Under non-uniform scale
        /// on a rotated parent it can differ from Unity, which applies the whole localToWorld
        /// matrix.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return Divide(local, lossyScale);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-10f) return;
            rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!(t.m_parent is null)) t = t.m_parent;
                return t;
            }
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException in this stub. Unity throws
            // UnityException with the same message.
            if (index < 0 || index >= m_children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return m_children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            for (Transform t = p; !(t is null); t = t.m_parent)
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a Transform a child of itself or of its own children.");
                    return;
                }

            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if (!(m_parent is null) && p is null)
                m_gameObject.m_sceneHandle = root.m_gameObject.m_sceneHandle;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_localScale = p is null ? ws : Divide(ws, p.lossyScale);
            }
            EngineLoop.SyncTree(m_gameObject);
        }

        /// <summary>Re-links the hierarchy only (no pose change, no lifecycle).</summary>
        internal void SetParentRaw(Transform p)
        {
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
        }

        /// <summary>A direct child by name, or a path "a/b" through children; null when absent.</summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.m_children)
                    if (c.m_gameObject.name == part) { found = c; break; }
                if (found is null) return null;
                t = found;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is in this stub. Unity reorders a root object
            // among the scene's root objects.
            if (m_parent is null) return;
            List<Transform> list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray())
                c.SetParent(null, true);
        }

        /// <summary>Walks the children by index, as Unity's enumerator does.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++)
                yield return m_children[i];
        }

        internal virtual void CopyLocalFrom(Transform src)
        {
            m_localPosition = src.m_localPosition;
            m_localRotation = src.m_localRotation;
            m_localScale = src.m_localScale;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        /// <summary>
        /// Anchors and pivot have no public accessors here, unlike Unity's RectTransform. Only
        /// CopyLocalFrom, or serialized fields if the serializer writes private fields, can change
        /// them.
        /// </summary>
        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);
        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }

        private Vector2 ParentSize
        {
            get
            {
                if (m_parent is RectTransform p)
                {
                    Rect r = p.rect;
                    return new Vector2(r.width, r.height);
                }
                return Vector2.zero;
            }
        }

        /// <summary>The anchor reference point in the parent's local space (where anchoredPosition is measured from).</summary>
        private Vector2 AnchorReference
        {
            get
            {
                if (!(m_parent is RectTransform p)) return Vector2.zero;
                Rect r = p.rect;
                float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
                float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
                return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 a = AnchorReference;
                return new Vector2(m_localPosition.x - a.x, m_localPosition.y - a.y);
            }
            set
            {
                Vector2 a = AnchorReference;
                m_localPosition = new Vector3(value.x + a.x, value.y + a.y, m_localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, m_localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); m_localPosition = new Vector3(m_localPosition.x, m_localPosition.y, value.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = m_sizeDelta.x + ps.x * (m_anchorMax.x - m_anchorMin.x);
                float h = m_sizeDelta.y + ps.y * (m_anchorMax.y - m_anchorMin.y);
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize;
            if (axis == Axis.Horizontal)
                m_sizeDelta = new Vector2(size - ps.x * (m_anchorMax.x - m_anchorMin.x), m_sizeDelta.y);
            else
                m_sizeDelta = new Vector2(m_sizeDelta.x, size - ps.y * (m_anchorMax.y - m_anchorMin.y));
        }

        internal override void CopyLocalFrom(Transform src)
        {
            base.CopyLocalFrom(src);
            if (src is RectTransform r)
            {
                m_anchorMin = r.m_anchorMin;
                m_anchorMax = r.m_anchorMax;
                m_pivot = r.m_pivot;
                m_sizeDelta = r.m_sizeDelta;
            }
        }
    }
}
