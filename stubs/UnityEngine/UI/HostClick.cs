// Stand-in for the Unity engine: the host's clicks on uGUI objects and on IMGUI buttons.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static readonly List<string> pendingGuiClicks = new List<string>();

        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogWarning("EngineHost.Click: " + (go == null ? "null" : go.name) + " is not active");
                return;
            }
            PointerEventData data = new PointerEventData(EventSystems.EventSystem.current);
            foreach (Component c in go.GetComponents<Component>())
            {
                IPointerClickHandler handler = c as IPointerClickHandler;
                if (handler == null)
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled)
                {
                    continue;
                }
                handler.OnPointerClick(data);
            }
        }

        public static void ClickGuiButton(string label)
        {
            pendingGuiClicks.Add(label);
        }

        internal static void ClearHostClicks()
        {
            pendingGuiClicks.Clear();
        }
    }
}
