// Stand-in for Unity's PlayerPrefs: typed key/value settings kept in a JSON file under the persistent
// data folder (written on every change, as a clean quit would leave it).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store _store;
        private static readonly object _lock = new object();

        private static string FilePath
        {
            get { return Path.Combine(Engine.DataPath, "persistent", "playerprefs.json"); }
        }

        private static Store Data
        {
            get
            {
                if (_store == null) { Reload(); }
                return _store;
            }
        }

        internal static void Reload()
        {
            lock (_lock)
            {
                _store = new Store();
                try
                {
                    if (File.Exists(FilePath))
                    {
                        _store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message);
                    _store = new Store();
                }
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
            }
        }

        private static void Remove(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Data.Floats[key] = value;
            // Each change is written to disk at once; Unity keeps changes in memory until Save or
            // a clean quit.
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.Strings[key] = value ?? "";
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Data.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Data.Floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Data.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            lock (_lock) { _store = new Store(); }
            Save();
        }
    }
}
