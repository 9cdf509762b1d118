/*
 * Lays out its children in one row or column centered on the origin, with a margin on each side
 * and a fixed gap between neighbors, and keeps a Rect of the resulting extent. Measuring and
 * placing depend on the child's runtime type (FSprite, FSpacer, NMLabel, FLabel, FButton). Nodes
 * of other types, and nodes registered through AddStaticChild, are neither measured nor moved.
 * UpdatePositions gets the extent from the Calculate helpers, then walks the children and advances
 * a cursor along the main axis. The layout setters and AddChild set a dirty flag. While the spacer
 * is on stage, HandleUpdate runs UpdatePositions on a frame where that flag is set and autoUpdate
 * is on.
 */
using System.Collections.Generic;
using UnityEngine;

public class FSpacer : FContainer
{
    /// <summary>
    /// Horizontal lays children out left to right along x. Any other value takes the vertical
    /// branch of UpdatePositions.
    /// </summary>
    protected FSpacerType _type;
    
    /// <summary>
    /// Gap between adjacent laid-out children, never before the first or after the last.
    /// </summary>
    protected float _spacing;
    /// <summary>
    /// Padding added outside the children's extent. marginLeft and marginBottom also shift where
    /// the layout cursor starts.
    /// </summary>
    protected float _marginTop;
    protected float _marginBottom;
    protected float _marginLeft;
    protected float _marginRight;
    
    /// <summary>
    /// Extent from the last UpdatePositions in local coordinates, with y as the bottom edge. The
    /// main axis is centered on 0.
    /// </summary>
    protected Rect _bounds;
    
    /// <summary>
    /// Set by the layout setters and AddChild, and cleared only by HandleUpdate after a layout run.
    /// A size change of an existing child does not set it.
    /// </summary>
    protected bool _isDirty;
    /// <summary>
    /// Exists only in debug mode. UpdatePositions resizes it to the bounds.
    /// </summary>
    protected FSprite _debugBackground;
    
    /// <summary>
    /// When false, HandleUpdate does nothing and UpdatePositions must be called directly. The dirty
    /// flag stays set in the meantime, so turning this on later lays the children out on the next
    /// update.
    /// </summary>
    protected bool _autoUpdate;
    
    /// <summary>
    /// Children left out of measuring and placing, filled by AddStaticChild. Each pass does a
    /// linear lookup in this list for every child.
    /// </summary>
    protected List<FNode> _ignoreList = new List<FNode>();
    
    /// <summary>
    /// Bounds stay at zero until the first UpdatePositions.
    /// </summary>
    public FSpacer(FSpacerType type, bool debug = false)
    {
        _type = type;
        if (debug)
        {
            // Added through AddStaticChild, so the background never takes part in the layout it
            // shows.
            AddStaticChild(_debugBackground = new FSprite("Blank"));
            // Each debug spacer gets a color from three NMRandom.Float(1) calls.
            _debugBackground.color = new Color(NMRandom.Float(1), NMRandom.Float(1), NMRandom.Float(1));
        }
    }
    
    /// <summary>
    /// width and height only seed the bounds. The next UpdatePositions overwrites them with the
    /// measured extent.
    /// </summary>
    public FSpacer(FSpacerType type, float width, float height, bool debug = false)
    {
        _type = type;
        _bounds.width = width;
        _bounds.height = height;
        if (debug)
        {
            AddStaticChild(_debugBackground = new FSprite("Blank"));
            _debugBackground.color = new Color(NMRandom.Float(1), NMRandom.Float(1), NMRandom.Float(1));
        }
    }

    public bool autoUpdate {
        get { return _autoUpdate; }
        set { _autoUpdate = value; }
    }

    /// <summary>
    /// Rect is a struct, so callers get a copy and cannot change the layout through it.
    /// </summary>
    public Rect bounds {
        get { return _bounds; }
    }

    /// <summary>
    /// The Rect's y is its bottom edge, so the top edge adds the height.
    /// </summary>
    public float top {
        get { return _bounds.y + _bounds.height; }
    }
    
    public float bottom {
        get { return _bounds.y; }
    }
    
    public float left {
        get { return _bounds.x; }
    }
    
    public float right {
        get { return _bounds.x + _bounds.width; }
    }
    
