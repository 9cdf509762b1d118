// Stand-in for the Unity engine: device info, vibration, screenshots, remote settings and Unity Analytics; calls are logged.
using System.Collections.Generic;
using System.Text;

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

    // No remote values are ever fetched, so every getter answers its default.
    public static class RemoteSettings
    {
        public static bool GetBool(string key, bool defaultValue) { return defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return defaultValue; }
        public static int GetInt(string key, int defaultValue) { return defaultValue; }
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
