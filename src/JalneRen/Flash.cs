/*
 * Draws one additive flash sprite that fades out and grows over 1/speed seconds and then sets
 * obsolete. Reset restores its starting values so the same instance can be shown again.
 */
using UnityEngine;

namespace JalneRen
{
	public class Flash : FContainer
	{
		public float progress;
		public bool obsolete;
		public float speed;

		private FSprite _flash;
		public float size;
		private float _baseAlphaBlast = 0.5f;
		private float _baseAlphaHalo = 0.75f;

		public Flash ()
		{
			_flash = new FSprite ("Particles/Flash");
			_flash.scale = 4f;
			_flash.shader = FShader.Additive;
			AddChild (_flash);

			Reset ();
		}

		public Color color {
			set { 
				_flash.color = value; 
			}
		}

		public void Reset ()
		{
			obsolete = false;
			progress = 0;
			size = 1f;
			speed = 3f;
			_flash.alpha = _baseAlphaBlast;
		}

		public void Update (float time)
		{
			progress += time * speed;

			// With the default speed 3, progress reaches 1 after about 0.33 s. Alpha falls
			// linearly from 0.5 to 0, and scale eases from 10 × size to 15 × size, replacing the 4
			// set in the constructor.
			_flash.alpha = _baseAlphaBlast - progress * _baseAlphaBlast;
			_flash.scale = NMMath.Lerp_ease (10f * size, 15f * size, progress, EaseMethods.easeMethodOutCubic);

			if (progress > 1f) {
				obsolete = true;
			}
		}
	}
}
