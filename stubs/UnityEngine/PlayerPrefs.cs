// Stand-in for the Unity engine's PlayerPrefs: typed key/value pairs kept in the file PlayerPrefs.json in
// Application.persistentDataPath (written on every change, read again when that folder changes).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads the pairs lazily on first access and keeps them in memory until Unload. Each set or
    /// delete rewrites the whole file at once, whereas Unity writes to disk only on
    /// PlayerPrefs.Save or on quit.
    /// </summary>
    public static class PlayerPrefs
    {
        // key -> [kind ("int", "float" or "string"), value as text]
        static Dictionary<string, string[]> sPrefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (sPrefs == null)
                {
                    string f = FilePath;
                    sPrefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(f)) : null;
                    sPrefs = sPrefs ?? new Dictionary<string, string[]>();
                }
                return sPrefs;
            }
        }
        internal static void Unload() { sPrefs = null; }

        static void Set(string key, string kind, string value) { Prefs[key] = new[] { kind, value }; Write(); }
        static string Get(string key, string kind) => Prefs.TryGetValue(key, out var v) && v[0] == kind ? v[1] : null;

        public static void SetString(string key, string value) => Set(key, "string", value ?? string.Empty);
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
        public static string GetString(string key) => GetString(key, string.Empty);
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Write(); }
        public static void DeleteAll() { Prefs.Clear(); Write(); }
        static void Write() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
    }
}
