using UnityEngine;
using UnityEngine.SceneManagement;
using TapjoyUnity;
using Tapjoy;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        private static bool initialized = false;

        void Awake()
        {
            if (!initialized)
            {
                initialized = true;
                ApiBindingAndroid.Install();
#if UNITY_2018_4_OR_NEWER
                SceneManager.activeSceneChanged += delegate (Scene oldScene, Scene newScene)
                {
                    UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                };
                SceneManager.sceneLoaded += delegate (Scene scene, LoadSceneMode mode)
                {
                    UnityDependency.OnSceneLoaded(Wrap(scene), (int) mode);
                };
                SceneManager.sceneUnloaded += delegate (Scene scene)
                {
                    UnityDependency.OnSceneUnloaded(Wrap(scene));
                };
                UnityDependency.sceneCount = delegate () { return SceneManager.sceneCount; };
                UnityDependency.GetActiveScene = delegate ()
                {
                    return Wrap(SceneManager.GetActiveScene());
                };
                UnityDependency.GetSceneAt = delegate (int index)
                {
                    return Wrap(SceneManager.GetSceneAt(index));
                };
                UnityDependency.ToJson = delegate (object obj) { return JsonUtility.ToJson(obj); };
#endif
            }
        }

#if UNITY_2018_4_OR_NEWER
        private static Internal.UnityCompat.SceneCompat Wrap(Scene scene)
        {
            return new Internal.UnityCompat.SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
#endif
    }
}
