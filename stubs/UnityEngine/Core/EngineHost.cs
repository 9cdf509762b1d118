// Stand-in for the Unity engine: the host API that drives the player loop, and scene loading.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static void Frame(float deltaTime)
        {
            Engine.Frame(deltaTime);
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            Input.SetTouch(position, phase);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetPaused(bool paused)
        {
            Engine.SendToAll(Message.OnApplicationPause, paused);
            Engine.SendToAll(Message.OnApplicationFocus, !paused);
        }

        public static void Quit()
        {
            Engine.SendToAll(Message.OnApplicationQuit, null);
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            Engine.Reset();
            ClearHostClicks();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only single mode exists here; Unity also has Additive.
        /// </summary>
        Single
    }

    public struct Scene
    {
        internal int m_Handle;
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }

        public string path
        {
            // The path is built from the name under a fixed folder, unlike Unity, which reports
            // the scene asset's real path.
            get { return m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity"; }
        }

        public int buildIndex
        {
            // Counts by registration order here, not by the scene's place in Unity's build
            // settings.
            get { return m_Handle - 1; }
        }

        public bool IsValid()
        {
            return m_Handle > 0;
        }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> s_Builders = new List<KeyValuePair<string, Action>>();
        private static Scene s_Active;
        private static string s_Pending;

        public static event Action<Scene, Scene> activeSceneChanged;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount
        {
            get { return s_Active.IsValid() ? 1 : 0; }
        }

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static Scene GetSceneAt(int index)
        {
            if (index != 0 || !s_Active.IsValid())
            {
                throw new ArgumentException("Invalid scene index " + index);
            }
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            if (s_Builders.FindIndex(delegate(KeyValuePair<string, Action> b) { return b.Key == sceneName; }) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            s_Pending = sceneName;
        }

        internal static void Register(string name, Action build)
        {
            s_Builders.RemoveAll(delegate(KeyValuePair<string, Action> b) { return b.Key == name; });
            s_Builders.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static void RunPendingLoad()
        {
            if (s_Pending == null)
            {
                return;
            }
            string sceneName = s_Pending;
            s_Pending = null;
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.m_DontDestroy)
                {
                    Engine.DestroyNow(root);
                }
            }
            Scene old = s_Active;
            if (old.IsValid() && sceneUnloaded != null)
            {
                sceneUnloaded(old);
            }
            int index = s_Builders.FindIndex(delegate(KeyValuePair<string, Action> b) { return b.Key == sceneName; });
            s_Active = new Scene { m_Handle = index + 1, m_Name = sceneName };
            Time.LevelLoaded();
            s_Builders[index].Value();
            if (activeSceneChanged != null)
            {
                activeSceneChanged(old, s_Active);
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(s_Active, LoadSceneMode.Single);
            }
        }

        internal static void Clear()
        {
            s_Builders.Clear();
            s_Active = new Scene();
            s_Pending = null;
            activeSceneChanged = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
