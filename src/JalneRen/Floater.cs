/*
 * A "+1"-style floating label that drifts up, wobbles and cycles between two theme colours while
 * running a state machine. The states go Appearing, then Floating, then either Disappearing or
 * Collecting, and finally Done. Reset re-arms it for reuse, Kill cuts its life short, and Collect
 * sends it toward a point near the top of the screen after a delay.
 */
using UnityEngine;

namespace JalneRen
{
	public class Floater : FLabel
	{
		private FloaterStates _state;
		private float _progress;
		public float baseScale = 0f;
		private float _lifeTime;
		public uint multiplier = 1;
		private bool _collectable;
		private float _collectDelay;
		private float _velocity;

		private Color _color1 = RXColor.GetColorFromHex(0xd92e3b);
		private Color _color2 = RXColor.GetColorFromHex(0xff7a03);

		public Floater() : base ("Font_Big", "+1") {
			// Running Reset here also takes the two cycle colours from the current theme.
			Reset (10f, 1f); // Must be done in order to set up variables correctly
		}

		public FloaterStates state {get{return _state;}}
		public float progress {get{return _progress;}}

		public void Reset (float lifeTime, float baseScale) {
			this.baseScale = baseScale;
			_progress = 0f;
			// this.baseScale keeps the argument, but the local parameter is set to 1.25 here, so
			// the starting scale is 1.25 whatever value was passed.
			baseScale = 1.25f;
			scale = baseScale;
			alpha = 1f;
			_lifeTime = lifeTime;
			_collectable = false;
			_collectDelay = 0f;
			_state = FloaterStates.Appearing;

			_color1 = ThemeManager.instance.textColor;
			_color2 = ThemeManager.instance.gameOverHightLightColor;
		}

		// Kill floater as soon as possible - fade out
		public void Kill () {
			// If the floater is still appearing, it will leave Floating on its first Floating
			// tick. If it is floating, it starts fading at once. Any other state is left alone.
			if (_state == FloaterStates.Appearing) {
				_lifeTime = 0f;
			}
			else if (_state == FloaterStates.Floating) {
				_state = FloaterStates.Disappearing;
				_progress = 0f;
			}
		}

		public void Collect (float delay) {
			_velocity = -5f;
			_collectable = true;
			_collectDelay = delay;
		}

		public void Update (float time) {
			y += time * 50f;
			rotation = Mathf.Cos (Time.timeSinceLevelLoad * 5f) * 10f;
			// The colour goes from the first to the second cycle colour and back every 0.5 of
			// progress.
			color = Color.Lerp (_color1, _color2, RXMath.Mod(_progress * 2f, 1f));

			switch (_state) {
				case FloaterStates.Appearing:
					_progress += time * 2f;
					// Growing in takes 0.5 s with an elastic overshoot.
					scale = baseScale * NMMath.EaseOutElastic (_progress);
					if (_progress >= 1f) {
						_progress = 0f;
						_state = FloaterStates.Floating;
					}
					break;

				case FloaterStates.Floating:
					_progress += time;
					if (_collectable) {
						// Delay until can collect floater
						_collectDelay -= time;
						if (_collectDelay <= 0f) {
							_progress = 0f;
							_state = FloaterStates.Collecting;
						}
					}
					// Time until we start to disappear
					if (_progress >= _lifeTime) {
						_progress = 0f;
						_state = FloaterStates.Disappearing;
					}
					break;

				case FloaterStates.Disappearing:
					_progress += time * 4f;
					// Fading out takes 0.25 s, and scale shrinks by 6 per second, clamped to 0–1.
					alpha = 1f - _progress;
					scale -= time * 6f;
					scale = Mathf.Clamp01 (scale);
					if (_progress >= 1f) {
						_progress = 0f;
						_state = FloaterStates.Done;
					}
					break;

				case FloaterStates.Collecting:
					// Velocity starts at -5, so progress first goes down, then turns upward after
					// about 0.14 s at +35 per second², capped at 5. Position eases toward (0,
					// -Core.offset.y).
					_velocity += 35f * Core.time;
					_velocity = Mathf.Min (_velocity, 5f);
					_progress += _velocity * Core.time;
					x = NMMath.Lerp_ease (x, 0, _progress, EaseMethods.easeMethodInCubic);
					y = NMMath.Lerp_ease(y, -Core.offset.y, _progress, EaseMethods.easeMethodInCubic);
					if (_progress >= 1f) {
						_state = FloaterStates.Done;
					}
					break;
			}
		}
	}
}
