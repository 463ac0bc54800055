// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent and its generic forms): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.Remove(call);
        }

        // The listeners as they are when Invoke starts; listeners added or removed meanwhile apply next time.
        protected Delegate[] GetCalls()
        {
            return m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (var call in GetCalls())
                ((UnityAction)call)();
        }
    }

    /// <summary>
    /// Unlike Unity's generic form, this one has no RemoveListener.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in GetCalls())
                ((UnityAction<T0>)call)(arg0);
        }
    }

    /// <summary>
    /// This is empty in this stub. Unlike Unity, it has no AddListener, RemoveListener or Invoke,
    /// so such an event can hold no listeners.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (var call in GetCalls())
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
        }
    }
}
