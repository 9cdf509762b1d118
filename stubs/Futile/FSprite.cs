// Stand-in for the Futile 2D framework: sprites (plain, sliced, wiped and radially wiped); nothing is drawn.
using UnityEngine;

// Sizes come from the placeholder atlas elements.
public class FSprite : FFacetNode
{
    protected FAtlasElement _element;
    protected Color _color = Futile.white;
    protected Color _alphaColor = Futile.white;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Vector2[] _localVertices = new Vector2[4];
    protected Rect _localRect;
    protected Rect _textureRect;
    protected bool _isMeshDirty;

    protected FSprite()
    {
    }

    public FSprite(string elementName)
    {
        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), 1);
        _isAlphaDirty = true;
        UpdateLocalVertices();
    }

    protected void Init(FFacetType facetType, FAtlasElement element, int numberOfFacetsNeeded)
    {
        _element = element;
        Init(facetType, element.atlas, numberOfFacetsNeeded);
    }

    // localRect is the element's full source size around the anchor; textureRect the trimmed
    // part of it (sourceRect, measured from the top left). Vertices: top left, top right, bottom
    // right, bottom left.
    virtual public void UpdateLocalVertices()
    {
        Vector2 size = _element.sourceSize;
        Rect source = _element.sourceRect;
        _localRect = new Rect(-_anchorX * size.x, -_anchorY * size.y, size.x, size.y);
        _textureRect = new Rect(_localRect.x + source.x, _localRect.y + size.y - source.yMax, source.width, source.height);
        SetLocalVertices(_textureRect);
    }

    protected void SetLocalVertices(Rect rect)
    {
        if (_localVertices == null || _localVertices.Length < 4) _localVertices = new Vector2[4];
        _localVertices[0].Set(rect.xMin, rect.yMax);
        _localVertices[1].Set(rect.xMax, rect.yMax);
        _localVertices[2].Set(rect.xMax, rect.yMin);
        _localVertices[3].Set(rect.xMin, rect.yMin);
        _isMeshDirty = true;
    }

    internal Rect localRect { get { return _localRect; } }

    public FAtlasElement element
    {
        get { return _element; }
        set
        {
            _element = value;
            UpdateLocalVertices();
        }
    }

    public void SetElementByName(string elementName)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }

    public Color color
    {
        get { return _color; }
        set
        {
            _color = value;
            _isAlphaDirty = true;
        }
    }

    public float anchorX
    {
        get { return _anchorX; }
        set { _anchorX = value; UpdateLocalVertices(); }
    }

    public float anchorY
    {
        get { return _anchorY; }
        set { _anchorY = value; UpdateLocalVertices(); }
    }

    // Width and height include the scale; setting them sets the scale.
    virtual public float width
    {
        get { return _scaleX * _textureRect.width; }
        set { scaleX = value / _textureRect.width; }
    }

    virtual public float height
    {
        get { return _scaleY * _textureRect.height; }
        set { scaleY = value / _textureRect.height; }
    }

    override public void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        bool wasMatrixDirty = _isMatrixDirty;
        bool wasAlphaDirty = _isAlphaDirty;
        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
        if (shouldUpdateDepth) UpdateFacets();
        if (wasMatrixDirty || shouldForceDirty || shouldUpdateDepth) _isMeshDirty = true;
        if (wasAlphaDirty || shouldForceDirty)
        {
            _isMeshDirty = true;
            _alphaColor = _color;
            _alphaColor.a *= _concatenatedAlpha;
        }
        if (_isMeshDirty) PopulateRenderLayer();
    }

    override public void PopulateRenderLayer()
    {
        if (_isOnStage && _firstFacetIndex != -1) _isMeshDirty = false;
    }
}

// A sprite of a given width and height (its own size, apart from the scale), cut into nine
// parts by the insets.
public class FSliceSprite : FSprite
{
    private float _width;
    private float _height;

    public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
    {
        _width = width;
        _height = height;
        Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), 9);
        _isAlphaDirty = true;
        UpdateLocalVertices();
    }

    override public void UpdateLocalVertices()
    {
        _localRect = new Rect(-_anchorX * _width, -_anchorY * _height, _width, _height);
        _textureRect = _localRect;
        SetLocalVertices(_localRect);
    }

    override public float width
    {
        get { return _width; }
        set { _width = value; UpdateLocalVertices(); }
    }

    override public float height
    {
        get { return _height; }
        set { _height = value; UpdateLocalVertices(); }
    }
}

// A sprite with a part wiped away from the left and from the top (amounts 0..1).
public class FWipeSprite : FSprite
{
    private float _wipeLeftAmount;
    private float _wipeTopAmount;

    public FWipeSprite(string elementName) : base(elementName)
    {
    }

    public float wipeLeftAmount
    {
        get { return _wipeLeftAmount; }
        set { _wipeLeftAmount = Mathf.Clamp01(value); _isMeshDirty = true; }
    }

    public float wipeTopAmount
    {
        get { return _wipeTopAmount; }
        set { _wipeTopAmount = Mathf.Clamp01(value); _isMeshDirty = true; }
    }
}

// A sprite shown as a pie slice of percentage (0..1) from baseAngle.
public class FRadialWipeSprite : FSprite
{
    private float _percentage;

    public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName)
    {
        _percentage = Mathf.Clamp01(percentage);
    }

    public float percentage
    {
        get { return _percentage; }
        set { _percentage = Mathf.Clamp01(value); _isMeshDirty = true; }
    }
}
