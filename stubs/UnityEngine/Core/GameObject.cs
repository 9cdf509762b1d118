// Stand-in for the Unity engine: game objects, their components and activation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity game objects, which hold components and a parent chain that decides whether
    /// they are active, and which pass activation changes to the engine loop.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal RectTransform m_Transform;
        internal bool m_Active = true;
        internal bool m_Template;
        internal bool m_DontDestroy;
        internal int m_PlaceholderDepth;
        internal bool m_Blank;

        public bool placeholderBacked;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            m_Template = template;
            // Every object gets a RectTransform here, whereas Unity gives objects outside UI a
            // plain Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Transform.m_Awoken = true;
            m_Components.Add(m_Transform);
            if (!template)
            {
                Engine.roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_Active || m_Destroyed)
                {
                    return false;
                }
                Transform p = m_Transform.m_Parent;
                return p == null ? !m_Template : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores SetActive here, while in Unity using a destroyed
            // object throws.
            if (m_Active == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return m_Transform;
            }
            Component c = AddComponentInternal(componentType);
            if (placeholderBacked)
            {
                Placeholders.Fill(c);
            }
            if (activeInHierarchy)
            {
                Engine.Activate(c);
            }
            return c;
        }

        internal Component AddComponentInternal(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // A blank placeholder stands for a scene object that isn't there: it has the component asked for.
            if (m_Blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // Unity's GetComponent never adds a component; it returns null when none matches.
                return AddComponent(type);
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(this, list, false, false);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, list, true, includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in go.m_Transform.m_Children)
                {
                    Collect(child.gameObject, list, true, includeInactive);
                }
            }
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            int first = rooted ? 1 : 0;
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (go.name != parts[first] || !go.activeInHierarchy || (rooted && go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                Transform t = go.m_Transform;
                for (int i = first + 1; i < parts.Length && t != null; i++)
                {
                    t = t.FindChild(parts[i]);
                }
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
