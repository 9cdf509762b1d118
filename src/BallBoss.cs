/*
 * A ball variant whose rotation override does nothing, so these balls do not spin.
 */
using UnityEngine;
using JalneRen;
using Zensano;

public class BallBoss : BallObject 
{
	public BallBoss ()
	{
	}
	
	public override void UpdateLabel(string text, Color color)
    {
        base.UpdateLabel(text, color);
        if (null != ballLabel)
        {
        }
    }
    
    protected override void UpdateRotation()
    {
        
    }
}
