// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Read lazily from the file (so a restarted program reads them back); written on every Set and on Save.</summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store s_store;
        private static string s_loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data
        {
            get
            {
                string path = FilePath;
                if (s_store != null && s_loadedFrom == path) return s_store;
                s_loadedFrom = path;
                s_store = null;
                if (File.Exists(path))
                {
                    try
                    {
                        s_store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
                    }
                    catch (JsonException e)
                    {
                        Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message);
                    }
                }
                s_store = s_store ?? new Store();
                s_store.ints = s_store.ints ?? new Dictionary<string, int>();
                s_store.floats = s_store.floats ?? new Dictionary<string, float>();
                s_store.strings = s_store.strings ?? new Dictionary<string, string>();
                return s_store;
            }
        }

        /// <summary>Forgets what was read (EngineLoop.Reset): the next call reads the file of the current persistentDataPath.</summary>
        internal static void DropCache()
        {
            s_store = null;
            s_loadedFrom = null;
        }

        private static void Remove(Store d, string key)
        {
            d.ints.Remove(key);
            d.floats.Remove(key);
            d.strings.Remove(key);
        }

        /// <summary>
        /// Each Set call writes the whole file straight away in this stub. Unity instead keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Store d = Data; Remove(d, key); d.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Store d = Data; Remove(d, key); d.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Store d = Data; Remove(d, key); d.strings[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.ints.ContainsKey(key) || d.floats.ContainsKey(key) || d.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key) { Remove(Data, key); Save(); }

        public static void DeleteAll()
        {
            Store d = Data;
            d.ints.Clear();
            d.floats.Clear();
            d.strings.Clear();
            Save();
        }

        public static void Save()
        {
            Store d = Data;
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(d, Formatting.Indented));
        }
    }
}
