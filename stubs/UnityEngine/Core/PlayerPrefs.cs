// Stand-in for the Unity engine: PlayerPrefs kept in memory and in playerprefs.json in the save folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // Only strings are set by the game, so only strings are kept (under "string" in the file).
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(FilePath))["string"]
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        /// <summary>
        /// Values reach playerprefs.json only when Save is called, whereas Unity also writes them
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            Dictionary<string, Dictionary<string, string>> file = new Dictionary<string, Dictionary<string, string>> { { "string", Values } };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Clear()
        {
            s_Values = null;
        }
    }
}
