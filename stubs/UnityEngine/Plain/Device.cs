// Stand-in for the Unity engine: device info, vibration, screenshots and Unity Analytics (calls are logged), and remote settings read from a file.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("ScreenCapture.CaptureScreenshot: " + filename);
        }
    }

    // The remote values are those of remote-settings.json in the save folder (one JSON object)
    // when it is there; Updated is raised once, on the first frame that has a listener, as after
    // the service's fetch. A key that is absent answers its default.
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        private static Dictionary<string, JsonElement> s_Values = new Dictionary<string, JsonElement>();
        private static bool s_Fetched;

        internal static void Fetch()
        {
            if (s_Fetched || Updated == null)
            {
                return;
            }
            s_Fetched = true;
            string path = Path.Combine(Application.persistentDataPath, "remote-settings.json");
            if (File.Exists(path))
            {
                s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
            }
            Updated();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            JsonElement value;
            return s_Values.TryGetValue(key, out value) ? value.Deserialize<T>() : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }

        internal static void Clear()
        {
            Updated = null;
            s_Values = new Dictionary<string, JsonElement>();
            s_Fetched = false;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder sb = new StringBuilder("Analytics.CustomEvent: " + customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> kv in eventData)
                {
                    sb.Append(' ').Append(kv.Key).Append('=').Append(kv.Value);
                }
            }
            Debug.Log(sb.ToString());
        }
    }
}