    /// <summary>
    /// Setting width or height changes only the stored bounds and does not mark the layout dirty. A
    /// later UpdatePositions replaces the value. A parent spacer reads these values, times scale,
    /// when it measures this spacer as a child.
    /// </summary>
    public virtual float width {
        get { return _bounds.width; }
        set { _bounds.width = value; }
    }
    
    public virtual float height {
        get { return _bounds.height; }
        set { _bounds.height = value; }
    }
    
    public float halfWidth {
        get { return _bounds.width * 0.5f; }
    }
    
    public float halfHeight {
        get { return _bounds.height * 0.5f; }
    }

    /// <summary>
    /// Each layout setter marks the spacer dirty even if the value is unchanged.
    /// </summary>
    public FSpacerType type {
      get { return _type; }
      set { _type = value; _isDirty = true; }
    }

    public float spacing {
      get { return _spacing; }
      set { _spacing = value; _isDirty = true; }
    }

    public float marginTop {
      get { return _marginTop; }
      set { _marginTop = value; _isDirty = true; }
    }

    public float marginBottom {
      get { return _marginBottom; }
      set { _marginBottom = value; _isDirty = true; }
    }

    public float marginLeft {
      get { return _marginLeft; }
      set { _marginLeft = value; _isDirty = true; }
    }

    public float marginRight {
      get { return _marginRight; }
      set { _marginRight = value; _isDirty = true; }
    }
    
