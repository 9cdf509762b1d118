/*
 * Reports no system language and returns the full screen, origin 0,0, as the safe area.
 */
using UnityEngine;

public class JalneRenExternal : MonoBehaviour
{
    public JalneRenExternal()
    {
    }

    public static string GetSystemLanguage()
    {
        return string.Empty;
    }

    // Safe area

    public static Rect GetSafeArea()
    {
        float x = 0;
        float y = 0;
        float width = Screen.width;
        float height = Screen.height;

        return new Rect(x, y, width, height);
    }
}
