/*
 * Draws a vertical beam extending along +y from the container origin, full game height by default,
 * whose width is animated by a state machine the owner advances through Update. Reset starts
 * Appearing from zero width, Normal flickers while activeTime accumulates, and Deactivate starts
 * Disappearing, which hides the beam on reaching Disabled.
 */
using UnityEngine;

namespace JalneRen
{
	public class Laser : FContainer 
	{
		private FSprite _laser;
		private FSprite _hitPoint;
		
		public float width;
		public float height;
		
		private LaserStates _laserState;
		private float _progress;
		public float activeTime;

		public Laser()
		{
			_laser = new FSprite("Laser");
			_laser.anchorY = 0.0f;
			_laser.height = Core.gameHeight;
			AddChild(_laser);

			_laserState = LaserStates.Disabled;
			
			isVisible = false;
		}
		
		public LaserStates laserState
		{
			get
			{
				return _laserState;
			}
		}
		
		public void Reset()
		{
			_laser.scaleX = 0.0f;
			
			isVisible = true;

			
			activeTime = 0.0f;
			_laserState = LaserStates.Appearing;
			_progress = 0.0f;
		}
		
		public void Deactivate()
		{
			// Repeated calls don't restart the fade.
			if(_laserState != LaserStates.Disappearing)
			{
				_laserState = LaserStates.Disappearing;
				_progress = 0.0f;
			}
		}
		
		public void SetLaserLength(float length)
		{
			_laser.height = Mathf.Max(0.0f, length);
		}
		
		public void Update()
		{
			switch(_laserState)
			{
				case LaserStates.Appearing:
				{
					// At twice the frame time, each fade takes 0.5 s.
					_progress += Core.time * 2.0f;
					
					_laser.scaleX = NMMath.Lerp(0.0f, 1.0f, _progress);
					
					if(_progress >= 1.0f)
					{
						_laserState = LaserStates.Normal;
					}
					break;
				}
			
				case LaserStates.Normal:
				{
					activeTime += Core.time;
					
					// A new random width each frame gives the flicker.
					_laser.scaleX = NMRandom.Range(0.9f, 1.1f);
					break;
				}
				
				case LaserStates.Disappearing:
				{
					_progress += Core.time * 2.0f;
					
					_laser.scaleX = NMMath.Lerp(1.0f, 0.0f, _progress);

					if(_progress >= 1.0f)
					{
						_laserState = LaserStates.Disabled;
						
						isVisible = false;
					}
					break;
				}
			}
		}
	}
}