    //*********************
    // PRIVATE BOUNDS QUERIES
    private float CalculateTotalWidth()
    {
        // Row length is the sum of child widths, one spacing per gap, and the left and right
        // margins. Example: widths 10, 20 and 30 with spacing 5 and margins 2 and 3 give 60 + 2*5
        // + 5 = 75.
        float total = 0;
        int count = 0;
        for (int n = 0; n < _childNodes.Count; ++n)
        {
            FNode node = _childNodes[n];
            if (!_ignoreList.Contains(node))
            {
                if (node is FSprite)
                {
                    FSprite child = (node as FSprite);
                    // FSprite is measured by its width property alone. Every other branch
                    // multiplies by the child's scale.
                    total += child.width;
                }
                else if (node is FSpacer)
                {
                    FSpacer child = (node as FSpacer);
                    total += child.width * child.scaleX;
                }
                else if (node is NMLabel)
                {
                    // NMLabel is tested before FLabel, so a type that matches both takes this
                    // branch.
                    NMLabel child = (node as NMLabel);
                    total += child.width * child.scaleX;
                }
                else if (node is FLabel)
                {
                    FLabel child = (node as FLabel);
                    // FLabel is measured by its textRect, and FButton by its sprite.
                    total += child.textRect.width * child.scaleX;
                }
                else if (node is FButton)
                {
                    FButton child = (node as FButton);
                    total += child.sprite.width * child.scaleX;
                }
                else
                {
                    // A type none of the branches measure is not laid out either, so it adds no gap.
                    continue;
                }
                // Only measured children are counted, so the number of gaps matches the children
                // that UpdatePositions places.
                count++;
            }
        }
        
        if (count > 0)
        {
            // n children have n - 1 gaps. With none, only the margins remain.
            total += (count - 1) * (_spacing);
        }
        total += _marginLeft;
        total += _marginRight;

        return total;
    }
    private float CalculateTotalHeight()
    {
        // Same sum along y for a column, with the top and bottom margins.
        float total = 0;
        int count = 0;
        for (int n = 0; n < _childNodes.Count; ++n)
        {
            FNode node = _childNodes[n];
            if (!_ignoreList.Contains(node))
            {
                if (node is FSprite)
                {
                    FSprite child = (node as FSprite);
                    total += child.height;
                }
                else if (node is FSpacer)
                {
                    FSpacer child = (node as FSpacer);
                    total += child.height * child.scaleY;
                }
                else if (node is NMLabel)
                {
                    NMLabel child = (node as NMLabel);
                    total += child.height * child.scaleY;
                }
                else if (node is FLabel)
                {
                    FLabel child = (node as FLabel);
                    total += child.textRect.height * child.scaleY;
                }
                else if (node is FButton)
                {
                    FButton child = (node as FButton);
                    total += child.sprite.height * child.scaleY;
                }
                else
                {
                    continue;
                }
                count++;
            }
        }
        
        if (count > 0)
        {
            total += (count - 1) * _spacing;
        }
        total += _marginTop;
        total += _marginBottom;
        
        return total;
    }    
    /// <summary>
    /// Finds the highest top edge among measured children, which gives a row its cross-axis height.
    /// Anchored types turn position into edge through the anchor: a sprite at y 0 with height 10
    /// and anchorY 0.5 has its top at 0 - 5 + 10 = 5. FSpacer and NMLabel are treated as centered,
    /// with NMLabel read from boundsY.
    /// </summary>
    private float CalculateTop()
    {
        // Starts at a sentinel so the first measured child replaces it. If nothing is measured,
        // 0 is returned.
        float total = -99999;
        for (int n = 0; n < _childNodes.Count; ++n)
        {
            FNode node = _childNodes[n];
            if (!_ignoreList.Contains(node))
            {
                if (node is FSprite)
                {
                    FSprite child = (node as FSprite);
                    total = Mathf.Max(total, child.y - (child.height * child.anchorY) + child.height);
                }
                else if (node is FSpacer)
                {
                    FSpacer child = (node as FSpacer);
                    total = Mathf.Max(total, child.y + (child.height * child.scaleY * 0.5f));
                }
                else if (node is NMLabel)
                {
                    NMLabel child = (node as NMLabel);
                    total = Mathf.Max(total, child.boundsY + (child.height * child.scaleY * 0.5f));
                }
                else if (node is FLabel)
                {
                    FLabel child = (node as FLabel);
                    total = Mathf.Max(total, child.y - (child.textRect.height * child.scaleY * child.anchorY) + (child.textRect.height * child.scaleY));
                }
                else if (node is FButton)
                {
                    FButton child = (node as FButton);
                    total = Mathf.Max(total, child.y - (child.sprite.height * child.scaleY * child.anchorY) + (child.sprite.height * child.scaleY));
                }
            }
        }
        
        return total == -99999 ? 0 : total;
    }
    /// <summary>
    /// Uses the same per-type rules for the lowest edge. The sprite above has its bottom at 0 -
    /// 0.5*10 = -5.
    /// </summary>
    private float CalculateBottom()
    {
        // Mirror of CalculateTop. 0 comes back when nothing is measured.
        float total = 99999;
        for (int n = 0; n < _childNodes.Count; ++n)
        {
            FNode node = _childNodes[n];
            if (!_ignoreList.Contains(node))
            {
                if (node is FSprite)
                {
                    FSprite child = (node as FSprite);
                    total = Mathf.Min(total, child.y - (child.anchorY * child.height));
                }
                else if (node is FSpacer)
                {
                    FSpacer child = (node as FSpacer);
                    total = Mathf.Min(total, child.y - (child.height * child.scaleY * 0.5f));
                }
                else if (node is NMLabel)
                {
                    NMLabel child = (node as NMLabel);
                    total = Mathf.Min(total, child.boundsY - (child.height * child.scaleY * 0.5f));
                }
                else if (node is FLabel)
                {
                    FLabel child = (node as FLabel);
                    total = Mathf.Min(total, child.y - (child.textRect.height * child.scaleY * child.anchorY));
                }
                else if (node is FButton)
                {
                    FButton child = (node as FButton);
                    total = Mathf.Min(total, child.y - (child.sprite.height * child.scaleY * child.anchorY));
                }
            }
        }
        
        return total == 99999 ? 0 : total;
    }    
    /// <summary>
    /// Finds the leftmost edge among measured children, which gives a column its cross-axis width.
    /// It starts at a high sentinel and returns 0 when nothing is measured. A sprite at x 20 with
    /// width 30 and anchorX 0.5 has its left edge at 5.
    /// </summary>
    private float CalculateLeft()
    {
        float total = 99999;
        for (int n = 0; n < _childNodes.Count; ++n)
        {
            FNode node = _childNodes[n];
            if (!_ignoreList.Contains(node))
            {
                if (node is FSprite)
                {
                    FSprite child = (node as FSprite);
                    total = Mathf.Min(total, child.x - (child.anchorX * child.width));
                }
                else if (node is FSpacer)
                {
                    FSpacer child = (node as FSpacer);
                    total = Mathf.Min(total, child.x - (child.width * child.scaleX * 0.5f));
                }
                else if (node is NMLabel)
                {
                    NMLabel child = (node as NMLabel);
                    total = Mathf.Min(total, child.boundsX - (child.width * child.scaleX * 0.5f));
                }
                else if (node is FLabel)
                {
                    FLabel child = (node as FLabel);
                    total = Mathf.Min(total, child.x - (child.textRect.width * child.scaleX * child.anchorX));
                }
                else if (node is FButton)
                {
                    FButton child = (node as FButton);
                    total = Mathf.Min(total, child.x - (child.sprite.width * child.scaleX * child.anchorX));
                }
            }
        }
        
        return total == 99999 ? 0 : total;
    }
    /// <summary>
    /// Mirror of CalculateLeft. The sprite above has its right edge at 20 - 15 + 30 = 35.
    /// </summary>
    private float CalculateRight()
    {
        float total = -99999;
        for (int n = 0; n < _childNodes.Count; ++n)
        {
            FNode node = _childNodes[n];
            if (!_ignoreList.Contains(node))
            {
                if (node is FSprite)
                {
                    FSprite child = (node as FSprite);
                    total = Mathf.Max(total, child.x - (child.width * child.anchorX) + child.width);
                }
                else if (node is FSpacer)
                {
                    FSpacer child = (node as FSpacer);
                    total = Mathf.Max(total, child.x + (child.width * child.scaleX * 0.5f));
                }
                else if (node is NMLabel)
                {
                    NMLabel child = (node as NMLabel);
                    total = Mathf.Max(total, child.boundsX + (child.width * child.scaleX * 0.5f));
                }
                else if (node is FLabel)
                {
                    FLabel child = (node as FLabel);
                    total = Mathf.Max(total, child.x - (child.textRect.width * child.scaleX * child.anchorX) + (child.textRect.width * child.scaleX));
                }
                else if (node is FButton)
                { 
                    FButton child = (node as FButton);
                    total = Mathf.Max(total, child.x - (child.sprite.width * child.scaleX * child.anchorX) + (child.sprite.width * child.scaleX));
                }
            }
        }
        
        return total == -99999 ? 0 : total;
    }
    
