// Stand-in for the Unity engine: MonoBehaviour and its coroutines (Coroutine, YieldInstruction, WaitForSeconds).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal double m_waitUntil = double.NegativeInfinity;
        internal Coroutine m_waitingOn;
        internal int m_lastStepFrame = -1;
        internal List<Coroutine> m_waiters = new List<Coroutine>();

        // Runs the coroutine until it yields something to wait on, or ends.
        internal void Step()
        {
            m_lastStepFrame = Time.frameCount;
            while (!m_done)
            {
                if (Engine.timeNow + 1e-5 < m_waitUntil)
                {
                    return;
                }
                m_waitUntil = double.NegativeInfinity;
                if (m_waitingOn != null)
                {
                    if (!m_waitingOn.m_done)
                    {
                        return;
                    }
                    m_waitingOn = null;
                }
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        m_done = true;
                        ResumeWaiters();
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other)
                {
                    if (other.m_done)
                    {
                        continue;
                    }
                    m_waitingOn = other;
                    other.m_waiters.Add(this);
                    return;
                }
                if (current is WaitForSeconds wait)
                {
                    m_waitUntil = Engine.timeNow + wait.m_seconds;
                    return;
                }
                // Any other yielded value, such as null, WaitForEndOfFrame or WaitForFixedUpdate,
                // just pauses the routine until Step is called again. Unity resumes
                // WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after the
                // physics step.
                return;
            }
        }

        // A coroutine waiting on this one goes on in the same frame this one ends.
        private void ResumeWaiters()
        {
            foreach (Coroutine waiter in m_waiters.ToArray())
            {
                if (!waiter.m_done && waiter.m_waitingOn == this && waiter.m_owner.m_coroutines.Contains(waiter))
                {
                    waiter.Step();
                    if (waiter.m_done)
                    {
                        waiter.m_owner.m_coroutines.Remove(waiter);
                    }
                }
            }
            m_waiters.Clear();
        }

        internal void Stop()
        {
            m_done = true;
            m_stack.Clear();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_coroutines = new List<Coroutine>();
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_focusSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartRoutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartRoutine((IEnumerator)m.Invoke(this, null), methodName);
        }

        private Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = this;
            c.m_methodName = methodName;
            c.m_stack.Push(routine);
            m_coroutines.Add(c);
            c.Step();
            if (c.m_done)
            {
                m_coroutines.Remove(c);
            }
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
            {
                return;
            }
            routine.Stop();
            m_coroutines.Remove(routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_coroutines.ToArray())
            {
                if (c.m_methodName == methodName)
                {
                    c.Stop();
                    m_coroutines.Remove(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines)
            {
                c.Stop();
            }
            m_coroutines.Clear();
        }
    }
}
