/*
 * Expanding ring effect. After the delay runs out, progress climbs at speed per second; alpha
 * follows NMMath.C_curve(progress) and the radius eases out from 10 to radiusEnd. Once progress
 * passes 1 the blast marks itself obsolete.
 */
using UnityEngine;

namespace JalneRen
{
	public class Blast : Circle
	{
		public float progress;
		public bool obsolete;

		public float radiusEnd;
		public float speed;
		public float delay;
		
		float _baseAlphaFlash = 1.0f;
		
		public Blast() : base("Blank", 0, 3.0f, 50)
		{}
		
		public void Reset(float blastThickness = 3.0f)
		{
			obsolete = false;
			progress = 0;
			
			radius = 0.0f;
			radiusEnd = 0.0f;
			thickness = blastThickness;
			speed = 2.0f;
			delay = 0.0f;
		}
		
		public void Update(float time)
		{
			if(delay > 0.0f)
			{
				// The delay counts down at the same speed-scaled rate, so it is measured in
				// progress units and not in seconds.
				delay -= time * speed;
			}
			else
			{
				progress += time * speed;
			}
			
			alpha = NMMath.C_curve(progress);
			radius = NMMath.Lerp_ease(10.0f, radiusEnd, progress, EaseMethods.easeMethodOutCubic);
			
			if(progress > 1.0f)
			{
				obsolete = true;
			}
		}
	}
}