    //*********************
    // PUBLIC UPDATE CALLS
    public void UpdatePositions()
    {
        // A row sets each child's x and only measures y.
        if (_type == FSpacerType.Horizontal)
        {
            float totalWidth = CalculateTotalWidth();
            float bottom = CalculateBottom();
            // The main axis is centered on 0. The cross axis spans the children's real
            // bottom-to-top extent plus margins. Example: children spanning y -5 to 5 with a top
            // margin of 2 and a bottom margin of 1 give y -6 and height 13.
            _bounds.x = -totalWidth * 0.5f;
            _bounds.y = bottom - _marginBottom;
            _bounds.width = totalWidth;
            _bounds.height = CalculateTop() - bottom + _marginTop + _marginBottom;
            
            // The cursor starts at the left bound plus marginLeft. Each child is placed with its
            // left edge on the cursor, then the cursor moves past the child and one spacing. With
            // total 75, left margin 2, spacing 5 and widths 10, 20 and 30 at anchorX 0.5, the
            // centers land at -30.5, -10.5 and 19.5. The last right edge, 34.5, plus marginRight 3
            // meets 37.5.
            float xPos = -_bounds.width * 0.5f + _marginLeft;
            for (int n = 0; n < _childNodes.Count; ++n)
            {
                FNode node = _childNodes[n];
                if (!_ignoreList.Contains(node))
                {
                    if (node is FSprite)
                    {
                        FSprite child = (node as FSprite);
                        // Adding width*anchorX turns the left edge into the anchor position.
                        child.x = xPos + (child.width * child.anchorX);
                        xPos += child.width + _spacing; 
                    }
                    else if (node is FSpacer)
                    {
                        FSpacer child = (node as FSpacer);
                        // Spacers and NMLabels are placed as if centered on x.
                        child.x = xPos + (child.width * child.scaleX * 0.5f);
                        xPos += (child.width * child.scaleX) + _spacing; 
                    }
                    else if (node is NMLabel)
                    {
                        NMLabel child = (node as NMLabel);
                        child.x = xPos + (child.width * child.scaleX * 0.5f);
                        xPos += (child.width * child.scaleX) + _spacing; 
                    }
                    else if (node is FLabel)
                    {
                        FLabel child = (node as FLabel);
                        child.x = xPos + (child.textRect.width * child.scaleX * child.anchorX);
                        xPos += (child.textRect.width * child.scaleX) + _spacing; 
                    }
                    else if (node is FButton)
                    {
                        FButton child = (node as FButton);
                        child.x = xPos + (child.sprite.width * child.scaleX * child.anchorX);
                        xPos += (child.sprite.width * child.scaleX) + _spacing; 
                    }
                }
            }
        }
        else
        {
            // A column (any type other than Horizontal) mirrors the row case: y is centered on the
            // origin and set per child, and x is only measured.
            float left = CalculateLeft();
            float totalHeight = CalculateTotalHeight();
            _bounds.x = left - _marginLeft;
            _bounds.y = -totalHeight * 0.5f;
            _bounds.width = CalculateRight() - left + _marginLeft + _marginRight;
            _bounds.height = totalHeight;
            
            // The cursor starts at the bottom bound plus marginBottom.
            float yPos = -_bounds.height * 0.5f + _marginBottom;
            // Children are walked from last to first, bottom up, so the first child added ends up
            // on top.
            for (int n = _childNodes.Count-1; n >= 0; --n)
            {
                FNode node = _childNodes[n];
                if (!_ignoreList.Contains(node))
                {
                    if (node is FSprite)
                    {
                        FSprite child = (node as FSprite);
                        child.y = yPos + (child.height * child.anchorY);
                        yPos += child.height + _spacing; 
                    }
                    else if (node is FSpacer)
                    {
                        FSpacer child = (node as FSpacer);
                        child.y = yPos + (child.height * child.scaleY * 0.5f);
                        yPos += (child.height * child.scaleY) + _spacing; 
                    }
                    else if (node is NMLabel)
                    {
                        NMLabel child = (node as NMLabel);
                        child.y = yPos + (child.height * child.scaleY * 0.5f);
                        yPos += (child.height * child.scaleY) + _spacing; 
                    }
                    else if (node is FLabel)
                    {
                        FLabel child = (node as FLabel);
                        child.y = yPos + (child.textRect.height * child.scaleY * child.anchorY);
                        yPos += (child.textRect.height * child.scaleY) + _spacing; 
                    }
                    else if (node is FButton)
                    {
                        FButton child = (node as FButton);
                        child.y = yPos + (child.sprite.height * child.scaleY * child.anchorY);
                        yPos += (child.sprite.height * child.scaleY) + _spacing; 
                    }
                }
            }
        }
        
        // Only the debug background's size follows the bounds. Its position is not changed here.
        if (_debugBackground != null)
        {
            _debugBackground.width = _bounds.width;
            _debugBackground.height = _bounds.height;
        }
    }
    
