/*
 * Boss enemy with a drawn face (eyes, brows, nose and a mouth that opens). It drops in from above,
 * then sways along a figure-eight path across the play area. On a timer it asks the game to spawn
 * smaller balls while the active count is under a level-based cap, opening its mouth just before.
 * The eyes follow the touch position. During a strong bump its body sprite is swapped for a plain
 * ball.
 */
using UnityEngine;

namespace JalneRen
{
	public class BossEight : Special
	{
		Color _hitColor = RXColor.GetColorFromHex(0x2C2042);
		/// <summary>
		/// Takes the colour of the attached ball object when there is one, or else the fixed
		/// fallback colour.
		/// </summary>
		public override Color hitColor
		{
			get
			{
				if(null != ballObject)
					return ballObject.GetColor();
				else
					return _hitColor;
			}
		}
		
		private FSpacer _faceContainer;
		private FSprite _mouth;
		private FSprite _mouthOpen;
		private Eyes _eyes;
		private FSprite _brows;
		private FSprite _nose;
		
		private float _baseX;
		private float _baseY;
		
		private float _moveProgress;
		private float _appearProgress;

		private float _spitTimer;
		private float _spitTime;
		private int _maxNrOfMiniBosses;
		
		private ShuffleBag<int> _sizes;
		
		/// <summary>
		/// The tuning scales with the level. At level 40 the spit interval is 5 + (1.5 - 5) × 0.4 =
		/// 3.6 s, plus 0.5 s per attempt at the level (2 attempts give 4.6), capped at 7.5. The cap
		/// is (int)(1.5 + 3.5 × 0.4) = 2. In the bag, size 1 is added with count 68 and size 2 with
		/// count 20.
		/// </summary>
		public BossEight(long hitPoints) : base(SpecialTypes.BossEight)
		{
			_faceContainer = new FSpacer(FSpacerType.Vertical);
			AddChild(_faceContainer);

			_eyes = new Eyes("Bosses/Eight/Eight_Eyes", "Bosses/Eight/Eight_Eyes_Pupils", "Bosses/Eight/Eight_Eyes_Shines", "Bosses/Eight/Eight_Eyes_Lids", 4.5f, 2.3f);
			_faceContainer.AddChild(_eyes);
			
			_brows = new FSprite("Bosses/Eight/Eight_Brows");
			_faceContainer.AddChild(_brows);
			
			_nose = new FSprite("Bosses/Eight/Eight_Nose");
			_faceContainer.AddChild(_nose);
			
			_mouth = new FSprite("Bosses/Eight/Eight_Mouth");
			_faceContainer.AddChild(_mouth);
			
			_mouthOpen = new FSprite("Bosses/Eight/Eight_Mouth_Open");
			_faceContainer.AddChild(_mouthOpen);
			
			_baseX = 0.0f;
			_baseY = Core.gameHalfHeight * 0.25f;
			
			isMainBoss = true;
			
			_spitTime = NMMath.Lerp_clamp_ease(5.0f, 1.5f, Stats.instance.currentLevel / 100.0f, EaseMethods.easeMethodLinear);
			_spitTime += Stats.instance.currentLevelAttempts * 0.5f;
			_spitTime = Mathf.Min(_spitTime, 7.5f);
			
			_maxNrOfMiniBosses = (int) NMMath.Lerp_clamp_ease(1.5f, 5.0f, Stats.instance.currentLevel / 100.0f, EaseMethods.easeMethodLinear);
			
			_sizes = new ShuffleBag<int>();
			_sizes.Add(1, (int) NMMath.Lerp_clamp_ease(100.0f, 20.0f, Stats.instance.currentLevel / 100.0f, EaseMethods.easeMethodLinear));
			_sizes.Add(2, (int) NMMath.Lerp_clamp_ease(0.0f, 100.0f, Stats.instance.currentLevel / 200.0f, EaseMethods.easeMethodLinear));
			
			Reset(4, hitPoints);
		}
		
		/// <summary>
		/// Hides the base ball decorations that the face replaces, and scales the face to match the
		/// ball. The first spit comes after half an interval.
		/// </summary>
		public override void Reset(int size, long value)
		{
			base.Reset(size, value);
			
			
			_ball.SetElementByName("Bosses/Eight/Eight_Body");
			
			_highlight.isVisible = false;
			_extra.isVisible = false;
			_label.isVisible = false;
			_labelShadow.isVisible = false;
			_faceContainer.scale = _ball.scale;
			
			_eyes.y = 10.0f;
			_mouth.y = -20.0f;
			_mouthOpen.y = -30.0f;
			_nose.y = -12.0f;
			_brows.y = _eyes.y;
			_mouth.isVisible = true;
			_mouthOpen.isVisible = false;
			
			_spitTimer = _spitTime * 0.5f;
		}
		
		/// <summary>
		/// A cheap check against the vertical band comes first; the circle test runs only for
		/// bullets inside it.
		/// </summary>
		public override bool CollidesWith(Bullet bullet)
		{
			if(bullet.y >= y - height * 0.5f && bullet.y <= y + height * 0.5f)
			{
				return NMMath.PointIsInsideCircle(bullet.GetPosition(), x, y, radius);
			}
			
			return false;
		}
		
