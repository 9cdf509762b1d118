/*
 * Places the object for a CoinDummy node in UI space, with visibility, rotation and scale still
 * synced by BindFNode.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class CoinDummyObject : BindFNode 
{
    protected CoinDummy _coinDummy;
    
    public CoinDummy coinDummy
    {
        get
        {
            return _coinDummy;
        }
    }
    
    private static float CoinPerimeter = 30.0f;
    
    void Update()
    {
        UpdateTransform();
    }
    
    protected override void UpdatePosition(bool x, bool y, bool z)
    {
        if (null != fNode)
        {
            Vector2 screenPos = fNode.LocalToScreen(Vector2.zero);
            // Mapped through UIRootMgr rather than the game room, and z always keeps the current
            // depth whatever the flag.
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
    
    public void Init(CoinDummy node, string path)
    {
        base.Init(node, path);
        _coinDummy = node;
    }
}
