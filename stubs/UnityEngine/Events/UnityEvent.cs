// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent, an event without argument.
// Invoke calls the persistent calls, then the listeners added in code in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> m_Listeners = new List<UnityAction>();

        List<UnityAction> Listeners
        {
            get { return m_Listeners ?? (m_Listeners = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }
        public void RemoveAllListeners() { Listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(false, null);
            foreach (UnityAction a in Listeners.ToArray())
                if (a != null)
                    a();
        }
    }
}
