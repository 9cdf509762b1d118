using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Zensano
{
    // Named events: every handler registered under a name gets the trigger's parameter.
    public static class UserEventManager
    {
        private static readonly Dictionary<string, Action<object>> events = new Dictionary<string, Action<object>>();

        public static void RegisterEvent(string name, Action<object> handler)
        {
            Action<object> handlers;
            events.TryGetValue(name, out handlers);
            events[name] = handlers + handler;
        }

        // Removes every handler of the event.
        public static void UnRegisterEvent(string name)
        {
            events.Remove(name);
        }

        public static void TriggerEvent(string name, object param = null)
        {
            Action<object> handlers;
            if (!events.TryGetValue(name, out handlers) || null == handlers)
            {
                return;
            }
            foreach (Action<object> handler in handlers.GetInvocationList())
            {
                // A handler whose component has been destroyed (its scene is gone) is dropped.
                Object target = handler.Target as Object;
                if (!ReferenceEquals(target, null) && null == target)
                {
                    Action<object> current;
                    if (events.TryGetValue(name, out current))
                    {
                        events[name] = current - handler;
                    }
                    continue;
                }
                handler(param);
            }
        }
    }
}
