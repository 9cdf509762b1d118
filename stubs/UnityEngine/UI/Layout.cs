// Stand-in for the Unity engine: uGUI canvas scaler and layout components (settings only, no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedRowCount = 2
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            return rect.rect.width;
        }
    }
}
