// Stand-in for the Unity engine: UnityEngine.Resources. Load(path) reads src/Resources/<path>.json
// (a prefab or a ScriptableObject asset) or another file of that name (a TextAsset); with neither,
// a blank object: a prefab carrying the component whose class is named like the last path
// segment (or a blank asset of that ScriptableObject class), or an empty GameObject.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            s_cache.Clear();
        }

        static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        public static Object Load(string path)
        {
            path = Normalize(path);
            Object o;
            if (s_cache.TryGetValue(path, out o) && o != null)
                return o;
            o = LoadFile(path);
            s_cache[path] = o;
            return o;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            if (o == null || systemTypeInstance.IsInstanceOfType(o))
                return o;
            GameObject go = o as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return go.GetComponent(systemTypeInstance);
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object LoadFile(string path)
        {
            string full = Path.Combine(Player.DataPath, path);
            string name = Path.GetFileName(path);
            if (File.Exists(full + ".json"))
                return DataLoader.LoadAsset(full + ".json", name);
            string dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir, name + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(f) != name)
                        continue;
                    // Any file other than the .json one becomes a TextAsset of its text here, so
                    // an image or sound file under Resources loads as text, whereas Unity imports
                    // those as textures or audio clips.
                    TextAsset t = new TextAsset(File.ReadAllText(f));
                    t.name = name;
                    return t;
                }
            }
            // Where Unity's Load gives null for a path with no asset, here Load(path) gives null
            // only when a .json file names a class that is not a ScriptableObject, so a misspelt
            // path still yields an object.
            Type type = DataLoader.TypeByName(name);
            if (type != null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                return DataLoader.BlankAsset(type, name);
            if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type))
                return DataLoader.BlankPrefab(type, name);
            return DataLoader.BlankPrefab(null, name);
        }

        /// <summary>Every asset in that folder and the folders under it, in name order.</summary>
        public static Object[] LoadAll(string path)
        {
            path = Normalize(path);
            string dir = Path.Combine(Player.DataPath, path);
            List<Object> found = new List<Object>();
            if (!Directory.Exists(dir))
                return found.ToArray();
            List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string f in files)
            {
                string rel = Path.GetRelativePath(Player.DataPath, f).Replace('\\', '/');
                string noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                Object o = Load(noExt);
                if (o != null)
                    found.Add(o);
            }
            return found.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in LoadAll(path))
            {
                T t = o as T;
                if (t == null && o is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
                    t = ((GameObject)o).GetComponent(typeof(T)) as T;
                if (t != null)
                    found.Add(t);
            }
            return found.ToArray();
        }
    }
}
