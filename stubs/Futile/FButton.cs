// Stand-in for the Futile 2D framework: a button made of one sprite.
using System;
using UnityEngine;

// While on a stage it is a single-touch target: a touch that begins on its sprite (grown by
// expansionAmount on each side) presses it, and the touch's end releases it inside or outside.
public class FButton : FContainer, FSingleTouchableInterface
{
    protected FSprite _sprite;
    protected FAtlasElement _upElement;
    protected FAtlasElement _downElement;
    protected Color _upColor = Futile.white;
    protected Color _downColor = Futile.white;
    protected bool _isTouchDown;
    protected bool _hasColors;

    public object data;
    public float expansionAmount = 10f;

    public event Action<FButton> SignalPress;
    public event Action<FButton> SignalRelease;
    public event Action<FButton> SignalReleaseOutside;

    public FButton(string upElementName, string downElementName = null)
    {
        _upElement = Futile.atlasManager.GetElementWithName(upElementName);
        _downElement = downElementName == null ? _upElement : Futile.atlasManager.GetElementWithName(downElementName);
        _sprite = new FSprite(upElementName);
        AddChild(_sprite);
    }

    public FSprite sprite { get { return _sprite; } }

    public float anchorX { get { return _sprite.anchorX; } set { _sprite.anchorX = value; } }
    public float anchorY { get { return _sprite.anchorY; } set { _sprite.anchorY = value; } }

    public void SetColors(Color upColor, Color downColor)
    {
        _upColor = upColor;
        _downColor = downColor;
        _hasColors = true;
        _sprite.color = _isTouchDown ? _downColor : _upColor;
    }

    override public void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        EnableSingleTouch();
    }

    override public void HandleRemovedFromStage()
    {
        DisableSingleTouch();
        _isTouchDown = false;
        base.HandleRemovedFromStage();
    }

    // The sprite's rectangle in the button's space (the sprite's own rotation is ignored).
    protected bool IsTouchInside(FTouch touch)
    {
        Vector2 p = GlobalToLocal(touch.position);
        Rect r = _sprite.localRect;
        float x0 = _sprite.x + r.xMin * _sprite.scaleX;
        float x1 = _sprite.x + r.xMax * _sprite.scaleX;
        float y0 = _sprite.y + r.yMin * _sprite.scaleY;
        float y1 = _sprite.y + r.yMax * _sprite.scaleY;
        return p.x >= Mathf.Min(x0, x1) - expansionAmount && p.x <= Mathf.Max(x0, x1) + expansionAmount
            && p.y >= Mathf.Min(y0, y1) - expansionAmount && p.y <= Mathf.Max(y0, y1) + expansionAmount;
    }

    // The sprite's element and colour change only if a down element or colours were given.
    private void ShowDown(bool down)
    {
        _isTouchDown = down;
        if (_downElement != _upElement) _sprite.element = down ? _downElement : _upElement;
        if (_hasColors) _sprite.color = down ? _downColor : _upColor;
    }

    virtual public bool HandleSingleTouchBegan(FTouch touch)
    {
        if (!IsTouchInside(touch)) return false;
        ShowDown(true);
        if (SignalPress != null) SignalPress(this);
        return true;
    }

    virtual public void HandleSingleTouchMoved(FTouch touch)
    {
        ShowDown(IsTouchInside(touch));
    }

    virtual public void HandleSingleTouchEnded(FTouch touch)
    {
        ShowDown(false);
        if (IsTouchInside(touch))
        {
            if (SignalRelease != null) SignalRelease(this);
        }
        else if (SignalReleaseOutside != null)
        {
            SignalReleaseOutside(this);
        }
    }

    virtual public void HandleSingleTouchCanceled(FTouch touch)
    {
        ShowDown(false);
        if (SignalReleaseOutside != null) SignalReleaseOutside(this);
    }
}
