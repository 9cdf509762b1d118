/*
 * An FSprite that carries the per-spike animation state which Spikes fills in and advances each
 * frame.
 */
using UnityEngine;

namespace JalneRen
{
public class Spike : FSprite
{
	
	public Vector2 startPos;
	public Vector2 endPos;
	
	public Vector2 dir;

	public float size;
	
	public float delay;
	

	public float progress;
	
	public Spike(string elementName) : base(elementName)
	{
		
	}
}
}
