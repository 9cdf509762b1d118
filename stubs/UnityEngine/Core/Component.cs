// Stand-in for the Unity engine: components, behaviours, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity components, behaviours and coroutines. A coroutine is stepped once inside
    /// StartCoroutine, then once per frame from the engine loop.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject != null ? m_GameObject.transform : null; }
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_EnabledState;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (value && m_Awoken && !m_EnabledState && m_GameObject != null && m_GameObject.activeInHierarchy)
                {
                    m_EnabledState = true;
                    Engine.Send(this, Message.OnEnable);
                }
                else if (!value && m_EnabledState)
                {
                    m_EnabledState = false;
                    Engine.Send(this, Message.OnDisable);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
            {
                co.Stop();
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        internal int m_YieldFrame;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (m_Done)
            {
                return false;
            }
            if (m_WaitFor != null)
            {
                return m_WaitFor.m_Done;
            }
            return Time.frameCount > m_YieldFrame;
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || m_Done)
            {
                Stop();
                return;
            }
            object current = m_Routine.Current;
            m_YieldFrame = Time.frameCount;
            // A yielded object that is neither a Coroutine nor an IEnumerator resumes the routine
            // on the next frame, whatever it is, whereas Unity honours instructions such as
            // WaitForSeconds or WaitForEndOfFrame.
            m_WaitFor = current as Coroutine;
            if (current is IEnumerator)
            {
                m_WaitFor = m_Owner.StartCoroutine((IEnumerator)current);
            }
        }
    }
}
