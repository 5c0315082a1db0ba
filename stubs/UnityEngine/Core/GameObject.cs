// Stand-in for the Unity engine: GameObject (components, activation, tags, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal string m_tag = "Untagged";
        internal int m_layer;
        internal bool m_activeSelf = true;
        internal bool m_prefab;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_name = name;
            Engine.RegisterGameObject(this);
            InstallTransform(new Transform());
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        private GameObject(bool bare)
        {
            Engine.RegisterGameObject(this);
        }

        internal static GameObject CreateBare(string name)
        {
            GameObject go = new GameObject(true);
            go.m_name = name;
            return go;
        }

        internal void InstallTransform(Transform t)
        {
            t.m_gameObject = this;
            if (m_transform != null)
            {
                Transform old = m_transform;
                t.m_localPosition = old.m_localPosition;
                t.m_localRotation = old.m_localRotation;
                t.m_localScale = old.m_localScale;
                t.m_parent = old.m_parent;
                if (old.m_parent != null)
                {
                    old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = t;
                }
                t.m_children = old.m_children;
                foreach (Transform child in t.m_children)
                {
                    child.m_parent = t;
                }
                m_components[m_components.IndexOf(old)] = t;
                Engine.UnregisterComponent(old);
                old.m_destroyed = true;
            }
            else
            {
                m_components.Insert(0, t);
            }
            m_transform = t;
            Engine.RegisterComponent(t);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is stored here; Unity throws when the tag is not defined in the Tag
            // Manager.
            set { m_tag = value; }
        }

        public int layer
        {
            get { return m_layer; }
            // No range check here; Unity accepts only layers 0 to 31 and reports an error
            // otherwise.
            set { m_layer = value; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_prefab)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            Engine.ActivationChanged(this, was);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType != m_transform.GetType())
                {
                    InstallTransform((Transform)Activator.CreateInstance(componentType));
                    Engine.StructureChanged();
                }
                return m_transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType);
            InitSerializedFields(c);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.RegisterComponent(c);
            Engine.StructureChanged();
            if (activeInHierarchy)
            {
                Engine.SendAwake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                CollectInChildren(child.m_gameObject, includeInactive, list);
            }
        }

        // ---- finding ----

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllGameObjects())
            {
                // A tag that is not defined gives null here, unlike Unity, which throws.
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value = null,
            SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        received |= Engine.InvokeByName(mb, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
