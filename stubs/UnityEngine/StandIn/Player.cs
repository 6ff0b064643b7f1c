// Stand-in for the Unity engine: the player loop. It holds the scene's root objects, runs
// frames in Unity's order (Start, Update, coroutines, LateUpdate, end-of-frame coroutines,
// destruction, scene loading) at a fixed time step, and is what the host (Start/, tests) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<ScriptableObject> s_scriptableObjects = new List<ScriptableObject>();
        static string s_pendingScene;
        static string s_dataPath;
        static string s_savePath;

        /// <summary>Where the plain data lives (src/Resources). Found by walking up from the working folder when not set.</summary>
        public static string DataPath
        {
            get
            {
                if (s_dataPath == null)
                    s_dataPath = FindDataPath();
                return s_dataPath;
            }
            set { s_dataPath = value; Resources.ClearCache(); }
        }

        /// <summary>Where PlayerPrefs and Application.persistentDataPath keep their files.</summary>
        public static string SavePath
        {
            get
            {
                if (s_savePath == null)
                    SavePath = Path.Combine(Path.GetTempPath(), "unity-standin-save");
                return s_savePath;
            }
            set
            {
                s_savePath = value;
                Directory.CreateDirectory(value);
                PlayerPrefs.Reload();
            }
        }

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Where Debug.Log output goes; the host prints it.</summary>
        public static Action<LogType, string> LogHandler = (type, msg) =>
        {
            if (type == LogType.Log || type == LogType.Warning)
                Console.WriteLine(msg);
            else
                Console.Error.WriteLine(type + ": " + msg);
        };

        public static string ActiveSceneName { get; private set; } = "";

        static string FindDataPath()
        {
            for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Resources");
                if (Directory.Exists(p))
                    return p;
            }
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Resources");
                if (Directory.Exists(p))
                    return p;
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
        }

        public static IList<GameObject> Roots
        {
            get { return s_roots.AsReadOnly(); }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_isAsset && !s_roots.Contains(go))
                s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return s_roots.IndexOf(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            s_behaviours.Add(mb);
        }

        internal static void QueueStart(MonoBehaviour mb)
        {
            s_startQueue.Add(mb);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void RequestScene(string name)
        {
            s_pendingScene = name;
        }

        /// <summary>Every live object of the type in the scene (active ones unless includeInactive), and loaded ScriptableObjects.</summary>
        public static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (ScriptableObject so in s_scriptableObjects.ToArray())
                    if (so != null && type.IsInstanceOfType(so))
                        yield return so;
            }
            foreach (GameObject root in s_roots.ToArray())
                foreach (Object o in FindIn(root, type, includeInactive))
                    yield return o;
        }

        static IEnumerable<Object> FindIn(GameObject go, Type type, bool includeInactive)
        {
            if (go.m_destroyed || (!includeInactive && !go.m_activeSelf))
                yield break;
            if (type.IsInstanceOfType(go))
                yield return go;
            foreach (Component c in go.m_components.ToArray())
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    yield return c;
            foreach (Transform child in go.m_transform.m_children.ToArray())
                foreach (Object o in FindIn(child.m_gameObject, type, includeInactive))
                    yield return o;
        }

        public static string PathOf(Transform t)
        {
            string p = t.gameObject.name;
            for (Transform q = t.m_parent; q != null; q = q.m_parent)
                p = q.gameObject.name + "/" + p;
            return p;
        }

        /// <summary>
        /// An object by its path from a root ("Root/Child"); failing that, the first object (in
        /// hierarchy order) whose path ends with the given one.
        /// </summary>
        public static Transform FindPath(string path, bool includeInactive)
        {
            path = path.Trim('/');
            foreach (GameObject root in s_roots.ToArray())
            {
                if (root.m_destroyed || (!includeInactive && !root.m_activeSelf))
                    continue;
                string first = path.Split('/')[0];
                if (root.name != first)
                    continue;
                Transform t = first.Length == path.Length ? root.m_transform : root.m_transform.Find(path.Substring(first.Length + 1));
                if (t != null && (includeInactive || t.gameObject.activeInHierarchy))
                    return t;
            }
            foreach (GameObject root in s_roots.ToArray())
            {
                Transform t = FindSuffix(root.m_transform, path, includeInactive);
                if (t != null)
                    return t;
            }
            return null;
        }

        static Transform FindSuffix(Transform t, string path, bool includeInactive)
        {
            if (t.gameObject.m_destroyed || (!includeInactive && !t.gameObject.m_activeSelf))
                return null;
            string p = PathOf(t);
            if (p == path || p.EndsWith("/" + path, StringComparison.Ordinal))
                return t;
            foreach (Transform child in t.m_children.ToArray())
            {
                Transform found = FindSuffix(child, path, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        // ---- coroutines ----

        internal static void StartCoroutine(Coroutine c)
        {
            s_coroutines.Add(c);
            Step(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.m_owner == (object)owner && !c.m_done && which(c))
                    c.Stop();
        }

        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                if (c.m_stack.Count == 0)
                {
                    c.m_done = true;
                    break;
                }
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                    break;
                }
                if (c.m_done)
                    break;
                if (!moved)
                {
                    c.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    c.m_stack.Push((IEnumerator)y);
                    continue;
                }
                c.m_waitFor = y;
                c.m_yieldFrame = Time.frameCount;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null)
                    c.m_resumeTime = Time.time + w.m_Seconds;
                return;
            }
            s_coroutines.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_waitFor;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.m_yieldFrame)
                return false;
            if (w is WaitForSeconds)
                return Time.time >= c.m_resumeTime - 1e-4f;
            if (w is Coroutine)
                return ((Coroutine)w).m_done;
            if (w is WWW)
                ((WWW)w).Wait();
            if (w is CustomYieldInstruction)
                return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done)
                {
                    s_coroutines.Remove(c);
                    continue;
                }
                if (c.m_owner == null || !c.m_owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    s_coroutines.Remove(c);
                    continue;
                }
                if (Ready(c, endOfFrame))
                    Step(c);
            }
        }

        // ---- frames ----

        static void Call(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_started && mb.m_Enabled && mb.m_gameObject.IsLive && mb.m_gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_startQueue.ToArray())
            {
                if (mb.m_destroyed)
                {
                    s_startQueue.Remove(mb);
                    continue;
                }
                if (!mb.m_Enabled || !mb.m_gameObject.activeInHierarchy)
                    continue;
                s_startQueue.Remove(mb);
                mb.m_startQueued = false;
                mb.m_started = true;
                object r = Lifecycle.SendMessage(mb, "Start");
                if (r is IEnumerator && mb.m_gameObject.activeInHierarchy)
                    mb.StartCoroutine((IEnumerator)r);
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance();
            Touchscreen.BeginFrame();
            RunStarts();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            MonoBehaviour[] behaviours = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
                if (mb.m_update != null && Runs(mb))
                    Call(mb.m_update);
            RunCoroutines(false);
            foreach (MonoBehaviour mb in behaviours)
                if (mb.m_lateUpdate != null && Runs(mb))
                    Call(mb.m_lateUpdate);
            RunCoroutines(true);
            ProcessDestroys();
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadScene(scene);
            }
            Touchscreen.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; ++i)
                Frame();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.Max(1, Mathf.RoundToInt(seconds / Time.c_step)));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
            {
                if (d.Value > Time.time + 1e-4f)
                    continue;
                s_destroyQueue.Remove(d);
                Lifecycle.DestroyNow(d.Key);
            }
        }

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones) and builds Scenes/&lt;name&gt;.json, then runs its Awake pass.</summary>
        public static void LoadScene(string name)
        {
            string file = Path.Combine(DataPath, "Scenes", name + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + file);
                return;
            }
            foreach (GameObject root in s_roots.ToArray())
                if (!root.m_dontDestroyOnLoad)
                    Lifecycle.DestroyNow(root);
            s_destroyQueue.RemoveAll(d => d.Key == null);
            ActiveSceneName = name;
            Time.OnLevelLoaded();
            List<GameObject> built = DataLoader.BuildScene(file);
            foreach (GameObject go in built)
                Lifecycle.ActivateNew(go);
        }

        /// <summary>Destroys everything, DontDestroyOnLoad objects included, and forgets pending work: a fresh player for a test.</summary>
        public static void Reset()
        {
            // OnDestroy handlers may bring managers back (a Singleton getter); they go too.
            for (int pass = 0; pass < 10 && s_roots.Count > 0; ++pass)
                foreach (GameObject root in s_roots.ToArray())
                    Lifecycle.DestroyNow(root);
            s_roots.Clear();
            s_behaviours.Clear();
            s_startQueue.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_scriptableObjects.Clear();
            s_pendingScene = null;
            QuitRequested = false;
            Time.timeScale = 1f;
            ActiveSceneName = "";
            Touchscreen.Clear();
            Resources.ClearCache();
        }
    }
}
