// Stand-in for Unity's engine: PlayerPrefs, kept in playerprefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Typed key-value preferences. The file is read on first access and written by Save(); the file
    /// holds <c>{"int": {...}, "float": {...}, "string": {...}}</c>.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";

        private static Dictionary<string, Dictionary<string, JsonElement>> _values;

        private static Dictionary<string, JsonElement> Table(string kind)
        {
            if (_values == null)
            {
                string file = Path.Combine(Application.persistentDataPath, FileName);
                _values = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(file))
                    : new Dictionary<string, Dictionary<string, JsonElement>>();
            }
            if (!_values.TryGetValue(kind, out Dictionary<string, JsonElement> table))
                _values[kind] = table = new Dictionary<string, JsonElement>();
            return table;
        }

        private static void Set<T>(string kind, string key, T value)
        {
            DeleteKey(key);
            Table(kind)[key] = JsonSerializer.SerializeToElement(value);
        }

        public static bool HasKey(string key) =>
            Table("int").ContainsKey(key) || Table("float").ContainsKey(key) || Table("string").ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            Table("int").TryGetValue(key, out JsonElement v) ? v.GetInt32() : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Table("float").TryGetValue(key, out JsonElement v) ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Table("string").TryGetValue(key, out JsonElement v) ? v.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Set("int", key, value);

        public static void SetFloat(string key, float value) => Set("float", key, value);

        public static void SetString(string key, string value) => Set("string", key, value ?? "");

        public static void DeleteKey(string key)
        {
            Table("int").Remove(key);
            Table("float").Remove(key);
            Table("string").Remove(key);
        }

        public static void DeleteAll()
        {
            Table("int");
            _values.Clear();
        }

        /// <summary>
        /// Nothing else writes the file, while Unity also writes preferences to disk on its own
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            Table("int");
            File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(_values));
        }

        /// <summary>Drops the values in memory so the next access reads the file again.</summary>
        internal static void Unload() => _values = null;
    }
}
