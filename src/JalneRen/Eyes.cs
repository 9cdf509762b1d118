/*
 * Draws a pair of eyes that blink and glance toward a point. Update runs only while the eyes are
 * on stage. It squashes the eye container vertically for each blink, with blinks spaced randomly
 * 1.5–4 s apart, and eases the pupils toward a target. LookAt puts that target on an ellipse in
 * the direction of a stage point and keeps it there for 0.2 s before it goes back to the centre.
 * BlinkOn and BlinkOff switch the eye and pupil shaders between solid-coloured and basic.
 */
using System;
using UnityEngine;

namespace JalneRen
{
	public class Eyes : FContainer
	{
		private FContainer _eyeContainer;
		private FSprite _eyes;
		private FSprite _pupils;

		private string _elementNameEyes;
		private Vector2 _pupilsPosDest;

		private float _lookTimer;
	
		private float _viewRadiusX;
		private float _viewRadiusY;

		/// <summary>
		/// This starts at 0 unless set through nextBlinkTime, so the first Update after creation
		/// begins a blink straight away.
		/// </summary>
		private float _nextBlinkTime;
		private float _blinkProgress;
		private bool _blinking;

		public float lookAngle;

		public Eyes (string elementNameEyes, string elementNamePupils, string elementNameShines, string elementNameLids, float viewRadiusX, float viewRadiusY){
			_elementNameEyes = elementNameEyes;

			AddChild (_eyeContainer = new FContainer ()); // Holder for eyes and pupils

			_eyes = new FSprite (elementNameEyes);
			_eyeContainer.AddChild (_eyes);

			_pupils = new FSprite (elementNamePupils);
			_eyeContainer.AddChild (_pupils);
			// The target starts at the pupils' current position, so they stay still until LookAt
			// is called.
			_pupilsPosDest = _pupils.GetPosition ();
		
			_viewRadiusX = viewRadiusX;
			_viewRadiusY = viewRadiusY;
		}

		public float nextBlinkTime {
			set { _nextBlinkTime = value; }
		}

		public override void HandleAddedToStage () {
			ListenForUpdate (Update);

			base.HandleAddedToStage ();
		}

		public override void HandleRemovedFromStage () {
			RemoveListenForUpdate ();

			base.HandleRemovedFromStage ();
		}

		public void LookAt (float lookX, float lookY) {
			Vector2 localLookPoint = StageToLocal (new Vector2 (lookX, lookY));
			lookAngle = RXUtils.GetAngle (localLookPoint);
			float lookAngleRad = -NMMath.DegreesToRadians (lookAngle);

			_pupilsPosDest.x = Mathf.Cos (lookAngleRad) * _viewRadiusX;
			// The target lies on an ellipse with radii viewRadiusX and viewRadiusY around the eye
			// centre. The angle is negated before cos and sin are applied.
			_pupilsPosDest.y = Mathf.Sin (lookAngleRad) * _viewRadiusY;

			// Look at touch place for a short while
			_lookTimer = 0.2f;
		}

		public void Reset (){
			_pupils.x = 0f;
			_pupils.y = 0f;
			_pupilsPosDest = Vector2.zero;
			BlinkOff ();
		}

		public void BlinkOn (){
			_eyes.shader = FShader.SolidColored;
			_pupils.shader = FShader.SolidColored;
		}

		public void BlinkOff (){
			_eyes.shader = FShader.Basic;
			_pupils.shader = FShader.Basic;
		}

		public void Update () {
			// Handle blinking
			if (_blinking) {
				_blinkProgress += Core.time * 6f;
				// Progress rises 6 per second, so a blink takes about 1/6 s, and the eye
				// container's vertical scale follows the curve and then snaps back to 1.
				_eyeContainer.scaleY = 1f - NMMath.C_curve (NMMath.EaseOutSine (_blinkProgress));
				if (_blinkProgress >= 1f) {
					_eyeContainer.scaleY = 1f;
					_blinking = false;
					_nextBlinkTime = NMRandom.Range (1.5f, 4f);
				}
			} else {
				_nextBlinkTime -= Core.time;
				if (_nextBlinkTime <= 0f) {
					_blinkProgress = 0f;
					_blinking = true;
				}
			}

			// Return to looking straight ahead when look time is over
			if (_lookTimer > 0f) {
				_lookTimer -= Core.time;
				if (_lookTimer <= 0f) {
					_pupilsPosDest = Vector2.zero;
				}
			}

			// Keep pupils looking in the right direction
			if (_pupils.x != _pupilsPosDest.x || _pupils.y != _pupilsPosDest.y) {
				// The pupils move toward the target by a step of 25 × frame time each frame, which
				// gives smooth motion instead of a jump.
				_pupils.x = NMMath.Merge (_pupils.x, _pupilsPosDest.x, 25f * Core.time);
				_pupils.y = NMMath.Merge (_pupils.y, _pupilsPosDest.y, 25f * Core.time);
			}
		}
	}
}
