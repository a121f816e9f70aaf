// Stand-in for the Unity engine: PlayerPrefs, kept as JSON in <Application.persistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // Each key holds [type, value] with type "s", "i" or "f"; the file is written on every change, read on first use
    // and again after EngineHost.Reset.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string[]> _prefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Unload()
        {
            _prefs = null;
        }

        private static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (_prefs == null)
                {
                    _prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return _prefs;
            }
        }

        private static string Get(string key, string type)
        {
            string[] entry;
            return Prefs.TryGetValue(key, out entry) && entry[0] == type ? entry[1] : null;
        }

        /// <summary>
        /// Every Set, and DeleteKey and DeleteAll too, writes the file at once; Unity keeps changes
        /// in memory until Save or application quit.
        /// </summary>
        private static void Set(string key, string type, string value)
        {
            Prefs[key] = new string[] { type, value };
            Save();
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "i");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "f");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Prefs.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }
}
