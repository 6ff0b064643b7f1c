// Stand-in for the Unity engine: the plain assets UnityEngine.Font and UnityEngine.AudioClip.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip() { }
    }
}
