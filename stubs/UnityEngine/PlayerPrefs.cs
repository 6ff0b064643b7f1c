// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, kept as a JSON file in the save folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_values = new Dictionary<string, JsonElement>();

        static string FilePath
        {
            get { return Path.Combine(Player.SavePath, "playerprefs.json"); }
        }

        internal static void Reload()
        {
            s_values = new Dictionary<string, JsonElement>();
            if (File.Exists(FilePath))
                s_values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
        }

        static void Set(string key, object value)
        {
            s_values[key] = JsonSerializer.SerializeToElement(value);
            // This stub writes the file after every set, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return s_values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return s_values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return s_values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return s_values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            s_values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_values.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values));
        }
    }
}
