// Stand-in for the Unity engine: time, logging, screen and application state.
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_TimeScale = 1f;
        private static float s_LevelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - s_LevelLoadTime; }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
            time += deltaTime;
            // realtimeSinceStartup grows only by the step passed to Advance, not by wall-clock
            // time as it does in Unity.
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void LevelLoaded()
        {
            s_LevelLoadTime = time;
        }

        internal static void Clear()
        {
            deltaTime = unscaledDeltaTime = smoothDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
            s_TimeScale = 1f;
            s_LevelLoadTime = 0f;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace == null ? "" : " at " + exception.StackTrace.Split('\n')[0].Trim().Replace("at ", "");
            Log("Exception: " + exception.GetType().Name + ": " + exception.Message + where);
        }
    }

    public enum TextAlignment
    {
        Left,
        Center
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }

        static Screen()
        {
            Clear();
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }

        internal static void Clear()
        {
            width = 750;
            height = 1334;
        }
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public static class Application
    {
        /// <summary>
        /// isEditor, productName, version and systemLanguage are fixed values here, where Unity
        /// reports the running build's settings and the device language.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string productName { get { return "Game"; } }
        public static string version { get { return "1.0"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                return string.IsNullOrEmpty(dir) ? System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "save") : dir;
            }
        }

        public static void OpenURL(string url)
        {
            // OpenURL only logs the address, where Unity opens it.
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
