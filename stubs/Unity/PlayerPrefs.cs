// Stand-in for the Unity engine's PlayerPrefs: written for this project, not the engine's code.
// Values live in one JSON file (FilePath; default $PRIVELIO_SAVE or save/playerprefs.json), loaded on first use and written by Save().
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_json = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        static string s_path;
        static Store s_store;

        public static string FilePath
        {
            get => s_path ??= Environment.GetEnvironmentVariable("PRIVELIO_SAVE") is string env && env != ""
                ? env : Path.Combine(Directory.GetCurrentDirectory(), "save", "playerprefs.json");
            set { s_path = value; s_store = null; }
        }

        static Store Data
        {
            get
            {
                if (s_store != null) return s_store;
                s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_json) ?? new Store() : new Store();
                return s_store;
            }
        }

        static void Remove(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }

        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        // A missing key gives the default; a null default gives "" (the engine's marshalling never hands back null).
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out var v) ? v : defaultValue ?? "";
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static void DeleteKey(string key) => Remove(key);

        /// <summary>
        /// Only this call writes the file. Unity also writes its preferences to disk when the
        /// application quits, even if Save is never called.
        /// </summary>
        public static void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, s_json));
        }
    }
}
