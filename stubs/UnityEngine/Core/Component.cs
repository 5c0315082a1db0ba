// Stand-in for the Unity engine: Component and Behaviour.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject?.m_transform; }
        }

        internal override string GetName()
        {
            return m_gameObject != null ? m_gameObject.m_name : m_name;
        }

        internal override void SetName(string value)
        {
            if (m_gameObject != null)
            {
                m_gameObject.m_name = value;
            }
            else
            {
                m_name = value;
            }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return m_gameObject.TryGetComponent(out component);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            // Only the flag changes here; Unity also calls OnEnable or OnDisable when this changes
            // on an active object.
            set { m_enabled = value; }
        }
    }
}
