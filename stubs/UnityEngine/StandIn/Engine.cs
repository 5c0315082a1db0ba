// Stand-in for the Unity engine: StandIn.Engine, the frame loop and the registry of live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>
    /// Awake, Start and the frame messages are found by reflection and called on every registered
    /// MonoBehaviour, as Unity does; the differences from Unity are noted where each step runs.
    /// </summary>
    public static class Engine
    {
        internal static double timeNow;

        private static List<GameObject> objects = new List<GameObject>();
        private static List<Component> components = new List<Component>();
        private static List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        private static int structureVersion;
        private static Dictionary<Type, (int version, Array found)> findCache = new Dictionary<Type, (int, Array)>();
        private static Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        private static readonly object[] focusArgs = { true };

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Stopwatch wall = Stopwatch.StartNew();
            InputState.Snapshot();
            // deltaTime is always fixedDeltaTime times timeScale, so every frame moves simulated
            // time by the same amount, unlike Unity, where deltaTime is the real time since the
            // last frame.
            Time.m_deltaTime = Time.m_fixedDeltaTime * Time.m_timeScale;

            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.m_focusSent && Runs(b))
                {
                    b.m_focusSent = true;
                    Call(b, FindMethod(b.GetType(), "OnApplicationFocus", 1), focusArgs);
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.m_started && Runs(b))
                {
                    b.m_started = true;
                    Call(b, FindMethod(b.GetType(), "Start", 0), null);
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here, unlike Unity,
            // which runs them as many times as whole fixed steps fit into the elapsed time, zero
            // included.
            CallStarted("FixedUpdate");
            UnityEngine.Physics.Simulate(Time.fixedDeltaTime);
            CallStarted("Update");
            int frame = Time.frameCount;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_destroyed || b.m_coroutines.Count == 0 || !b.m_gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Coroutine c in b.m_coroutines.ToArray())
                {
                    if (!c.m_done && c.m_lastStepFrame != frame)
                    {
                        c.Step();
                    }
                    if (c.m_done)
                    {
                        b.m_coroutines.Remove(c);
                    }
                }
            }
            CallStarted("LateUpdate");
            // OnAnimatorIK is called on every started, running behaviour each frame, unlike Unity,
            // which calls it only on scripts on a GameObject with an Animator whose layer has IK
            // Pass turned on.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_started && Runs(b))
                {
                    Call(b, FindMethod(b.GetType(), "OnAnimatorIK", 0), null);
                }
            }
            GUI.records.Clear();
            // OnGUI is called once per frame here, unlike Unity, which calls it once for each GUI
            // event, with at least a layout and a repaint pass per frame.
            CallStarted("OnGUI");
            DestroyPending();
            timeNow += Time.m_deltaTime;
            Time.m_frameCount++;

            // Frames keep to real time: one that took less wall time than a frame sleeps the rest.
            double left = Time.m_fixedDeltaTime * 1000.0 - wall.Elapsed.TotalMilliseconds;
            if (left > 0)
            {
                Thread.Sleep(TimeSpan.FromMilliseconds(left));
            }
        }

        // Takes a GameObject out of the running scene so it serves as a prefab: it stays alive for
        // Object.Instantiate, but is never updated nor found; its clones are active like it.
        public static void MakePrefab(GameObject prefab)
        {
            bool wasActive = prefab.activeInHierarchy;
            prefab.m_prefab = true;
            ActivationChanged(prefab, wasActive);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.m_destroyed = true;
            }
            foreach (Component c in components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                }
            }
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            findCache.Clear();
            structureVersion++;
            timeNow = 0;
            Time.m_frameCount = 0;
            Time.m_fixedDeltaTime = 0.02f;
            Time.m_deltaTime = 0.02f;
            Time.m_timeScale = 1f;
            InputState.Clear();
            GUI.records.Clear();
        }

        // ---- messages ----

        private static bool Runs(MonoBehaviour b)
        {
            return !b.m_destroyed && b.m_enabled && b.m_gameObject.activeInHierarchy;
        }

        private static void CallStarted(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_started && Runs(b))
                {
                    Call(b, FindMethod(b.GetType(), message, 0), null);
                }
            }
        }

        private static MonoBehaviour[] Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in components)
            {
                if (c is MonoBehaviour b)
                {
                    list.Add(b);
                }
            }
            return list.ToArray();
        }

        private static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        // Logs an exception thrown by game code, as Unity does, without the engine's own frames.
        internal static void LogException(Exception e)
        {
            List<string> lines = new List<string>();
            foreach (string line in e.ToString().Split('\n'))
            {
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_") && !line.Contains("StandIn.Engine.")
                    && !line.Contains("UnityEngine.Coroutine."))
                {
                    lines.Add(line.TrimEnd('\r'));
                }
            }
            Debug.LogError(string.Join("\n", lines));
        }

        // Finds an instance method by name and parameter count, private ones and base classes too, as Unity does.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methodCache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }

        // SendMessage: calls the named method with the value (1 parameter) or without (0 parameters).
        internal static bool InvokeByName(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), name, value == null ? 0 : 1)
                ?? FindMethod(b.GetType(), name, value == null ? 1 : 0);
            if (m == null)
            {
                return false;
            }
            Call(b, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            return true;
        }

        internal static void SendAwake(Component c)
        {
            if (c is MonoBehaviour b && !b.m_awoken && !b.m_destroyed)
            {
                b.m_awoken = true;
                Call(b, FindMethod(b.GetType(), "Awake", 0), null);
            }
        }

        internal static void SendScriptableAwake(ScriptableObject so)
        {
            MethodInfo awake = null;
            for (Type t = so.GetType(); t != null && t != typeof(ScriptableObject) && awake == null; t = t.BaseType)
            {
                awake = t.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (awake != null)
            {
                try
                {
                    awake.Invoke(so, null);
                }
                catch (TargetInvocationException e)
                {
                    LogException(e.InnerException);
                }
            }
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                SendAwake(c);
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                AwakeHierarchy(child.m_gameObject);
            }
        }

        private static void StopCoroutinesIn(GameObject go)
        {
            foreach (Component c in go.m_components)
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                StopCoroutinesIn(child.m_gameObject);
            }
        }

        // After SetActive or a new parent: wake what became active, stop the coroutines of what went inactive.
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            StructureChanged();
            bool nowActive = go.activeInHierarchy;
            if (wasActive && !nowActive)
            {
                StopCoroutinesIn(go);
            }
            else if (!wasActive && nowActive)
            {
                AwakeHierarchy(go);
            }
        }

        // ---- registry ----

        internal static void RegisterGameObject(GameObject go)
        {
            objects.Add(go);
            StructureChanged();
        }

        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
            StructureChanged();
        }

        internal static void UnregisterComponent(Component c)
        {
            components.Remove(c);
            StructureChanged();
        }

        internal static void StructureChanged()
        {
            structureVersion++;
        }

        internal static List<GameObject> AllGameObjects()
        {
            return objects;
        }

        internal static Array FindObjectsOfType(Type type)
        {
            if (!findCache.TryGetValue(type, out var cached) || cached.version != structureVersion)
            {
                ArrayList list = new ArrayList();
                if (typeof(GameObject).IsAssignableFrom(type))
                {
                    foreach (GameObject go in objects)
                    {
                        if (go.activeInHierarchy)
                        {
                            list.Add(go);
                        }
                    }
                }
                else
                {
                    foreach (Component c in components)
                    {
                        if (type.IsInstanceOfType(c) && c.m_gameObject.activeInHierarchy)
                        {
                            list.Add(c);
                        }
                    }
                }
                cached = (structureVersion, list.ToArray(type));
                findCache[type] = cached;
            }
            return (Array)cached.found.Clone();
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, timeNow + delay));
        }

        private static void DestroyPending()
        {
            List<(Object obj, double at)> due = new List<(Object, double)>();
            foreach (var entry in pendingDestroy)
            {
                if (entry.at <= timeNow + 1e-5)
                {
                    due.Add(entry);
                }
            }
            foreach (var entry in due)
            {
                pendingDestroy.Remove(entry);
                DestroyNow(entry.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Transform t = go.m_transform;
                if (t.m_parent != null)
                {
                    t.m_parent.m_children.Remove(t);
                    t.m_parent = null;
                }
                DestroyHierarchy(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                c.m_gameObject.m_components.Remove(c);
                DestroyComponent(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
            StructureChanged();
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                DestroyHierarchy(child.m_gameObject);
            }
            foreach (Component c in go.m_components)
            {
                DestroyComponent(c);
            }
            go.m_destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
            }
            c.m_destroyed = true;
            components.Remove(c);
        }
    }
}
