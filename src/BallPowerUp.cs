/*
 * Marks power-up balls; BallLabel picks its second text pair for this type.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class BallPowerUp : BallObject 
{
	public BallPowerUp ()
	{
	}
    
    public override void UpdateLabel(string text, Color color)
    {
        base.UpdateLabel(text, color);
    }
}
