// Stand-in for the offerwall SDK's Unity binding: installing and the scene hooks do nothing.
using System;
using UnityEngine.SceneManagement;
using TapjoyUnity.Internal.UnityCompat;

namespace Tapjoy
{
    public static class ApiBindingAndroid
    {
        public static void Install()
        {
        }
    }

    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
        {
        }

        public static void OnSceneLoaded(SceneCompat scene, int mode)
        {
        }

        public static void OnSceneUnloaded(SceneCompat scene)
        {
        }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    public class SceneCompat
    {
        /// <summary>
        /// Every argument is dropped; the binding's class keeps them as the scene's data.
        /// </summary>
        public SceneCompat(Scene scene, bool isValid, int buildIndex, string name, string path)
        {
        }
    }
}
