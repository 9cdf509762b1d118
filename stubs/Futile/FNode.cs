// Stand-in for the Futile 2D framework: FNode, the scene-graph node, and its 2D matrix FMatrix.
using System;
using UnityEngine;

// Coordinates: Futile points, origin at the screen centre, y up, rotation in degrees clockwise;
// one point is Futile.displayScale screen pixels. "Global" is that screen-centred space (a stage's
// own x, y, scale and rotation are part of the path to it). Screen pixels, as Unity's Input gives
// them, have their origin at the bottom left.
public class FNode
{
    protected float _x;
    protected float _y;
    protected float _scaleX = 1f;
    protected float _scaleY = 1f;
    protected float _rotation;
    protected float _alpha = 1f;
    protected bool _isVisible = true;
    protected FContainer _container;
    protected FStage _stage;
    protected bool _isOnStage;
    protected bool _isMatrixDirty = true;
    protected bool _isAlphaDirty = true;
    protected FMatrix _matrix = new FMatrix();
    protected FMatrix _concatenatedMatrix = new FMatrix();
    protected float _concatenatedAlpha = 1f;
    internal int _touchDepth = -1;
    private bool _foreverHide;

    public event Action onAddToParent;
    public event Action onRemoveFromParent;

    public float x { get { return _x; } set { _x = value; _isMatrixDirty = true; } }
    public float y { get { return _y; } set { _y = value; _isMatrixDirty = true; } }
    public float scaleX { get { return _scaleX; } set { _scaleX = value; _isMatrixDirty = true; } }
    public float scaleY { get { return _scaleY; } set { _scaleY = value; _isMatrixDirty = true; } }
    public float scale { get { return _scaleX; } set { _scaleX = _scaleY = value; _isMatrixDirty = true; } }
    public float rotation { get { return _rotation; } set { _rotation = value; _isMatrixDirty = true; } }
    public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); _isAlphaDirty = true; } }

    public bool isVisible
    {
        get { return _isVisible; }
        set { if (_isVisible != value) { _isVisible = value; _isAlphaDirty = true; } }
    }

    // The project's addition: a node hidden for good from drawing and from touches; isVisible is
    // left as it is (the 3D objects that follow the node read it).
    public bool foreverHide
    {
        get { return _foreverHide; }
        set { if (_foreverHide != value) { _foreverHide = value; _isAlphaDirty = true; } }
    }

    public FContainer container { get { return _container; } }
    public FContainer fx { get { return _container; } }
    public FStage stage { get { return _stage; } }
    public bool isOnStage { get { return _isOnStage; } }
    public int touchPriority { get { return _touchDepth; } }

    public Vector2 GetPosition()
    {
        return new Vector2(_x, _y);
    }

    public void RemoveFromContainer()
    {
        if (_container != null) _container.RemoveChild(this);
    }

    public void MoveToFront()
    {
        if (_container != null) _container.PlaceChild(this, -1);
    }

    public void MoveToBack()
    {
        if (_container != null) _container.PlaceChild(this, 0);
    }

    public void MoveInFrontOfOtherNode(FNode otherNode)
    {
        if (_container != null && otherNode._container == _container) _container.PlaceNextTo(this, otherNode, true);
    }

    public void MoveBehindOtherNode(FNode otherNode)
    {
        if (_container != null && otherNode._container == _container) _container.PlaceNextTo(this, otherNode, false);
    }

    // Container membership. The container calls these once fx/container is set (or cleared).
    internal void HandleAddedToContainer()
    {
        OnAdded();
        if (onAddToParent != null) onAddToParent();
    }

    virtual public void HandleRemovedFromContainer()
    {
        OnRemoved();
        if (onRemoveFromParent != null) onRemoveFromParent();
    }

    virtual public void OnAdded()
    {
    }

    virtual public void OnRemoved()
    {
    }

    internal void SetContainer(FContainer container)
    {
        _container = container;
    }

    internal void SetStage(FStage stage)
    {
        _stage = stage;
    }

    virtual public void HandleAddedToStage()
    {
        _isOnStage = true;
        _isMatrixDirty = true;
        _isAlphaDirty = true;
    }

    virtual public void HandleRemovedFromStage()
    {
        _isOnStage = false;
        _touchDepth = -1;
    }

    // Update listeners are kept by Futile per node; a node may listen with several handlers.
    public void ListenForUpdate(Futile.FutileUpdateDelegate handler)
    {
        Futile.AddListener(Futile.updateListeners, this, handler);
    }

    public void ListenForPreUpdate(Futile.FutileUpdateDelegate handler)
    {
        Futile.AddListener(Futile.preUpdateListeners, this, handler);
    }

    public void RemoveListenForUpdate()
    {
        Futile.RemoveListeners(Futile.updateListeners, this);
    }

    public void EnableSingleTouch()
    {
        FSingleTouchableInterface target = this as FSingleTouchableInterface;
        if (target != null) Futile.touchManager.AddSingleTouchTarget(target);
    }

    public void DisableSingleTouch()
    {
        FSingleTouchableInterface target = this as FSingleTouchableInterface;
        if (target != null) Futile.touchManager.RemoveSingleTouchTarget(target);
    }

    // Drawing: the stage redraws its tree each frame. Matrices and alpha are brought up to date
    // here; nothing is drawn.
    virtual public void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
    }

    protected void UpdateDepthMatrixAlpha(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        _matrix.SetLocal(_x, _y, _scaleX, _scaleY, _rotation);
        if (_container != null)
        {
            _concatenatedMatrix.SetConcat(_container._concatenatedMatrix, _matrix);
            _concatenatedAlpha = _container._concatenatedAlpha * _alpha;
        }
        else
        {
            _concatenatedMatrix.Copy(_matrix);
            _concatenatedAlpha = _alpha;
        }
        _isMatrixDirty = false;
        _isAlphaDirty = false;
    }

    // Computed from the current values of the whole chain, so it is right between redraws too.
    internal FMatrix GetGlobalMatrix()
    {
        FMatrix local = new FMatrix();
        local.SetLocal(_x, _y, _scaleX, _scaleY, _rotation);
        if (_container == null) return local;
        FMatrix result = new FMatrix();
        result.SetConcat(_container.GetGlobalMatrix(), local);
        return result;
    }

    public Vector2 LocalToGlobal(Vector2 localVector)
    {
        return GetGlobalMatrix().Transform(localVector);
    }

    public Vector2 GlobalToLocal(Vector2 globalVector)
    {
        return GetGlobalMatrix().InverseTransform(globalVector);
    }

    public Vector2 StageToLocal(Vector2 stageVector)
    {
        return GlobalToLocal(_stage == null ? stageVector : _stage.LocalToGlobal(stageVector));
    }

    public Vector2 LocalToScreen(Vector2 localVector)
    {
        Vector2 global = LocalToGlobal(localVector);
        FScreen screen = Futile.screen;
        return new Vector2((global.x + screen.halfWidth) * Futile.displayScale, (global.y + screen.halfHeight) * Futile.displayScale);
    }

    public Vector2 ScreenToLocal(Vector2 screenVector)
    {
        FScreen screen = Futile.screen;
        return GlobalToLocal(new Vector2(screenVector.x * Futile.displayScaleInverse - screen.halfWidth, screenVector.y * Futile.displayScaleInverse - screen.halfHeight));
    }

    public Vector2 LocalToOther(Vector2 localVector, FNode otherNode)
    {
        return otherNode.GlobalToLocal(LocalToGlobal(localVector));
    }

    public Vector2 OtherToLocal(FNode otherNode, Vector2 otherVector)
    {
        return GlobalToLocal(otherNode.LocalToGlobal(otherVector));
    }
}

