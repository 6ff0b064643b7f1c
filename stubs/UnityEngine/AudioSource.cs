// Stand-in for the Unity engine: UnityEngine.AudioSource. It keeps its settings and whether it
// plays; there is no sound device, so it plays nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public int priority = 128;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }
}
