// Stand-in for the Futile 2D framework: the touch manager and its interfaces.
using System.Collections.Generic;
using UnityEngine;

public interface FCapturedTouchableInterface
{
    int touchPriority { get; }
}

public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
    bool HandleSingleTouchBegan(FTouch touch);
    void HandleSingleTouchMoved(FTouch touch);
    void HandleSingleTouchEnded(FTouch touch);
    void HandleSingleTouchCanceled(FTouch touch);
}

public class FTouchSlot
{
    internal FTouch touch;
    internal FSingleTouchableInterface singleTouchable;
    internal bool isActive;
    internal bool wasSeen;
}

// Each frame Futile hands it Unity's touches; it turns them into FTouch records (positions in
// global points, see FNode.cs) and gives each new touch to the single-touch targets, front-most
// (highest touchPriority) first, until one takes it; that target has captured the touch and gets
// its moves and its end.
public class FTouchManager
{
    private readonly List<FSingleTouchableInterface> _singleTouchables = new List<FSingleTouchableInterface>();
    private readonly Dictionary<int, FTouchSlot> _slots = new Dictionary<int, FTouchSlot>();

    public void AddSingleTouchTarget(FSingleTouchableInterface touchable)
    {
        if (!_singleTouchables.Contains(touchable)) _singleTouchables.Add(touchable);
    }

    // A target removed while it holds a touch gets no more calls for it.
    public void RemoveSingleTouchTarget(FSingleTouchableInterface touchable)
    {
        _singleTouchables.Remove(touchable);
        foreach (FTouchSlot slot in _slots.Values)
        {
            if (slot.singleTouchable == touchable) slot.singleTouchable = null;
        }
    }

    internal void Update()
    {
        foreach (FTouchSlot slot in _slots.Values)
        {
            slot.wasSeen = false;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch unityTouch = Input.GetTouch(i);
            FTouchSlot slot;
            if (!_slots.TryGetValue(unityTouch.fingerId, out slot))
            {
                slot = new FTouchSlot();
                _slots[unityTouch.fingerId] = slot;
            }
            slot.wasSeen = true;
            FTouch touch = new FTouch();
            touch.fingerId = unityTouch.fingerId;
            touch.position = ScreenToGlobal(unityTouch.position);
            touch.deltaPosition = unityTouch.deltaPosition * Futile.displayScaleInverse;
            touch.deltaTime = unityTouch.deltaTime;
            touch.tapCount = unityTouch.tapCount;
            touch.phase = unityTouch.phase;
            touch.slot = slot;
            HandleTouch(slot, touch);
        }
        // A finger that vanished without ending is canceled.
        foreach (FTouchSlot slot in new List<FTouchSlot>(_slots.Values))
        {
            if (slot.isActive && !slot.wasSeen)
            {
                slot.touch.phase = TouchPhase.Canceled;
                HandleTouch(slot, slot.touch);
            }
        }
    }

    private static Vector2 ScreenToGlobal(Vector2 pixels)
    {
        FScreen screen = Futile.screen;
        return new Vector2(pixels.x * Futile.displayScaleInverse - screen.halfWidth, pixels.y * Futile.displayScaleInverse - screen.halfHeight);
    }

    private void HandleTouch(FTouchSlot slot, FTouch touch)
    {
        FSingleTouchableInterface target = slot.singleTouchable;
        slot.touch = touch;
        if (touch.phase == TouchPhase.Began)
        {
            // A touch that began again without ending first: the old one is canceled.
            if (slot.isActive && target != null) target.HandleSingleTouchCanceled(touch);
            slot.isActive = true;
            FSingleTouchableInterface found = FindTarget(touch);
            slot.singleTouchable = found != null && _singleTouchables.Contains(found) ? found : null;
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            if (target != null) target.HandleSingleTouchMoved(touch);
        }
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            slot.isActive = false;
            slot.singleTouchable = null;
            if (target == null) return;
            if (touch.phase == TouchPhase.Ended) target.HandleSingleTouchEnded(touch);
            else target.HandleSingleTouchCanceled(touch);
        }
    }

    // Targets that are nodes take part only while on a stage and shown (no hidden or foreverHide
    // node above them); the front-most go first, and among equals the one added last.
    private FSingleTouchableInterface FindTarget(FTouch touch)
    {
        Futile.UpdateTouchDepths();
        List<FSingleTouchableInterface> candidates = new List<FSingleTouchableInterface>();
        for (int i = _singleTouchables.Count - 1; i >= 0; i--)
        {
            FNode node = _singleTouchables[i] as FNode;
            if (node != null && (!node.isOnStage || node.touchPriority < 0)) continue;
            candidates.Add(_singleTouchables[i]);
        }
        List<FSingleTouchableInterface> sorted = new List<FSingleTouchableInterface>();
        foreach (FSingleTouchableInterface candidate in candidates)
        {
            int index = 0;
            while (index < sorted.Count && sorted[index].touchPriority >= candidate.touchPriority) index++;
            sorted.Insert(index, candidate);
        }
        foreach (FSingleTouchableInterface candidate in sorted)
        {
            if (_singleTouchables.Contains(candidate) && candidate.HandleSingleTouchBegan(touch)) return candidate;
        }
        return null;
    }
}
