using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zensano
{
    // Loads prefabs from Resources. Pooled objects come from ResourcePool; "single" resources are
    // one shared object per path. isAsync is accepted but every load completes at once: the
    // callback runs before the call returns.
    public static class ResourceManager
    {
        private static readonly Dictionary<string, Object> singles = new Dictionary<string, Object>();

        public static void LoadResource<T>(string path, bool isAsync, Action<T> callback) where T : Object
        {
            GameObject instance = ResourcePool.Take(path);
            if (null == instance)
            {
                Debug.LogError("ResourceManager.LoadResource: not found " + path);
                return;
            }
            if (null != callback)
            {
                callback(instance as T);
            }
        }

        // destroy: true destroys the object instead of returning it to its pool.
        public static void RemoveResource(string path, bool destroy, GameObject instance)
        {
            if (destroy)
            {
                Object.Destroy(instance);
                return;
            }
            ResourcePool.Return(path, instance);
        }

        // The callback gets the prefab template, or null when the path has no prefab (it is still
        // called, so a caller counting finished loads goes on).
        public static void LoadPermanentPoolResource<T>(string path, bool isAsync, int count = 1, bool overwrite = false, Action<T> callback = null) where T : Object
        {
            if (!ResourcePool.SetPermanentCount(path, count, overwrite))
            {
                Debug.LogError("ResourceManager.LoadPermanentPoolResource: not found " + path);
            }
            if (null != callback)
            {
                callback(ResourcePool.GetTemplate(path) as T);
            }
        }

        // A GameObject is instantiated once and handed out again until RemoveResourceSingle; other
        // assets (materials) are handed out as loaded.
        public static void LoadResourceSingle<T>(string path, bool isAsync, Action<T> callback) where T : Object
        {
            Object res;
            if (!singles.TryGetValue(path, out res) || null == res)
            {
                T asset = Resources.Load<T>(path);
                if (null == asset)
                {
                    Debug.LogError("ResourceManager.LoadResourceSingle: not found " + path);
                    return;
                }
                res = asset;
                GameObject template = asset as GameObject;
                if (null != template)
                {
                    GameObject instance = Object.Instantiate(template);
                    instance.name = template.name;
                    instance.SetActive(true);
                    foreach (PrefabNode node in instance.GetComponents<PrefabNode>())
                    {
                        node.OnLoad();
                    }
                    res = instance;
                }
                singles[path] = res;
            }
            if (null != callback)
            {
                callback(res as T);
            }
        }

        public static void RemoveResourceSingle(string path)
        {
            Object res;
            if (!singles.TryGetValue(path, out res))
            {
                return;
            }
            singles.Remove(path);
            GameObject instance = res as GameObject;
            if (null != instance)
            {
                foreach (PrefabNode node in instance.GetComponents<PrefabNode>())
                {
                    node.OnRemove();
                }
                Object.Destroy(instance);
            }
        }
    }
}
