// Stands in for UnityEngine.PlayerPrefs: saved in a JSON file (environment variable PLAYERPREFS_FILE, default
// playerprefs.json in the current directory), read on first use and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Data s_data;
        static string s_path;

        static Data D
        {
            get
            {
                if (s_data != null) return s_data;
                s_path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(s_path)) s_path = "playerprefs.json";
                s_data = File.Exists(s_path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(s_path)) : new Data();
                return s_data;
            }
        }

        static void Set<T>(Dictionary<string, T> dict, string key, T value)
        {
            Remove(key);
            dict[key] = value;
            // Each change goes to disk at once, unlike Unity, which writes on PlayerPrefs.Save or
            // when the application quits.
            Save();
        }

        static void Remove(string key) { D.ints.Remove(key); D.strings.Remove(key); }

        public static void SetInt(string key, int value) => Set(D.ints, key, value);
        public static void SetString(string key, string value) => Set(D.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => D.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => D.ints.ContainsKey(key) || D.strings.ContainsKey(key);
        public static void DeleteAll() { D.ints.Clear(); D.strings.Clear(); Save(); }

        static void Save()
        {
            string json = JsonSerializer.Serialize(D, new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(s_path, json);
        }

        /// <summary>Forgets what was read, so the next use reads PLAYERPREFS_FILE and its file again.</summary>
        internal static void Reload() { s_data = null; s_path = null; }
    }
}