// A 2D affine matrix: x' = a*x + c*y + tx, y' = b*x + d*y + ty.
public class FMatrix
{
    public float a = 1f;
    public float b;
    public float c;
    public float d = 1f;
    public float tx;
    public float ty;

    // Scale, then rotate clockwise by rotation degrees, then translate.
    public void SetLocal(float x, float y, float scaleX, float scaleY, float rotation)
    {
        float radians = rotation * Mathf.Deg2Rad;
        float cos = Mathf.Cos(radians);
        float sin = Mathf.Sin(radians);
        a = cos * scaleX;
        b = -sin * scaleX;
        c = sin * scaleY;
        d = cos * scaleY;
        tx = x;
        ty = y;
    }

    // This = parent applied after local.
    public void SetConcat(FMatrix parent, FMatrix local)
    {
        float na = parent.a * local.a + parent.c * local.b;
        float nb = parent.b * local.a + parent.d * local.b;
        float nc = parent.a * local.c + parent.c * local.d;
        float nd = parent.b * local.c + parent.d * local.d;
        float ntx = parent.a * local.tx + parent.c * local.ty + parent.tx;
        float nty = parent.b * local.tx + parent.d * local.ty + parent.ty;
        a = na; b = nb; c = nc; d = nd; tx = ntx; ty = nty;
    }

    public void Copy(FMatrix other)
    {
        a = other.a; b = other.b; c = other.c; d = other.d; tx = other.tx; ty = other.ty;
    }

    public Vector2 Transform(Vector2 v)
    {
        return new Vector2(a * v.x + c * v.y + tx, b * v.x + d * v.y + ty);
    }

    // A matrix with a zero scale has no inverse; the origin is returned then.
    public Vector2 InverseTransform(Vector2 v)
    {
        float det = a * d - b * c;
        if (det == 0f) return Vector2.zero;
        float x0 = v.x - tx;
        float y0 = v.y - ty;
        return new Vector2((d * x0 - c * y0) / det, (a * y0 - b * x0) / det);
    }

    public void ApplyVector3FromLocalVector2(ref Vector3 outVector, Vector2 localVector, float z)
    {
        outVector.x = a * localVector.x + c * localVector.y + tx;
        outVector.y = b * localVector.x + d * localVector.y + ty;
        outVector.z = z;
    }
}
