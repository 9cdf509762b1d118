// Stand-in for the Unity engine: touch and key input fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity input with at most one touch and a set of held keys, both set by the host.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum DeviceOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public enum KeyCode
    {
        Space = 32,
        UpArrow = 273,
        DownArrow = 274
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static bool s_HasTouch;
        private static Touch s_Touch;
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        public static DeviceOrientation deviceOrientation
        {
            // Always Portrait here, unlike Unity, which reports the device's real orientation.
            get { return DeviceOrientation.Portrait; }
        }

        public static int touchCount
        {
            get { return s_HasTouch ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (!s_HasTouch || index != 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return s_Touch;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        internal static void SetTouch(Vector2 position, TouchPhase phase)
        {
            Touch t = new Touch();
            t.fingerId = 0;
            t.position = position;
            t.deltaPosition = s_HasTouch && phase != TouchPhase.Began ? position - s_Touch.position : Vector2.zero;
            t.deltaTime = Time.deltaTime;
            // Always 1 here; Unity counts quick successive taps.
            t.tapCount = 1;
            t.phase = phase;
            s_Touch = t;
            s_HasTouch = true;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_Keys.Add(key);
            }
            else
            {
                s_Keys.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            if (!s_HasTouch)
            {
                return;
            }
            if (s_Touch.phase == TouchPhase.Ended || s_Touch.phase == TouchPhase.Canceled)
            {
                s_HasTouch = false;
            }
            else
            {
                s_Touch.phase = TouchPhase.Stationary;
                s_Touch.deltaPosition = Vector2.zero;
            }
        }

        internal static void Clear()
        {
            s_HasTouch = false;
            s_Keys.Clear();
        }
    }
}
