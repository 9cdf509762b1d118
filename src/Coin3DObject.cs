/*
 * Rolls a 3D coin along x as its CoinSprite node moves, and copies the node's power-up type at
 * Init.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class Coin3DObject : BindFNode 
{
    protected CoinSprite _coinSprite;
    public PowerUpTypes powerUpType;
    private static float CoinPerimeter = 30.0f;
    /// <summary>
    /// Positive infinity means no earlier sample, so the first call only records x.
    /// </summary>
    private float oldPosX = float.PositiveInfinity;
    
	public Coin3DObject ()
	{
	}
    
    public CoinSprite coinSprite
    {
        get
        {
            return _coinSprite;
        }
    }
	
	void Update () 
	{
        UpdateTransform();
	}
    
    protected override void UpdateRotation()
    {
        // UpdateTransform runs this before UpdatePosition, so the delta is the previous frame's
        // move. Moving 7.5 of the 30-unit perimeter lowers z by 90 degrees.
        if (oldPosX != float.PositiveInfinity)
        {
            float length = transform.position.x - oldPosX;
            float deltaRot = (length / CoinPerimeter) * 360;
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z - deltaRot);
        }
        oldPosX = transform.position.x;
    }
    
    public void Init(CoinSprite node, string path)
    {
        base.Init(node, path);
        _coinSprite = node;
        this.powerUpType = _coinSprite.powerUpType;
    }
}
