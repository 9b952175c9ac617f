// Stand-in for UnityEngine.PlayerPrefs (Unity engine): ints, floats and strings kept in a file under
// Application.persistentDataPath, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = File.Exists(loadedFrom)
                    ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom)) ?? new Dictionary<string, string[]>()
                    : new Dictionary<string, string[]>();
                return values;
            }
        }

        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            // The file is rewritten on every Set in this stub; Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        static string Get(string key, string type)
        {
            return Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { var v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { var v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
