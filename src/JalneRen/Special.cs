/*
 * A Ball tagged with a special type fixed at construction. By default it reports white as its hit
 * colour and collides with no bullet; subclasses can override both.
 */
using UnityEngine;

namespace JalneRen
{
public class Special : Ball
{
	public SpecialTypes specialState;
	protected SpecialTypes _specialType;
	
	public bool isMainBoss=false;
	
	public Special(SpecialTypes specialType)
	{
		_specialType=specialType;
	}
	
	public virtual Color hitColor
	{
		get
		{
			return Color.white;
		}
	}
	
	public SpecialTypes specialType{get{return _specialType;}}
	
	public virtual bool CollidesWith(Bullet bullet)
	{
		return false;
	}
	
	public override void Update()
	{
		base.Update();
	}
	
}
}
