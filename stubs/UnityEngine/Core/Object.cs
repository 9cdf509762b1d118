// Stand-in for the Unity engine: the base object (destroyed-equals-null, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;
        private int m_Id = ++s_NextId;
        private string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null ? (c.gameObject != null ? c.gameObject.name : "") : m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null)
                {
                    if (c.gameObject != null)
                    {
                        c.gameObject.name = value;
                    }
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        private static bool IsDead(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(b, null))
            {
                return a.m_Destroyed;
            }
            if (ReferenceEquals(a, null))
            {
                return b.m_Destroyed;
            }
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsDead(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsDead(obj))
            {
                return;
            }
            Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>
        /// A component or a child object here marks its whole root hierarchy to be kept, whereas
        /// Unity applies DontDestroyOnLoad only to root objects and only warns for anything else.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.m_DontDestroy = true;
            }
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsDead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // Anything other than a GameObject or component is copied with MemberwiseClone, so
                // reference fields such as arrays stay shared with the original, unlike Unity,
                // which copies the object's serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Id = ++s_NextId;
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            GameObject source = go != null ? go : comp.gameObject;
            Dictionary<Object, Object> map = Cloner.Clone(source, parent, instantiateInWorldSpace);
            return map[original];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }
    }
}
