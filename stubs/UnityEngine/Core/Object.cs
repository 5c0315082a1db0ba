// Stand-in for the Unity engine: Object (names, ids, Instantiate with field cloning, Destroy, FindObjectsOfType, null tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        internal int m_instanceId = ++nextInstanceId;
        internal bool m_destroyed;
        internal string m_name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_name;
        }

        internal virtual void SetName(string value)
        {
            m_name = value;
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj, float t = 0f)
        {
            if (ReferenceEquals(obj, null))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        // ---- Find ----

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])Engine.FindObjectsOfType(typeof(T));
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)CloneObject(original, parent, true, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)CloneObject(original, null, false, position, rotation);
        }

        private static Object CloneObject(Object original, Transform parent, bool hasParent, Vector3? position,
            Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                source = sourceComponent.gameObject;
            }
            if (source == null)
            {
                // A clone of anything that is neither a GameObject nor a Component, such as a
                // ScriptableObject, is a shallow copy here, so its lists, arrays and nested class
                // instances stay shared with the original. Unity copies such objects through
                // serialization, which gives the clone its own copies of serialized fields.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_instanceId = ++nextInstanceId;
                copy.m_destroyed = false;
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject clone = CloneHierarchy(source, map, pairs);
            clone.m_name = source.m_name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                CopyComponentFields(from, to, map);
            }

            Transform t = clone.transform;
            Transform s = source.transform;
            if (hasParent && parent != null)
            {
                t.SetParentRaw(parent);
            }
            else
            {
                t.m_localPosition = position ?? s.position;
                t.m_localRotation = rotation ?? s.rotation;
            }

            Engine.StructureChanged();
            if (clone.activeInHierarchy)
            {
                Engine.AwakeHierarchy(clone);
            }
            if (sourceComponent != null)
            {
                return (Object)map[sourceComponent];
            }
            return clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map,
            List<(Component, Component)> pairs)
        {
            GameObject clone = GameObject.CreateBare(source.m_name);
            clone.m_tag = source.m_tag;
            clone.m_layer = source.m_layer;
            clone.m_activeSelf = source.m_activeSelf;
            map[source] = clone;
            foreach (Component c in source.m_components)
            {
                Component copy;
                if (c is Transform)
                {
                    copy = (Component)Activator.CreateInstance(c.GetType());
                    clone.InstallTransform((Transform)copy);
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType());
                    copy.m_gameObject = clone;
                    clone.m_components.Add(copy);
                    Engine.RegisterComponent(copy);
                }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map, pairs);
                childClone.transform.SetParentRaw(clone.transform);
            }
            return clone;
        }

        // ---- field copying ----

        private static readonly Assembly stubAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        private static void CopyComponentFields(Component from, Component to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType()))
            {
                f.SetValue(to, MapValue(f.GetValue(from), map));
            }
        }

        private static FieldInfo[] CopiedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component);
                    t = t.BaseType)
                {
                    if (t == typeof(MonoBehaviour))
                    {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly))
                    {
                        if (t == typeof(Transform) && (f.Name == "m_parent" || f.Name == "m_children"))
                        {
                            continue;
                        }
                        if (t.Assembly == stubAssembly || IsSerializedField(f))
                        {
                            list.Add(f);
                        }
                    }
                }
                cached = list.ToArray();
                fieldCache[type] = cached;
                return cached;
            }
        }

        // Unity's serializer leaves no serialized string, list, array or [Serializable] class field of a
        // script null (scene objects are loaded that way); scripts made here start the same.
        internal static void InitSerializedFields(object obj, int depth = 0)
        {
            if (depth > 7)
            {
                return;
            }
            for (Type t = obj.GetType(); t != null && t.Assembly != stubAssembly && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerializedField(f) || f.GetValue(obj) != null)
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                    {
                        f.SetValue(obj, "");
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(obj, Activator.CreateInstance(ft));
                    }
                    else if (ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft)
                        && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                            Type.EmptyTypes, null) != null)
                    {
                        object value = Activator.CreateInstance(ft, true);
                        InitSerializedFields(value, depth + 1);
                        f.SetValue(obj, value);
                    }
                }
            }
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Arrays and lists nested inside arrays or lists, such as int[][] or
                // List<List<int>>, pass this test in the stub and are copied. Unity's serializer
                // does not serialize such nested containers.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.Assembly == stubAssembly)
            {
                return true;
            }
            if (t.Assembly.GetName().Name.StartsWith("System") || t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object MapValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string)
            {
                return value;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is Delegate || value is Type)
            {
                return value;
            }
            if (value is Object uo)
            {
                return map.TryGetValue(uo, out object mapped) ? mapped : value;
            }
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(MapValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(MapValue(item, map));
                }
                return list;
            }
            if (value is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (DictionaryEntry e in dict)
                {
                    copy[MapValue(e.Key, map)] = MapValue(e.Value, map);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.Assembly.GetName().Name.StartsWith("System")
                && type.Assembly != typeof(object).Assembly)
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                // The copy is recorded before its fields are filled. This lets two fields that
                // point to the same [Serializable] instance share a single copy in the clone, and
                // lets cycles end. Unity serializes plain classes inline, so it would give each
                // field a separate copy.
                map[value] = copy;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly))
                    {
                        if (t.Assembly == stubAssembly || IsSerializedField(f))
                        {
                            f.SetValue(copy, MapValue(f.GetValue(value), map));
                        }
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
