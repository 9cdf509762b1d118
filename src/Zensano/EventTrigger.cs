using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zensano
{
    // Click hook on a UI object: onClick gets the object when a pointer click reaches it.
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public delegate void VoidDelegate(GameObject go);

        public VoidDelegate onClick;

        public static EventTrigger Get(GameObject go)
        {
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            if (null == trigger)
            {
                trigger = go.AddComponent<EventTrigger>();
            }
            return trigger;
        }

        // Hooks the object's Button (added when missing), so the click follows its interactable
        // state.
        public static void AddClickByButton(GameObject go, VoidDelegate callback)
        {
            Button button = go.GetComponent<Button>();
            if (null == button)
            {
                button = go.AddComponent<Button>();
            }
            button.onClick.AddListener(() => callback(go));
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (null != onClick)
            {
                onClick(gameObject);
            }
        }
    }
}
