// Stand-in for the Unity engine: PlayerPrefs, kept in EngineSettings.DataDir/PlayerPrefs.json. Renders nothing.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _prefs;
        private static string _file;

        /// <summary>The values, read again when DataDir changed.</summary>
        private static Dictionary<string, object> Prefs
        {
            get
            {
                string file = Path.Combine(EngineSettings.DataDir, "PlayerPrefs.json");
                if (_prefs == null || file != _file)
                {
                    _file = file;
                    _prefs = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return _prefs;
            }
        }

        internal static void Forget() => _prefs = null;

        /// <summary>
        /// Each Set writes the JSON file at once, while Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out object v) && (v is int || v is long) ? System.Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Prefs.TryGetValue(key, out object v) && (v is float || v is double) ? System.Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void Save()
        {
            string json = JsonConvert.SerializeObject(Prefs);
            Directory.CreateDirectory(EngineSettings.DataDir);
            File.WriteAllText(_file, json);
        }
    }
}
