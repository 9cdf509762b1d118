// Stand-in for the Futile 2D framework: FContainer (children and their order), FStage and the debug frame-rate graph.
using System.Collections.Generic;

public class FContainer : FNode
{
    protected List<FNode> _childNodes = new List<FNode>();

    public void AddChild(FNode node)
    {
        AddChildAtIndex(node, _childNodes.Count);
    }

    // A node already in this container is only moved. Otherwise it leaves its old container, then
    // joins the stage (if this container is on one), then OnAdded and onAddToParent run.
    public void AddChildAtIndex(FNode node, int index)
    {
        if (node.container == this)
        {
            PlaceChild(node, index);
            return;
        }
        node.RemoveFromContainer();
        _childNodes.Insert(index < 0 || index > _childNodes.Count ? _childNodes.Count : index, node);
        node.SetContainer(this);
        if (_isOnStage)
        {
            node.SetStage(_stage);
            node.HandleAddedToStage();
        }
        node.HandleAddedToContainer();
    }

    public void RemoveChild(FNode node)
    {
        if (node.container != this) return;
        if (node.isOnStage) node.HandleRemovedFromStage();
        node.SetStage(null);
        _childNodes.Remove(node);
        node.SetContainer(null);
        node.HandleRemovedFromContainer();
    }

    public void RemoveAllChildren()
    {
        foreach (FNode node in _childNodes.ToArray())
        {
            RemoveChild(node);
        }
    }

    // index -1 (or past the end) is the front.
    internal void PlaceChild(FNode node, int index)
    {
        _childNodes.Remove(node);
        _childNodes.Insert(index < 0 || index > _childNodes.Count ? _childNodes.Count : index, node);
    }

    internal void PlaceNextTo(FNode node, FNode otherNode, bool inFront)
    {
        if (node == otherNode) return;
        _childNodes.Remove(node);
        int index = _childNodes.IndexOf(otherNode);
        _childNodes.Insert(inFront ? index + 1 : index, node);
    }

    override public void HandleAddedToStage()
    {
        if (_isOnStage) return;
        base.HandleAddedToStage();
        foreach (FNode node in _childNodes.ToArray())
        {
            if (node.container != this || node.isOnStage) continue;
            node.SetStage(_stage);
            node.HandleAddedToStage();
        }
    }

    override public void HandleRemovedFromStage()
    {
        if (!_isOnStage) return;
        base.HandleRemovedFromStage();
        foreach (FNode node in _childNodes.ToArray())
        {
            if (node.container != this || !node.isOnStage) continue;
            node.HandleRemovedFromStage();
            node.SetStage(null);
        }
    }

    // Hidden children (isVisible false or foreverHide) are not drawn, so they are not redrawn.
    override public void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        bool wasDirty = _isMatrixDirty || _isAlphaDirty;
        UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
        for (int i = 0; i < _childNodes.Count; i++)
        {
            FNode node = _childNodes[i];
            if (node.isVisible && !node.foreverHide) node.Redraw(shouldForceDirty || wasDirty, shouldUpdateDepth);
        }
    }

    // Draw order, back to front; the touch manager gives later (front) nodes the touch first.
    // Hidden nodes and their children get -1 and receive no touches.
    internal void AssignTouchDepths(ref int counter, bool shown)
    {
        shown = shown && _isVisible && !foreverHide;
        _touchDepth = shown ? counter++ : -1;
        for (int i = 0; i < _childNodes.Count; i++)
        {
            FNode node = _childNodes[i];
            FContainer childContainer = node as FContainer;
            if (childContainer != null) childContainer.AssignTouchDepths(ref counter, shown);
            else node._touchDepth = shown && node.isVisible && !node.foreverHide ? counter++ : -1;
        }
    }
}

public class FStage : FContainer
{
    public int layer;

    public FStage(string name)
    {
        _stage = this;
    }

    // Nothing is drawn: every frame is a full redraw, so there is nothing to mark.
    public void HandleFacetsChanged()
    {
    }

    internal void HandleAddedToFutile()
    {
        _stage = this;
        HandleAddedToStage();
    }
}

public class FDebugFrameRateGraph : FContainer
{
}
