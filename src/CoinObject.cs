/*
 * Rolls a 3D coin bound to a Coin node as it moves along x, and copies the node's power-up type at
 * Init.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class CoinObject : BindFNode 
{
    protected Coin _coin;
    public PowerUpTypes powerUpType;
    
    private static float CoinPerimeter = 30.0f;
    /// <summary>
    /// Positive infinity means no earlier sample, so the first call only records x.
    /// </summary>
    private float oldPosX = float.PositiveInfinity;
    
    public Coin coin
    {
        get
        {
            return _coin;
        }
        set
        {
            _coin = value;
        }
    }
    
	void Update () 
	{
        UpdateTransform();
	}
    
    protected override void UpdateRotation()
    {
        // This runs before UpdatePosition, so the delta is the previous frame's move. Moving 15
        // units, half the perimeter, lowers z by 180 degrees.
        if (oldPosX != float.PositiveInfinity)
        {
            float length = transform.position.x - oldPosX;
            float deltaRot = (length / CoinPerimeter) * 360;
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z - deltaRot);
        }
        oldPosX = transform.position.x;
    }
    
    public void Init(Coin node, string path)
    {
        base.Init(node, path);
        this.coin = node;
        this.powerUpType = coin.powerUpType;
    }
}
