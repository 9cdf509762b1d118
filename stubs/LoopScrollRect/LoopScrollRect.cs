// Stand-in for the LoopScrollRect package: a list of cells cloned from a template, reused, and filled through a registered callback.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        public RectTransform content;
        public GameObject cellTemplate;
        public int totalCount;

        protected GridLayoutGroup m_GridLayout;
        protected float contentSpacing;
        protected float threshold = 100f;
        protected int directionSign;
        protected int itemTypeStart;
        protected int itemTypeEnd;

        private readonly List<RectTransform> _cells = new List<RectTransform>();
        private readonly Stack<GameObject> _pool = new Stack<GameObject>();
        private Action<Transform, int> _initCallback;
        private float _contentLength;
        private bool _prepared;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            base.Awake();
            Prepare();
        }

        // Callers may fill the list before Awake (the screen's parent still inactive).
        private void Prepare()
        {
            if (_prepared)
            {
                return;
            }
            _prepared = true;
            if (content == null)
            {
                content = GetComponent<RectTransform>();
            }
            if (cellTemplate != null)
            {
                cellTemplate.SetActive(false);
            }
            m_GridLayout = content.GetComponent<GridLayoutGroup>();
            contentSpacing = m_GridLayout != null ? Mathf.Abs(GetDimension(m_GridLayout.spacing)) : 0f;
        }

        public void RegisterInitCallback(Action<Transform, int> callback)
        {
            _initCallback = callback;
        }

        public void ClearCells()
        {
            Prepare();
            while (_cells.Count > 0)
            {
                DeleteItemAtEnd();
            }
            itemTypeStart = itemTypeEnd = 0;
            _contentLength = 0f;
        }

        public void RefillCells()
        {
            ClearCells();
            FillView();
        }

        public void RefreshCells()
        {
            Prepare();
            while (itemTypeEnd > totalCount && _cells.Count > 0)
            {
                DeleteItemAtEnd();
            }
            for (int i = 0; i < _cells.Count; i++)
            {
                InitCell(_cells[i], itemTypeStart + i);
            }
            FillView();
        }

        // No real layout: the view is taken as endless along the scroll axis, so every index in
        // [0, totalCount) is in view and gets a cell; content runs from the start edge (0) towards
        // the end (negative dimension), and the subclass's UpdateItems adds cells until it covers the view.
        private void FillView()
        {
            int count;
            do
            {
                count = _cells.Count;
                UpdateItems(AxisBounds(1e6f), AxisBounds(_contentLength));
            }
            while (_cells.Count != count);
        }

        private Bounds AxisBounds(float length)
        {
            Bounds bounds = new Bounds(GetVector(0f), Vector3.zero);
            bounds.Encapsulate(GetVector(-length));
            return bounds;
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0)
            {
                return 0f;
            }
            itemTypeStart--;
            RectTransform cell = MakeCell(itemTypeStart);
            cell.SetAsFirstSibling();
            _cells.Insert(0, cell);
            return Grow(cell, 1f);
        }

        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount)
            {
                return 0f;
            }
            RectTransform cell = MakeCell(itemTypeEnd);
            itemTypeEnd++;
            cell.SetAsLastSibling();
            _cells.Add(cell);
            return Grow(cell, 1f);
        }

        protected float DeleteItemAtStart()
        {
            if (_cells.Count == 0)
            {
                return 0f;
            }
            RectTransform cell = _cells[0];
            _cells.RemoveAt(0);
            itemTypeStart++;
            return Recycle(cell);
        }

        protected float DeleteItemAtEnd()
        {
            if (_cells.Count == 0)
            {
                return 0f;
            }
            RectTransform cell = _cells[_cells.Count - 1];
            _cells.RemoveAt(_cells.Count - 1);
            itemTypeEnd--;
            return Recycle(cell);
        }

        private RectTransform MakeCell(int index)
        {
            GameObject go = _pool.Count > 0 ? _pool.Pop() : Instantiate(Template(), content);
            go.transform.SetParent(content, false);
            go.SetActive(true);
            RectTransform cell = go.GetComponent<RectTransform>();
            InitCell(cell, index);
            return cell;
        }

        // The template stays hidden; with none set, cells are blank objects.
        private GameObject Template()
        {
            if (cellTemplate == null)
            {
                cellTemplate = new GameObject("Cell");
                cellTemplate.transform.SetParent(transform, false);
            }
            cellTemplate.SetActive(false);
            return cellTemplate;
        }

        private void InitCell(RectTransform cell, int index)
        {
            if (_initCallback != null)
            {
                _initCallback(cell, index);
            }
        }

        private float Recycle(RectTransform cell)
        {
            cell.gameObject.SetActive(false);
            _pool.Push(cell.gameObject);
            return Grow(cell, -1f);
        }

        private float Grow(RectTransform cell, float sign)
        {
            float size = GetSize(cell);
            _contentLength += sign * size;
            return size;
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // Without a grid the stub measures a cell by its current rect height, where the
            // package asks LayoutUtility for the preferred height. With a grid, each cell here
            // adds a whole row's height even when the grid puts several cells in one row. The
            // package instead fills a row at a time.
            return contentSpacing + (m_GridLayout != null ? m_GridLayout.cellSize.y : item.rect.height);
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0f, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
        }

        // Mirrors LoopHorizontalScrollRect on the y axis: the start is at the top, the end below it.
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            int before = itemTypeEnd - itemTypeStart;
            if (viewBounds.min.y < contentBounds.min.y)
            {
                float total = 0f, size;
                do
                {
                    size = NewItemAtEnd();
                    total += size;
                }
                while (size > 0f && viewBounds.min.y < contentBounds.min.y - total);
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                float total = 0f, size;
                do
                {
                    size = DeleteItemAtEnd();
                    total += size;
                }
                while (size > 0f && viewBounds.min.y > contentBounds.min.y + threshold + total);
            }
            if (viewBounds.max.y > contentBounds.max.y)
            {
                float total = 0f, size;
                do
                {
                    size = NewItemAtStart();
                    total += size;
                }
                while (size > 0f && viewBounds.max.y > contentBounds.max.y + total);
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float total = 0f, size;
                do
                {
                    size = DeleteItemAtStart();
                    total += size;
                }
                while (size > 0f && viewBounds.max.y < contentBounds.max.y - threshold - total);
            }
            return itemTypeEnd - itemTypeStart != before;
        }
    }
}
