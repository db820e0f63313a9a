// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in PlayerPrefs.json in the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JValue> s_values;
        private static string s_loadedFrom;

        private static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "PlayerPrefs.json"); } }

        private static Dictionary<string, JValue> Values
        {
            get
            {
                if (s_values == null || s_loadedFrom != FilePath)
                {
                    s_loadedFrom = FilePath;
                    s_values = new Dictionary<string, JValue>();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(FilePath)))
                        {
                            s_values[pair.Key] = (JValue)pair.Value;
                        }
                    }
                }
                return s_values;
            }
        }

        private static void Set(string key, JValue value)
        {
            Values[key] = value;
            // Every set and delete writes the file at once. Unity keeps changes in memory until
            // Save or quit.
            Save();
        }

        private static JValue Get(string key, JTokenType type)
        {
            JValue v;
            return Values.TryGetValue(key, out v) && v.Type == type ? v : null;
        }

        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JValue v = Get(key, JTokenType.Integer);
            return v != null ? v.Value<int>() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JValue v = Get(key, JTokenType.Float);
            return v != null ? v.Value<float>() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JValue v = Get(key, JTokenType.String);
            return v != null ? v.Value<string>() : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void Save()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, JValue> pair in Values)
            {
                o[pair.Key] = pair.Value;
            }
            Directory.CreateDirectory(EngineHost.DataFolder);
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }
    }
}
