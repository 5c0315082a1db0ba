// Stand-in for the Unity engine: UnityEvent and UnityEvent<T0,T1> (UnityEngine.Events).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Holds only listeners added by AddListener; Unity's events also call persistent listeners
        /// set in the Inspector.
        /// </summary>
        private List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        private List<UnityAction<T0, T1>> m_listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call)
        {
            m_listeners.Add(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in m_listeners.ToArray())
            {
                call(arg0, arg1);
            }
        }
    }
}
