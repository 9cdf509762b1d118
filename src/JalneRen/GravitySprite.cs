/*
 * A sprite that stays still until Move is called. It then waits out the delay, falls under gravity
 * (500 units/s² by default) with constant horizontal speed and spin, and takes itself off stage
 * once it drops below the screen. Update is registered when the sprite is added to the stage.
 */
using UnityEngine;

namespace JalneRen
{
	public class GravitySprite : FSprite
	{
		private float _xSpeed;
		private float _ySpeed;
		private float _rotationSpeed;

		private bool _moving;

		private float _moveDelay;

		public float gravity = 500f;

		public GravitySprite (string elementName) : base(elementName)
		{
		}

		public float ySpeed { get { return _ySpeed; } }

		public void Move (float xSpeed, float ySpeed, float rotationSpeed, float delay = 0f) {
			_moving = true;
			
			_xSpeed = xSpeed;
			_ySpeed = ySpeed;
			
			_rotationSpeed = rotationSpeed;

			_moveDelay = delay;
		}

		public override void HandleAddedToStage ()
		{
			ListenForUpdate (Update);

			base.HandleAddedToStage ();
		}

		public virtual void Update (){
			float time = Core.time;
			if (_moving) {
				if (_moveDelay > 0f) {
					_moveDelay -= time;
				} else {
					// Gravity lowers the vertical speed each frame, so positive ySpeed first rises
					// and then falls.
					_ySpeed -= gravity * time;

					x += _xSpeed * time;
					y += _ySpeed * time;

					rotation += _rotationSpeed * time;
				}

				// The check also runs during the delay. The cutoff is one sprite height below the
				// bottom edge of the screen.
				if (y < -Futile.screen.halfHeight - height) {
					RemoveFromContainer ();
				}
			}
		}
	}
}
