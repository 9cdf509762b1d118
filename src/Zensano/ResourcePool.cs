using System.Collections.Generic;
using UnityEngine;

namespace Zensano
{
    // Idle instances per prefab path. The permanent pool keeps the number of instances asked for
    // (its members go back to it when removed); other returned instances wait in the cache pool.
    // Idle instances are inactive under one DontDestroyOnLoad root, so they survive scene loads.
    public static class ResourcePool
    {
        private class Pool
        {
            public GameObject template;
            public List<GameObject> cache = new List<GameObject>();
            public List<GameObject> permanent = new List<GameObject>();
            public HashSet<GameObject> members = new HashSet<GameObject>();
            public int permanentCount;
        }

        private static readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();
        private static GameObject root;

        public static int GetCountFromCachePool(string path)
        {
            Pool pool = Find(path);
            return null == pool ? 0 : pool.cache.Count;
        }

        public static int GetCountFromPermanentPool(string path)
        {
            Pool pool = Find(path);
            return null == pool ? 0 : pool.permanent.Count;
        }

        public static int GetPermanentCount(string path)
        {
            Pool pool = Find(path);
            return null == pool ? 0 : pool.permanentCount;
        }

        internal static GameObject GetTemplate(string path)
        {
            return Get(path).template;
        }

        // Hands out an active instance: a permanent one first, then a cached one, else a new one.
        // Null when the path has no prefab.
        internal static GameObject Take(string path)
        {
            Pool pool = Get(path);
            GameObject instance = Pop(pool.permanent);
            if (null == instance)
            {
                instance = Pop(pool.cache);
            }
            if (null == instance)
            {
                if (null == pool.template)
                {
                    return null;
                }
                instance = NewInstance(pool);
            }
            instance.SetActive(true);
            foreach (PrefabNode node in instance.GetComponents<PrefabNode>())
            {
                node.OnLoad();
            }
            return instance;
        }

        internal static void Return(string path, GameObject instance)
        {
            if (null == instance)
            {
                return;
            }
            Pool pool = Get(path);
            if (pool.permanent.Contains(instance) || pool.cache.Contains(instance))
            {
                return;
            }
            foreach (PrefabNode node in instance.GetComponents<PrefabNode>())
            {
                node.OnRemove();
            }
            instance.SetActive(false);
            instance.transform.SetParent(Root, false);
            // A member beyond a lowered permanent count becomes an ordinary cached instance.
            if (pool.members.Contains(instance) && pool.members.Count > pool.permanentCount)
            {
                pool.members.Remove(instance);
            }
            if (pool.members.Contains(instance))
            {
                pool.permanent.Add(instance);
            }
            else
            {
                pool.cache.Add(instance);
            }
        }

        // overwrite sets the permanent count to count (it may shrink); otherwise the count only
        // grows. Growing takes cached instances first, then instantiates; shrinking destroys idle
        // members, and members in use leave the permanent pool when they are returned.
        internal static bool SetPermanentCount(string path, int count, bool overwrite)
        {
            Pool pool = Get(path);
            if (null == pool.template)
            {
                return false;
            }
            count = Mathf.Max(0, count);
            pool.permanentCount = overwrite ? count : Mathf.Max(pool.permanentCount, count);
            while (pool.members.Count < pool.permanentCount)
            {
                GameObject instance = Pop(pool.cache);
                if (null == instance)
                {
                    instance = NewInstance(pool);
                    instance.SetActive(false);
                }
                pool.members.Add(instance);
                pool.permanent.Add(instance);
            }
            while (pool.members.Count > pool.permanentCount && pool.permanent.Count > 0)
            {
                GameObject instance = Pop(pool.permanent);
                pool.members.Remove(instance);
                Object.Destroy(instance);
            }
            return true;
        }

        private static Transform Root
        {
            get
            {
                if (null == root)
                {
                    root = new GameObject("ResourcePool");
                    Object.DontDestroyOnLoad(root);
                }
                return root.transform;
            }
        }

        private static Pool Find(string path)
        {
            Pool pool;
            if (!pools.TryGetValue(path, out pool))
            {
                return null;
            }
            // Instances destroyed by someone else (or by an engine reset) are forgotten.
            pool.cache.RemoveAll(o => null == o);
            pool.permanent.RemoveAll(o => null == o);
            pool.members.RemoveWhere(o => null == o);
            return pool;
        }

        private static Pool Get(string path)
        {
            Pool pool = Find(path);
            if (null == pool)
            {
                pool = new Pool();
                pools[path] = pool;
            }
            if (null == pool.template)
            {
                pool.template = Resources.Load<GameObject>(path);
            }
            return pool;
        }

        private static GameObject NewInstance(Pool pool)
        {
            GameObject instance = Object.Instantiate(pool.template);
            instance.name = pool.template.name;
            instance.transform.SetParent(Root, false);
            return instance;
        }

        private static GameObject Pop(List<GameObject> list)
        {
            if (list.Count == 0)
            {
                return null;
            }
            GameObject instance = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return instance;
        }
    }
}
