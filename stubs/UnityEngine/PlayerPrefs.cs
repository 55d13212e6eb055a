// Stand-in for Unity's PlayerPrefs: key/value settings kept in a JSON file (UNITY_PLAYERPREFS, else persistentDataPath/playerprefs.json), written on Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Entry
        {
            public string Kind { get; set; }
            public string Value { get; set; }
        }

        private static Dictionary<string, Entry> entries;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
                return Path.Combine(Application.persistentDataPath, "playerprefs.json");
            }
        }

        private static Dictionary<string, Entry> Entries
        {
            get
            {
                if (entries == null)
                {
                    entries = new Dictionary<string, Entry>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        try
                        {
                            Dictionary<string, Entry> loaded = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path));
                            if (loaded != null)
                            {
                                entries = loaded;
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs file " + path + " could not be read: " + e.Message);
                        }
                    }
                }
                return entries;
            }
        }

        private static void Set(string key, string kind, string value)
        {
            Entries[key] = new Entry { Kind = kind, Value = value };
        }

        private static Entry Get(string key, string kind)
        {
            Entry entry;
            if (Entries.TryGetValue(key, out entry) && entry.Kind == kind)
            {
                return entry;
            }
            return null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            Entry entry = Get(key, "int");
            return entry == null ? defaultValue : int.Parse(entry.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            Entry entry = Get(key, "float");
            return entry == null ? defaultValue : float.Parse(entry.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? "");
        }

        public static string GetString(string key, string defaultValue)
        {
            Entry entry = Get(key, "string");
            return entry == null ? defaultValue : entry.Value;
        }

        public static void DeleteKey(string key)
        {
            Entries.Remove(key);
        }

        /// <summary>
        /// This class writes the file only when Save is called. Unity also writes the preferences
        /// to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            string path = FilePath;
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, JsonSerializer.Serialize(Entries, new JsonSerializerOptions { WriteIndented = true }));
        }

        // Forgets what was loaded, so the next use reads the file again (a new process, as UnityHost.Reset makes it).
        internal static void Unload()
        {
            entries = null;
        }

        internal static bool Loaded
        {
            get { return entries != null; }
        }
    }
}
