// Stand-in for the Unity engine: UnityEvent listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> _listeners = new List<System.Delegate>();

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate d in _listeners.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }
}
