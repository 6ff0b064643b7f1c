// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent<T0>, an event with one argument.
// Invoke calls the persistent calls (a method without argument of its own gets arg0), then the
// listeners added in code in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        List<UnityAction<T0>> Listeners
        {
            get { return m_Listeners ?? (m_Listeners = new List<UnityAction<T0>>()); }
        }

        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }
        public void RemoveAllListeners() { Listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(true, arg0);
            foreach (UnityAction<T0> a in Listeners.ToArray())
                if (a != null)
                    a(arg0);
        }
    }
}
