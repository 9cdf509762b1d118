/*
 * An expanding, spinning ring. After Reset the caller sets radiusEnd and rotationSpeed. Each
 * Update(time) advances progress at speed 2, eases the radius from 10 towards radiusEnd and shapes
 * alpha with C_curve. It marks the ring obsolete once progress passes 1, after about half a
 * second.
 */
using UnityEngine;

namespace JalneRen
{
	public class SquareBlast : Circle
	{
		public float progress;
		
		public bool obsolete;
		
		float _baseAlphaFlash=1;
		
		public float radiusEnd;
		
		public float speed;
		
		public float rotationSpeed;
		
		public SquareBlast() : base("Blank", 0, 4f, 4)
		{
			
		}
		
		public void Reset(float blastThickness=3)
		{
			obsolete=false;
			
			progress=0;
			
			radius=0;
			radiusEnd=0;
			
			thickness=blastThickness;
			speed=2;
		}
		
		public void Update(float time)
		{
			progress+=time*speed;
			
			alpha=NMMath.C_curve(progress);
			
			radius=NMMath.Lerp_ease(10, radiusEnd, progress, EaseMethods.easeMethodOutCubic);
			
			rotation+=time*rotationSpeed;
			
			if (progress>1) obsolete=true;
		}
	}
}
