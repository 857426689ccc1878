// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in persistentDataPath/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values live in memory and reach persistentDataPath/playerprefs.json only on Save, which
    /// Application.Quit also calls. Ints and floats are held as long and double, so each getter
    /// returns its default for a key stored as another type.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        // Read lazily from the file.
        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : null;
                    _values = _values ?? new Dictionary<string, object>();
                }
                return _values;
            }
        }

        // EngineLoop.Reset: forget what is in memory; the next use reads the file again.
        internal static void Forget() { _values = null; }

        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void SetFloat(string key, float value) { Values[key] = (double)value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