		/// <summary>
		/// Follows the same path as UpdateNormal, plus a vertical offset that eases from a full
		/// game height above down to 0. At 0.35 per second this takes about 2.9 s, and OutBack
		/// overshoots a little before settling.
		/// </summary>
		protected override void UpdateAppearing()
		{
			float speed = Core.time * 0.6f;
			_moveProgress += speed * 2.5f;
			
			_appearProgress += Core.time * 0.35f;
			float yOffset = NMMath.Lerp_clamp_ease(Core.gameHeight, 0.0f, _appearProgress, EaseMethods.easeMethodOutBack);
			
			// The x swing is limited to half the game width minus half the ball, so the ball stays
			// on screen. y uses twice the phase, which traces a figure eight. The phase moves at
			// 1.5 rad/s, so one loop takes about 4.2 s.
			_xPos = _baseX + Mathf.Sin(_moveProgress) * (Core.gameHalfWidth - _ball.width * 0.5f);
			_yPos = _baseY + Mathf.Cos(_moveProgress * 2.0f) * _ball.height * 0.3f + yOffset;
			
			if(_appearProgress >= 1.0f)
			{
				_appearProgress = 0.0f;
				ballState = BallStates.Normal;
			}
			RotateBall();
		}
		
		protected override void UpdateNormal()
		{
			float speed = Core.time * 0.6f;
			_moveProgress += speed * 2.5f;
			
			_xPos = _baseX + Mathf.Sin(_moveProgress) * (Core.gameHalfWidth - _ball.width * 0.5f);
			_yPos = _baseY + Mathf.Cos(_moveProgress * 2.0f) * _ball.height * 0.3f;
			
			_ballRotation += Core.time * _rotationSpeed;
			_ball.rotation = _ballRotation;
			
			_labelShadow.rotation = _ballRotation;
			_label.rotation = _ballRotation;

			// Which count limits spitting depends on the bossesV2Enabled setting.
			int activeBalls = Core.bossesV2Enabled ? BallBlastGame.instance.nrOfActiveBalls : BallBlastGame.instance.nrOfActiveBosses;

			_spitTimer -= Core.time;
			if(_spitTimer <= 0.0f)
			{
				// For example, with a cap of 2 a ball spawns only while fewer than 3 are active.
				// The timer is reset either way, so a blocked spit waits a full interval.
				if(activeBalls < _maxNrOfMiniBosses + 1)
				{
					BallBlastGame.instance.SpawnBossBall(_xPos, _yPos, _sizes.Next());
				}
				_spitTimer = _spitTime;
			}
			
			// The mouth opens only in the last 0.25 s before a spit that would actually spawn.
			if(_spitTimer < 0.25f && activeBalls < _maxNrOfMiniBosses + 1)
			{
				_mouth.isVisible = false;
				_mouthOpen.isVisible = true;
			}
			else
			{
				_mouth.isVisible = true;
				_mouthOpen.isVisible = false;
			}

			RotateBall();
		}
		
		/// <summary>
		/// Overwrites the rotation that UpdateNormal built from _rotationSpeed, so the body only
		/// sways ±10 degrees with the path phase. It stays upright while the highlight is visible,
		/// and the face rotates with the body.
		/// </summary>
		protected override void RotateBall()
		{
			_ballRotation = Mathf.Cos(_moveProgress) * 10.0f;
			_ball.rotation = !_highlight.isVisible ? _ballRotation : 0.0f;
			
			_faceContainer.rotation = _ball.rotation;
		}
		
		public override Color CalcBallColor(float value)
		{
			return(RXColor.GetColorFromHex(0xffffff));
		}
		
		public override void UpdateLabels()
		{
			base.UpdateLabels();
			
			_mouth.color = Color.white;
		}
		
		/// <summary>
		/// Compares C_curve of the bump progress before and after the base step. The ball sprite is
		/// swapped while that value is above 0.9, and the body sprite is restored when it drops
		/// back or when the bump ends.
		/// </summary>
		protected override void Bump()
		{
			float prevBumpProgress = _bumpProgress;
			base.Bump();
			
			if(_bumping)
			{
				float prevBasedBumpProgress = NMMath.C_curve(prevBumpProgress);
				float basedBumpProgress = NMMath.C_curve(_bumpProgress);
				
				if(prevBasedBumpProgress <= 0.9f && basedBumpProgress > 0.9f)
				{
					_ball.SetElementByName("Bosses/Eight/Ball");
				}
				
				if(prevBasedBumpProgress > 0.9f && basedBumpProgress <= 0.9f)
				{
					_ball.SetElementByName("Bosses/Eight/Eight_Body");
				}
			}
			else if(prevBumpProgress > 0.0f)
			{
				_ball.SetElementByName("Bosses/Eight/Eight_Body");
			}
		}
		
		/// <summary>
		/// Labels are refreshed first. Then the eyes, the state movement and the bump run, and
		/// SyncPos applies the computed position last.
		/// </summary>
		public override void Update()
		{
			if(_labelsAreDirty)
			{
				UpdateLabels();
			}
			
			_eyes.LookAt(Core.touchPos.x, Core.touchPos.y);
			
			switch(ballState)
			{
				case BallStates.Appearing:
					UpdateAppearing();
					break;
				case BallStates.Normal:
					UpdateNormal();
					break;
			}
			
			Bump();
			
			SyncPos();
		}
		
		public override string GetBallPath()
		{
			return "Prefabs/Ball/Ball_02";
		}
	}
}
