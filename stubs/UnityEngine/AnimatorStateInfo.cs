// Stand-in for the Unity engine: UnityEngine.AnimatorStateInfo, a snapshot of an Animator's state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly int m_FullPath;
        readonly int m_Name;
        readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            // Unity hashes the layer-qualified path (such as "Base Layer.Idle") for fullPathHash;
            // here both hashes come from the bare state name, so IsName matches only that name.
            m_FullPath = Animator.StringToHash(stateName);
            m_Name = m_FullPath;
            m_NormalizedTime = normalizedTime;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }
    }
}
