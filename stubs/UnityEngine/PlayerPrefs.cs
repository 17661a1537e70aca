// Stand-in for Unity's PlayerPrefs (UnityEngine): saved settings, kept in a file under Application.persistentDataPath
// when Save is called, as Unity writes them to disk.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each key holds its kind ("int" or "string") and its value as text.
        static Dictionary<string, string[]> values = new Dictionary<string, string[]>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        // Reads the file of the current persistent folder (EngineHost.Reset).
        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }

        static string Get(string key, string kind)
        {
            string[] v;
            return values.TryGetValue(key, out v) && v[0] == kind ? v[1] : null;
        }
        static void Set(string key, string kind, string value) { values[key] = new[] { kind, value }; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, "string", value); }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
    }
}
