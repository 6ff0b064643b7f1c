// Stand-in for the Unity engine: UnityEngine.Application. The persistent data path is the save
// folder that the host (or a test) sets; Quit ends the host's loop.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        Android = 11,
        IPhonePlayer = 8
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Player.SavePath; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Player.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }
}
