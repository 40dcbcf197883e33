// Stand-in for Unity's PlayerPrefs: keys and values kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Load()
        {
            return System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, object>();
        }

        static void Set(string key, object value)
        {
            var prefs = Load();
            prefs[key] = value;
            // Every set rewrites the file at once and every get reads it again, where Unity keeps
            // prefs in memory until Save or quit.
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(prefs));
        }

        public static bool HasKey(string key) { return Load().ContainsKey(key); }

        public static string GetString(string key, string defaultValue = "") { return Load().TryGetValue(key, out object v) ? v.ToString() : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) { return Load().TryGetValue(key, out object v) ? System.Convert.ToInt32(v) : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
    }
}
