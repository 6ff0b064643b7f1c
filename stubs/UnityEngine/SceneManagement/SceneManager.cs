// Stand-in for the Unity engine: UnityEngine.SceneManagement. LoadScene takes effect at the end
// of the current frame: the scene's objects (not DontDestroyOnLoad ones) are destroyed and
// src/Resources/Scenes/<name>.json is built.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;

        public string name
        {
            get { return m_name; }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { m_name = Player.ActiveSceneName };
        }

        public static void LoadScene(string sceneName)
        {
            Player.RequestScene(sceneName);
        }
    }
}