    //*********************
    // PUBLIC UPDATE CALLS
    override public void HandleAddedToStage()
    {
        // HandleUpdate gets per-frame calls only while the spacer is on stage. Off stage the
        // layout is not refreshed automatically.
        base.HandleAddedToStage();
        ListenForUpdate(HandleUpdate);
    }

    override public void HandleRemovedFromStage()
    {
        // The listener is removed before the base handler runs, the reverse of the order used when
        // added.
        RemoveListenForUpdate();
        base.HandleRemovedFromStage();
    }
    
    /// <summary>
    /// Declared without override, so it hides the base AddChild. Only calls made through an
    /// FSpacer-typed reference mark the layout dirty.
    /// </summary>
    public void AddChild(FNode childNode)
    {
        _isDirty = true;
        base.AddChild (childNode);
    }
    
    public void AddStaticChild(FNode childNode)
    {
        // The node goes into the ignore list before it is added. The dirty flag is left alone
        // because static children do not affect the layout.
        _ignoreList.Add (childNode);
        base.AddChild (childNode);
    }
    
    //*********************
    // PUBLIC VIRTUAL UPDATE
    public virtual void HandleUpdate()
    {
        if (_isDirty && _autoUpdate) //don't do any work if nothing has changed
        {
            UpdatePositions();
            _isDirty = false; //reset dirty flag - flushing changes
        }
    }
}
