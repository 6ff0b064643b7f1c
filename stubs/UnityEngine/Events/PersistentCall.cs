// Stand-in for the Unity engine: one call wired in the data (the inspector, in Unity) to a UnityEvent.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public string m_StringArgument;
        public Object m_ObjectArgument;
        public bool m_HasArgument;
    }
}
