// Stand-in for the Unity engine: PlayerPrefs kept in memory and in playerprefs.json in the save folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        {
                            Read(doc.RootElement, "int");
                            Read(doc.RootElement, "float");
                            Read(doc.RootElement, "string");
                        }
                    }
                }
                return s_Values;
            }
        }

        private static void Read(JsonElement root, string kind)
        {
            JsonElement group;
            if (!root.TryGetProperty(kind, out group))
            {
                return;
            }
            foreach (JsonProperty p in group.EnumerateObject())
            {
                if (kind == "int")
                {
                    s_Values[p.Name] = p.Value.GetInt32();
                }
                else if (kind == "float")
                {
                    s_Values[p.Name] = p.Value.GetSingle();
                }
                else
                {
                    s_Values[p.Name] = p.Value.GetString();
                }
            }
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return Get(key, "");
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            Dictionary<string, Dictionary<string, object>> groups = new Dictionary<string, Dictionary<string, object>>();
            groups["int"] = new Dictionary<string, object>();
            groups["float"] = new Dictionary<string, object>();
            groups["string"] = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                groups[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(groups, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Clear()
        {
            s_Values = null;
        }
    }
}
