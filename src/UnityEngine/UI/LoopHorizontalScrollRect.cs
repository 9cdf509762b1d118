/*
 * Horizontal form of LoopScrollRect: supplies item width, maps the scroll axis to x, and adds or
 * removes items at both ends as the view moves over the content. Sizes include spacing, and a grid
 * layout, if present, must use a fixed row count.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // Item width plus spacing; a grid's cell width replaces the item's preferred width.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.x;
            }
            else
            {
                size += LayoutUtility.GetPreferredWidth(item);
            }
            return size;
        }
        protected override float GetDimension(Vector2 vector)
        {
            // Negated x; GetVector is its inverse, so GetDimension(GetVector(v)) returns v.
            return -vector.x;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(-value, 0);
        }

        protected override void Awake()
        {
            base.Awake();
			this.directionSign = 1;

            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Other grid constraints are logged as errors, but Awake still finishes.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // View reaches past the content's right edge: add items until covered or NewItemAtEnd
            // returns 0; e.g. view max 500, content max 400, width 60: add (60), 500>460 add
            // (120), 500>520 fails, stop.
            if (viewBounds.max.x > contentBounds.max.x)
            {
                float size = NewItemAtEnd();
                float totalSize = size;
                while (size > 0 && viewBounds.max.x > contentBounds.max.x + totalSize)
                {
                    size = NewItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                // Removes end items only while the content still overhangs the view by more than
                // threshold after removals, so an item is dropped only once it is well outside the
                // view.
                float size = DeleteItemAtEnd();
                float totalSize = size;
                while (size > 0 && viewBounds.max.x < contentBounds.max.x - threshold - totalSize)
                {
                    size = DeleteItemAtEnd();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }

            // Same rules mirrored at the left edge using the start items.
            if (viewBounds.min.x < contentBounds.min.x)
            {
                float size = NewItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.min.x < contentBounds.min.x - totalSize)
                {
                    size = NewItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                float size = DeleteItemAtStart();
                float totalSize = size;
                while (size > 0 && viewBounds.min.x > contentBounds.min.x + threshold + totalSize)
                {
                    size = DeleteItemAtStart();
                    totalSize += size;
                }
                if (totalSize > 0) changed = true;
            }
            // True when any item was added or removed.
            return changed;
        }
    }
}
