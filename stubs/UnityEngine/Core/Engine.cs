// Stand-in for the Unity engine: the player loop (messages, activation, destruction, frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's player loop: the host calls Frame with a delta it chooses, and each frame
    /// runs in a fixed order through Start, Update, coroutines, LateUpdate, OnGUI, delayed destroys
    /// and a pending scene load, with each MonoBehaviour's message methods found by reflection.
    /// </summary>
    internal enum Message
    {
        Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy,
        OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnGUI, Count
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<Type, MethodInfo[]> s_Messages = new Dictionary<Type, MethodInfo[]>();

        private static MethodInfo[] MessagesOf(Type type)
        {
            MethodInfo[] found;
            if (s_Messages.TryGetValue(type, out found))
            {
                return found;
            }
            found = new MethodInfo[(int)Message.Count];
            for (int m = 0; m < found.Length; m++)
            {
                string name = ((Message)m).ToString();
                int args = m == (int)Message.OnApplicationPause || m == (int)Message.OnApplicationFocus ? 1 : 0;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found[m] == null; t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        ParameterInfo[] ps = mi.GetParameters();
                        if (mi.Name == name && ps.Length == args && (args == 0 || ps[0].ParameterType == typeof(bool)))
                        {
                            found[m] = mi;
                            break;
                        }
                    }
                }
            }
            s_Messages[type] = found;
            return found;
        }

        internal static void Send(Component c, Message m, params object[] args)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            MethodInfo mi = MessagesOf(c.GetType())[(int)m];
            if (mi == null)
            {
                return;
            }
            try
            {
                object result = mi.Invoke(c, args.Length == 0 ? null : args);
                if (result is IEnumerator && c.m_GameObject.activeInHierarchy)
                {
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                AddTree(root.transform, all);
            }
            return all;
        }

        private static void AddTree(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform c in t.m_Children)
            {
                AddTree(c, all);
            }
        }

        internal static void Activate(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, Message.Awake);
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.m_Enabled && !b.m_EnabledState && !b.m_Destroyed && c.m_GameObject.activeInHierarchy)
            {
                b.m_EnabledState = true;
                Send(c, Message.OnEnable);
            }
        }

        private static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                Send(c, Message.OnDisable);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was)
            {
                return;
            }
            if (now)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go, true);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Activate(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go, bool top)
        {
            if (!top && !go.m_Active)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Deactivate(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DeactivateTree(child.gameObject, false);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    DeactivateTree(go, true);
                }
                List<GameObject> tree = new List<GameObject>();
                AddTree(go.transform, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        Deactivate(c);
                        if (c.m_Awoken && !c.m_Destroyed)
                        {
                            Send(c, Message.OnDestroy);
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                    }
                    g.m_Destroyed = true;
                }
                Transform p = go.transform.m_Parent;
                if (p != null)
                {
                    p.m_Children.Remove(go.transform);
                }
                roots.Remove(go);
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not allowed.");
                    return;
                }
                Deactivate(comp);
                if (comp.m_Awoken)
                {
                    Send(comp, Message.OnDestroy);
                }
                comp.m_Destroyed = true;
                if (comp.m_GameObject != null)
                {
                    comp.m_GameObject.m_Components.Remove(comp);
                }
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_Enabled)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        private static void Broadcast(Message m, bool startedOnly, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Destroyed && mb.isActiveAndEnabled && (!startedOnly || mb.m_Started))
                {
                    Send(mb, m, args);
                }
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (!mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed && mb.isActiveAndEnabled)
                    {
                        mb.m_Started = true;
                        any = true;
                        Send(mb, Message.Start);
                        // As at start-up, each script hears once that the app has the focus.
                        Send(mb, Message.OnApplicationFocus, true);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Owner.m_Destroyed)
                {
                    co.Stop();
                }
                if (co.Ready())
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(delegate(Coroutine co) { return co.m_Done; });
        }

        private static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = pendingDestroy.FindAll(delegate(KeyValuePair<Object, float> p) { return p.Value <= Time.time; });
            pendingDestroy.RemoveAll(delegate(KeyValuePair<Object, float> p) { return p.Value <= Time.time; });
            foreach (KeyValuePair<Object, float> p in due)
            {
                if (!p.Key.m_Destroyed)
                {
                    DestroyNow(p.Key);
                }
            }
        }

        internal static void Frame(float deltaTime)
        {
            // Time moves only by the delta the host passes, not by a real clock as in Unity.
            Time.Advance(deltaTime);
            RunStarts();
            Broadcast(Message.Update, true);
            RunCoroutines();
            Broadcast(Message.LateUpdate, true);
            // OnGUI is sent once per frame here, whereas Unity calls it at least twice per frame,
            // for the layout and repaint events, plus once per input event.
            Broadcast(Message.OnGUI, true);
            // A click on a label that no OnGUI drew this frame falls on nothing.
            EngineHost.ClearHostClicks();
            RunDestroys();
            SceneManager.RunPendingLoad();
            RemoteSettings.Fetch();
            Input.EndFrame();
        }

        internal static void SendToAll(Message m, object arg)
        {
            foreach (GameObject go in AllSceneObjects())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour && c.m_Awoken && !c.m_Destroyed && go.activeInHierarchy)
                    {
                        if (arg == null)
                        {
                            Send(c, m);
                        }
                        else
                        {
                            Send(c, m, arg);
                        }
                    }
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            Resources.Clear();
            SceneManager.Clear();
            Time.Clear();
            Input.Clear();
            PlayerPrefs.Clear();
            RemoteSettings.Clear();
        }
    }
}
