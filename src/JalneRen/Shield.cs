/*
 * Draws a pulsing ring of six tinted glow sprites while a timed shield is up, and ends that shield
 * after _shieldTime (20) seconds. Reset restarts the timer and Stop hides the ring. Update runs
 * only while this node is on stage: it attaches or detaches the inner container to match _active
 * and advances the timer by Core.time. When the time is up it calls the cannon's StopShield, and
 * in the last two seconds it toggles SetShieldActive to blink. Each sprite repeats the same scale,
 * fade and spin cycle, shifted by a quarter of a cycle per index.
 */
using UnityEngine;

namespace JalneRen
{
	public class Shield : FContainer
	{
		FSprite[] _shields=new FSprite[6];
		
		FContainer _container;
		
		float _attractProgress;
		float _shieldTime;
		float _activeTime;
		
		bool _active;
		
		Cannon _cannon;

		public Shield(Cannon cannon)
		{
			_cannon=cannon;
			
			_container=new FContainer();
			
			for (int i=0; i<_shields.Length; i++)
			{
				_shields[i]=new FSprite("Themes/Shine");
				_shields[i].color=RXColor.GetColorFromHex(0xD5FFFF);
				_container.AddChild(_shields[i]);
			}
			
			_shieldTime=20.0f;
		}
		
		public bool active { get { return _active; }}
		
		public void Reset()
		{
			_activeTime=0;
			_active=true;
		}

		public void Stop()
		{
			_active=false;
		}

		public override void HandleAddedToStage ()
		{
			ListenForUpdate(Update);
			base.HandleAddedToStage ();
		}
		
		public override void HandleRemovedFromStage ()
		{
			RemoveListenForUpdate();
			base.HandleRemovedFromStage ();
		}

		
		void Update()
		{
			if (!_active)
			{
				if (_container.stage!=null)
				{
					_container.RemoveFromContainer();
				}
				return;
			}
			
			if (_container.stage==null)
			{
				AddChild(_container);
			}
			
			
			_activeTime+=Core.time;
			
			if (_activeTime>=_shieldTime)
			{
				_active=false;
				_cannon.StopShield();
			}
			
			if (_active && _shieldTime-_activeTime<=2)
			{
				// Toggles every 0.2 s: at _activeTime 18.1, (int)90.5 is 90, which is even, so
				// true; at 18.3 it is 91, which is odd, so false.
				_cannon.SetShieldActive(0==((int)(_activeTime*5)%2));
			}
			
			_attractProgress+=Core.time*0.4f;
			if (_attractProgress>1) _attractProgress-=1;
			
			float iconAlpha=1.0f;
			
			float remainingTime=_shieldTime-_activeTime;
			
			if (remainingTime<0.5f)
			{
				iconAlpha=remainingTime*2f;
			}
			
			// Applies during the first 2.5 s after Reset; the check for the last 2.5 s runs after
			// it and wins whenever both hold.
			if (remainingTime>_shieldTime-2.5f)
			{
				float progress=(_activeTime)/2.5f;
				iconAlpha=Mathf.Abs(Mathf.Sin(progress*25));
			}
			
			if (remainingTime<2.5f)
			{
				float progress=(_activeTime)/2.5f;
				iconAlpha=Mathf.Abs(Mathf.Sin(progress*50));
			}
			
			for (int i=0; i<_shields.Length; i++)
			{
				float progress=_attractProgress+i*0.25f;
				if (progress>1) progress-=1;
	
				float scale = NMMath.Lerp(0.12f, 0.45f, NMMath.EaseInSine(progress));
				
				
				float alpha = progress < 0.5f ? NMMath.EaseInOutCubic(progress*2) : 1f - NMMath.EaseInQuad((progress - 0.5f) * 2);
				
				_shields[i].alpha=alpha*iconAlpha*0.5f;
				_shields[i].scale=scale;
				
				_shields[i].rotation=NMMath.noise(i)*360f+progress*180;
			}
		}
	}
}
