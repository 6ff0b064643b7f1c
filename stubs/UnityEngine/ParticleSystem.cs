// Stand-in for the Unity engine: UnityEngine.ParticleSystem. Records whether it plays and its
// settings; emits nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool m_EnableEmission = true;
        [SerializeField] Color m_StartColor = Color.white;
        bool m_IsPlaying;

        public bool isPlaying { get { return m_IsPlaying; } }
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

        public void Play() { m_IsPlaying = true; }
        public void Stop() { m_IsPlaying = false; }
    }
}
