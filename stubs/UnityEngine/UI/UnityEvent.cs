// Stand-in for the Unity engine: UnityEvent listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> _listeners = new List<System.Delegate>();

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        public int GetListenerCount()
        {
            return _listeners.Count;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate d in _listeners.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate d in _listeners.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
