// Stand-in for the Unity engine: Transform (hierarchy, local and world placement), RectTransform and Space.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum Space
    {
        Self = 1
    }

    public class Transform : Component
    {
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        // ---- local state ----

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        // ---- world state ----

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 lossyScale
        {
            // Scales are multiplied component by component and the parent's rotation is ignored.
            // Under a rotated parent with non-uniform scale, Unity's lossyScale gives different
            // values.
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        // ---- conversions ----

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            return DivideScale(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        private static Vector3 DivideScale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // ---- movement ----

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent)
            {
                return;
            }
            bool wasActive = m_gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_localScale = parent == null ? worldScale : DivideScale(worldScale, parent.lossyScale);
            }
            Engine.ActivationChanged(m_gameObject, wasActive);
        }

        internal void SetParentRaw(Transform parent)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
            Engine.StructureChanged();
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 m_sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // This is simply the local position's x and y. In Unity it is measured from the anchor
            // reference point to the pivot, so the two agree only when that point lies at the
            // parent's origin.
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }
    }
}
