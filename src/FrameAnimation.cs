/*
 * A pooled prefab node that passes a play-finished notification on to the callback set in
 * onPlayFinish.
 */
using Zensano;
using System;
using UnityEngine;

public class FrameAnimation : PrefabNode
{
    public FrameAnimation()
    {
    }

    private void Awake()
    {
    }

    public void OnPlayFinish()
    {
        if (onPlayFinish != null)
        {
            onPlayFinish.Invoke();
        }
    }

    public override void OnRemove()
    {
        base.OnRemove();
        // Cleared on removal, so a pooled instance does not call its previous user's callback.
        onPlayFinish = null;
    }

    public Action onPlayFinish = null;
}
