// Stand-in for the Unity engine: immediate-mode GUI; nothing is drawn, a button answers true once when the host clicked its label.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            // Gives back the scroll position unchanged because nothing scrolls here, whereas Unity
            // returns the position after the user scrolled.
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }
    }

    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Space(float pixels)
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return EngineHost.pendingGuiClicks.Remove(text);
        }

        public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
        {
            // Gives back the text as passed in, whereas Unity returns it as the user edited it.
            return text;
        }

        public static GUILayoutOption MaxWidth(float maxWidth)
        {
            return new GUILayoutOption();
        }
    }
}
