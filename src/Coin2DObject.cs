/*
 * Keeps a 2D coin in the UI layer following its CoinSprite node. Rotation sync is turned off, and
 * position is mapped into UI space instead of the game room.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class Coin2DObject : BindFNode 
{
    protected CoinSprite _coinSprite;
    
    public CoinSprite coinSprite
    {
        get
        {
            return _coinSprite;
        }
    }
    
    void Update()
    {
        UpdateTransform();
    }
    
    protected override void UpdateRotation()
    {
        
    }
    
    protected override void UpdatePosition(bool x, bool y, bool z)
    {
        if (null != fNode)
        {
            Vector2 screenPos = fNode.LocalToScreen(Vector2.zero);
            // Uses UIRootMgr's conversion, and z always keeps the current depth whatever the flag,
            // so the coin stays at its UI depth.
            Vector3 worldPos = UIRootMgr.ScreenToWorldPoint(screenPos);
            if (!x) 
            {
                worldPos.x = transform.position.x;
            }
            if (!y) 
            {
                worldPos.y = transform.position.y;
            }
            worldPos.z = transform.position.z;
            transform.position = worldPos;
        }
    }
    
    public void Init(CoinSprite node, string path)
    {
        base.Init(node, path);
        _coinSprite = node;
    }
}
