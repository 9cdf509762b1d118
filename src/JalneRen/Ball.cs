/*
 * Runs one numbered bouncing ball: it draws the ball sprite, optional shine, theme extra, spikes,
 * a number label with its shadow, and a floor shadow kept on a separate layer. Reset styles the
 * ball from the active theme, sizes it, and places it just outside the play area. Each Update
 * refreshes labels when they are dirty, then moves the ball for its state. Appearing slides it in
 * sideways, and Normal applies gravity with floor and wall bounces. It then orbits the label,
 * applies the hit pulse and writes the display position. Hit lowers the value and marks the labels
 * dirty. OnAdded and OnRemoved attach and release a prefab whose BallObject mirrors the label.
 */
using System;
using UnityEngine;
using Zensano;

namespace JalneRen
{
	public class Ball : FContainer
	{
		protected FSprite _ball;
		protected FSprite _highlight;
		protected FSprite _extra;
		private FSprite _spikes;
		protected FLabel _labelShadow;
		protected FLabel _label;
		private Color _ballTextColor;
		private float _ballTextOffsetY;
		protected FSprite _ballShadow;
		private int _size;
		protected long _value;
		protected long _originalValue;
		/// <summary>
		/// Read by the field initializer before the constructor runs; the constructor creates
		/// _spikes only if it is true, so changing it later never adds spikes.
		/// </summary>
		public bool doSpikes = Core.spikesEnabled;
		private float _baseY;
		protected float _velocityX;
		protected float _velocityY;
		protected float _rotationSpeed;
		public BallStates ballState;
		private float _progress;
		private bool _blinking;
		private float _blinkProgress;
		private static float SHADOW_OFFSET_Y = -3f;
		/// <summary>
		/// Set by Reset and Hit; Update calls UpdateLabels while it is set, and UpdateLabels clears
		/// it.
		/// </summary>
		protected bool _labelsAreDirty;
		protected float _ballRotation;
		private float _bumpSize;
		protected bool _bumping;
		protected float _bumpProgress;
		protected bool _shaking;
		protected float _shakeOffsetX;
		protected float _shakeOffsetY;
		/// <summary>
		/// Logical position with no vertical squash; SyncPos turns it into the displayed x and y.
		/// </summary>
		protected float _xPos;
		protected float _yPos;
		/// <summary>
		/// Movement multiplier: 1 normally, eased toward 0.025 while Core.frozen holds.
		/// </summary>
		private float _frozenSpeed;
		public static uint[] discColors = new uint[]{0x674db2, 0xf08e23, 0xffe100, 0x96cc3a, 0xde2230, 0x0098d4, 0xd73890};
		public float laserHitTime;
		public BallObject _ballObject;

		/// <summary>
		/// The setter reapplies the labels so a newly attached object gets the current text and
		/// colour at once.
		/// </summary>
		public BallObject ballObject { get { return _ballObject; } set { _ballObject = value; UpdateLabels(); } }
		public Color color { get { if(null != ballObject) { return ballObject.GetColor(); } else { return _ball.color; } } }
		public float radius { get { return _ball.width * 0.5f; } }
		public float velocityY { get { return _velocityY; } }
		public float width { get { return _ball.width; } }
		public float height { get { return _ball.height; } }
		public float value { get { return _value; } }
		public float originalValue { get { return _originalValue; } }
		public int size { get { return _size; } }
		public float unscaledPosY { get { return _yPos; } }
		public FSprite ball { get { return _ball; } }
		public FLabel label { get { return _label; } }

		public Ball()
		{
			// Children are added in this order, so the shine and spikes sit above the labels; the
			// floor shadow is not a child.
			GameRoomMgr.Instance.AddFNode(this);
			_ball = new FSprite("Themes/Ball");
			AddChild(_ball);

			FTextParams labelParams = new FTextParams();
			labelParams.kerningOffset = -10f;
			_extra = new FSprite("Themes/Candy");
			AddChild(_extra);
			_extra.isVisible = false;

			_labelShadow = new FLabel("Font_Huge", " ", labelParams);
			_labelShadow.color = ThemeManager.instance.shadowColor;
			AddChild (_labelShadow);



			_label = new FLabel ("Font_Huge", " ", labelParams);
			AddChild (_label);

			_highlight = new FSprite ("Themes/Shine");
			_highlight.color = Color.white;
			_highlight.alpha = 0.2f;
			AddChild(_highlight);

			if (doSpikes)
			{
				_spikes = new FSprite("Themes/Spikes");
				AddChild(_spikes);
			}

			// Lives on Core.foregroundLayerBackground (see HandleAddedToStage), so it does not
			// scale or rotate with the ball.
			_ballShadow = new FSprite ("Blank");
			_ballShadow.height = 2f;
			_ballShadow.color = ThemeManager.instance.shadowColor;
		}

		public virtual void Reset(int size, long value)
		{
			ThemeInfo themeInfo = ThemeData.instance.GetActiveThemeInfo();
			_ball.SetElementByName(themeInfo.ballElement);
			
			if (themeInfo.ballHighlightElement != String.Empty)
			{
				_highlight.isVisible = true;
				_highlight.SetElementByName(themeInfo.ballHighlightElement);
			}
			else
			{
				_highlight.isVisible = false;
			}
			
			_extra.isVisible = false;
			if (themeInfo.ballExtraElement != null && themeInfo.ballExtraElement != String.Empty)
			{
				_extra.isVisible = true;
				_extra.SetElementByName(themeInfo.ballExtraElement);
			}
			
			_ballTextOffsetY = themeInfo.ballTextOffsetY;
			
			// A value of zero or less becomes 1, so every new ball needs at least one hit.
			if (value <= 0)
			{
				value = 1;
			}

			_size = size;
			_value = value;
			_originalValue = value;
			_baseY = Core.baseY;
			this.scale = 1f;
			_frozenSpeed = 1f;
			laserHitTime = 0f;

			// Size 1 fills one cell; larger sizes use 0.75 cell per unit, so size 2 is 1.5 cells
			// and size 4 is 3 cells.
			if (size == 1)
			{
				_ball.width = size * Core.cellWidth;
				_ball.height = size * Core.cellHeight;
			}
			else
			{
				_ball.width = size * 0.75f * Core.cellWidth;
				_ball.height = size * 0.75f * Core.cellHeight;
			}
			_extra.width = _ball.width;
			_extra.height = _ball.height;

			_highlight.width = _ball.width * 0.35f;
			_highlight.height = _ball.height * 0.35f;
			// Shine is 35% of the ball; x = -0.35w + 0.175w = -0.175w and y = +0.175h, which puts
			// it in the upper-left quadrant.
			_highlight.x = -_ball.width * 0.35f + _highlight.width * 0.5f;
			_highlight.y = _ball.height * 0.35f - _highlight.height * 0.5f;

			if (_spikes != null)
			{
				_spikes.scale = _ball.scale * 1.1f;
			}

			_labelShadow.scale = 1f;
			_label.scale = 1f;

			Color shadowColor = ThemeManager.instance.shadowColor;
			// The label shadow gets 18% of the theme text colour's alpha.
			shadowColor.a = ThemeManager.instance.ballTextColor.a * 0.18f;
			_labelShadow.color = shadowColor;
			
			UpdateLabels();
			// Set again right after UpdateLabels, so the first Update recomputes the colours once
			// more.
			_labelsAreDirty = true;
			float heightScale = 1f;
			float widthScale = 1f;
			// Fits the label within 60% of the ball in both directions. With a ball 100 high and
			// text 80 high, heightScale = 0.75, and the smaller of the two scales wins.
			if (_label.textRect.height * _label.scale > _ball.height * 0.6f)
			{
				heightScale = _ball.height * 0.6f / _label.textRect.height;
			}

			if (_label.textRect.width * _label.scale > _ball.width * 0.6f)
			{
				widthScale = _ball.width * 0.6f / _label.textRect.width;
			}

			_label.scale = Mathf.Min(heightScale, widthScale);
			_labelShadow.scale = _label.scale;

			_xPos = (Core.gameHalfWidth + _ball.width * 0.5f) * NMRandom.PlusMin();
			// Starts somewhere between the middle of the play area and two cells below its top.
			_yPos = _baseY + Core.playAreaHalfHeight + NMRandom.Range(0f, Core.playAreaHalfHeight - Core.cellHeight * 2f);
			SyncPos();
			_shaking = false;
			_shakeOffsetX = 0f;
			_shakeOffsetY = 0f;

			_velocityX = 50 * ((_xPos < 0) ? 1 : -1);
			_velocityY = 0f;
			_rotationSpeed = NMRandom.Range(25, 75) * NMRandom.PlusMin();
			ballState = BallStates.Appearing;
			_progress = 0f;
			_blinking = false;
			_blinkProgress = 0f;
			_label.color = ThemeManager.instance.ballTextColor;
			_ballShadow.color = ThemeManager.instance.shadowColor;
			_ballShadow.width = _ball.width;
			_bumping = false;
			_bumpProgress = 0f;
			// Pulse amplitude in scale units; at width 100 it is 0.02, so Bump peaks near scale
			// 1.03 before snapping back to 1.
			_bumpSize = 2f / width;
			_label.isVisible = !(Core.hideBallNumbers);
			_labelShadow.isVisible = _label.isVisible;
		}

		public override void HandleAddedToStage()
		{
			base.HandleAddedToStage();
			Core.foregroundLayerBackground.AddChild (_ballShadow);
		}

		public override void HandleRemovedFromStage()
		{
			base.HandleRemovedFromStage();
			_ballShadow.RemoveFromContainer ();
		}

		/// <summary>
		/// Unlike Split, this does not call SyncPos, so the display moves on the next Update.
		/// Vertical launch is 100 plus 10% of height above baseY, so 200 above gives 120.
		/// </summary>
		public void MoveToLocation(float xPos, float yPos, bool left)
		{
			_xPos = xPos;
			_yPos = yPos;
			_velocityX = 50 * ((left == false) ? 1 : -1);
			_velocityY = (100f + (yPos - Core.baseY) * 0.1f);
			ballState = BallStates.Normal;
		}

		public void Split(float xPos, float yPos, bool left)
		{
			_xPos = xPos;
			_yPos = yPos;
			SyncPos();
			_velocityX = 50 * ((left == false) ? 1 : -1);
			_velocityY = (100f + (yPos - Core.baseY) * 0.1f);
			ballState = BallStates.Normal;
		}

		/// <summary>
		/// Thresholds are strict: 1000 prints "1000", 1001 prints "1.0k" and 1500 prints "1.5k".
		/// Division is done in decimal so the one-digit rounding works on the exact long value.
		/// </summary>
		private string ToSimpleK(long number)
		{
			if (number > 1000000000000000000)
			{
				return ((decimal)number / 1000000000000000000).ToString("0.0") + "Q";
			}
			if (number > 1000000000000000)
			{
				return ((decimal)number / 1000000000000000).ToString("0.0") + "q";
			}
			if (number > 1000000000000)
			{
				return ((decimal)number / 1000000000000).ToString("0.0") + "t";
			}
			if (number > 1000000000)
			{
				return ((decimal)number / 1000000000).ToString("0.0") + "b";
			}
			if (number > 1000000)
			{
				return ((decimal)number / 1000000).ToString("0.0") + "m";
			}
			if (number > 1000)
			{
				return ((decimal)number / 1000).ToString("0.0") + "k";
			}
			return number.ToString();
		}

		public virtual Color CalcBallColor(float value)
		{
			// Value over Core.ballRedValue, clamped to 0..1, picks a band among five theme colours
			// from ballColor5 (low) to ballColor1 (full). A ratio of 0.6 gives (0.6-0.5)*4 = 0.4
			// between ballColor3 and ballColor2.
			float percent = Mathf.Clamp01(value / Core.ballRedValue);

			if(percent >= 1f)
			{
				return ThemeManager.instance.ballColor1;
			}
			
			if(percent >= 0.75f)
			{
				percent = (percent - 0.75f) * 4f;
				return Color.Lerp(ThemeManager.instance.ballColor2, ThemeManager.instance.ballColor1, percent);
			}

			if(percent >= 0.5f)
			{
				percent = (percent - 0.5f) * 4f;
				return Color.Lerp(ThemeManager.instance.ballColor3, ThemeManager.instance.ballColor2, percent);
			}

			if(percent >= 0.25f)
			{
				percent = (percent - 0.25f) * 4f;
				return Color.Lerp(ThemeManager.instance.ballColor4, ThemeManager.instance.ballColor3, percent);
			}
			
			percent *= 4f;
			return Color.Lerp(ThemeManager.instance.ballColor5, ThemeManager.instance.ballColor4, percent);
		}
		
		public virtual void UpdateLabels()
		{
			_labelShadow.text = ToSimpleK(_value);
			_label.text = _labelShadow.text;
			_ball.color = CalcBallColor(_value);

			if (doSpikes && _spikes != null)
			{
				// Spikes are the ball colour darkened halfway toward black.
				_spikes.color = Color.Lerp(_ball.color, Color.black, 0.5f);
			}

			// Text is 85% theme text colour and 15% ball tint; it is kept so blinking can restore
			// it.
			_ballTextColor = Color.Lerp(_ball.color, ThemeManager.instance.ballTextColor, 0.85f);
			_label.color = _ballTextColor;
			_labelsAreDirty = false;
			
			if(null != ballObject)
			{
				ballObject.UpdateLabel(_label.text, _label.color);
			}
		}

		protected virtual void UpdateAppearing()
		{
			_xPos += _velocityX * Core.ballAppearSpeed * Core.time;

			// Switches to Normal once the whole ball has crossed in from the side it entered on.
			if(_velocityX > 0f && _xPos - (width * 0.5f) > -Core.playAreaHalfWidth)
			{
				ballState = BallStates.Normal;
			}

			if(_velocityX < 0f && _xPos + (width * 0.5f) < Core.playAreaHalfWidth)
			{
				ballState = BallStates.Normal;
			}
		}

		protected virtual void UpdateNormal()
		{
			float time = Core.time * 0.6f;

			//Do our slow-motion check
			if (Core.frozen && _frozenSpeed > 0f && _yPos > _baseY + 45f)
			{
				_frozenSpeed = NMMath.Merge(_frozenSpeed, 0.025f, 5f * Core.time);
			}
			else if (!Core.frozen && _frozenSpeed < 1f)
			{
				_frozenSpeed = NMMath.Merge(_frozenSpeed, 1, 1f * Core.time);
			}
			
			// Position moves with the velocity from before this step's gravity.
			_xPos += _velocityX * time * _frozenSpeed;
			_yPos += _velocityY * time * _frozenSpeed;
			_velocityY += Core.gravity * time * _frozenSpeed;
			
			// On touching the floor the ball is snapped onto it and given a fixed launch speed
			// that ignores incoming speed. Size 3 gets 18 + 2*2.3 = 22.6 cell heights. The two
			// sound values move toward 1 as size approaches 4.
			if (_yPos - height * 0.5f < _baseY)
			{
				_yPos = _baseY + height * 0.5f;
				_velocityY = Core.cellHeight * 18f + (_size - 1) * (Core.cellHeight * 2.3f);
				
				SoundPlayer.instance.PlaySound("Thud",
					NMMath.Lerp(1.35f, 1f, _size / 4f) + NMRandom.Range(0f, 0.1f),
					NMMath.Lerp(0.85f, 1f, _size / 4f));
				
				BallBlastGame.instance.BallHitFloor(this);
			}
			
			if(_xPos + width * 0.5f > Core.playAreaHalfWidth)
			{
				// Flips only while moving outward, so a ball still overlapping the wall is not
				// flipped back the next frame.
				if (_velocityX > 0f)
				{
					_velocityX *= -1f;
				}
			}
			
			if (_xPos - width * 0.5f < -Core.playAreaHalfWidth)
			{
				if (_velocityX < 0f)
				{
					_velocityX *= -1f;
				}
			}
			
			RotateBall();
		}

		protected virtual void RotateBall()
		{
			//apply rotation
			_ballRotation += Core.time * _rotationSpeed * _frozenSpeed;
			
			// With a visible shine the body and extra stay upright so the light stays fixed;
			// spikes and labels always turn.
			_ball.rotation = _highlight.isVisible == true ? 0f : _ballRotation;
			_extra.rotation = _ball.rotation;
			if (_spikes != null)
			{
				_spikes.rotation = _ballRotation;
			}
			_labelShadow.rotation = _ballRotation;
			_label.rotation = _ballRotation;
		}

		/// <summary>
		/// Damage is capped by the remaining value and returned. Value 3 hit with power 5 goes to 0
		/// and returns 3. The pulse restarts only if it is not already running.
		/// </summary>
		public virtual int Hit(int bulletPower)
		{
			long prevValue = _value;
			
			if(_value >= bulletPower)
			{
				_value -= bulletPower;
			}
			else
			{
				_value = 0;
			}

			// Display nudge only; the next SyncPos overwrites y.
			y += 0.5f;
			
			_labelsAreDirty = true;
			
			if(!_bumping)
			{
				_bumping = true;
				_bumpProgress = 0f;
			}
			
			return (int)(prevValue - _value);
		}

		public void Blink()
		{
			_blinking = true;
			_blinkProgress = 0f;
		}

		protected void SyncPos()
		{
			x = _xPos + _shakeOffsetX;
			// The ball's bottom height above baseY is scaled by Core.verticalScale; with 0.5, a
			// bottom 100 above the floor is drawn 50 above.
			y = Core.baseY + height * 0.5f + (_yPos - height * 0.5f - Core.baseY) * Core.verticalScale + _shakeOffsetY;
			_ballShadow.x = x;
			_ballShadow.y = Core.baseY + 1.4f;
			// Shadow alpha fades linearly to 0 once the ball centre is 60 above the shadow.
			_ballShadow.alpha = NMMath.Lerp(1f, 0f, Mathf.Clamp01(Mathf.Abs(y - _ballShadow.y) / 60f));
		}

		protected virtual void Bump()
		{
			if(_bumping)
			{
				_bumpProgress += Core.time * 10f;
				scale = 1f + _bumpSize * 0.5f + Mathf.Sin(_bumpProgress * Mathf.PI) * _bumpSize;
				if(_bumpProgress >= 1f)
				{
					scale = 1f;
					_bumping = false;
					_bumpProgress = 0f;
				}
			}
		}

		protected void PositionLabel()
		{
			float labelDistance = _ballTextOffsetY * _ball.scaleY;
			// The label orbits the centre at the theme offset. At rotation 0 the angle is 90°, so
			// it sits straight above; negating the rotation keeps it fixed in the spinning ball's
			// frame.
			float labelAngle = NMMath.DegreesToRadians(-_ballRotation + 90f);
			_label.x = Mathf.Cos(labelAngle) * labelDistance;
			_label.y = Mathf.Sin(labelAngle) * labelDistance;
			_labelShadow.x = _label.x;
			_labelShadow.y = _label.y + SHADOW_OFFSET_Y * _ball.scaleY;
		}

		/// <summary>
		/// Labels are refreshed before moving, and SyncPos runs last so it uses this frame's
		/// position and bump scale. Blinking is driven separately through UpdateBlink.
		/// </summary>
		public virtual void Update()
		{
			if(_labelsAreDirty)
			{
				UpdateLabels();
			}
			
			switch(ballState)
			{
			case BallStates.Appearing:
				UpdateAppearing();
				break;
				
			case BallStates.Normal:
				UpdateNormal();
				break;
			}
			
			PositionLabel();
			Bump();
			SyncPos();
		}

		public void UpdateBlink()
		{
			//blink effect
			if(_blinking)
			{
				_blinkProgress += Core.time * 0.5f;
				
				// Progress grows 0.5 per second and toggles every 0.1, giving red and normal
				// phases of 0.2 s over a 2 s blink.
				if((int)(_blinkProgress * 10) % 2 != 0)
				{
					_label.color = _ballTextColor;
				}
				else
				{
					_label.color = Color.red;
				}
				
				if(_blinkProgress >= 1f)
				{
					_label.color = _ballTextColor;
					_blinking = false;
				}
			}
		}

		public virtual String GetBallPath()
		{
			// Integer Random.Range excludes its maximum, so ids are 3 to 6.
			int ballId = UnityEngine.Random.Range(3, 7);
			return "Prefabs/Ball/Ball_0" + ballId;
		}

		public override void OnAdded()
		{
			base.OnAdded ();

			System.String prefabPath = GetBallPath();
			Zensano.ResourceManager.LoadResource<GameObject>(prefabPath, false, (GameObject loadedObject) =>
			{
				// If fx is null when loading finishes, the loaded object is handed back to the
				// resource manager instead of attached.
				if(fx != null)
				{
					ballObject = loadedObject.GetComponent<BallObject>();
					ballObject.transform.SetParent(GameRoomMgr.Instance.ballParent, false);
					ballObject.Init(this, prefabPath);
				}
				else
				{
					Zensano.ResourceManager.RemoveResource(prefabPath, false, loadedObject);
				}
			});
		}
		
		public override void OnRemoved ()
		{
			base.OnRemoved ();

			if(null != ballObject)
			{
				// Released with the path that Init stored on the object; setting ballObject to
				// null also reapplies the labels through the setter.
				Zensano.ResourceManager.RemoveResource(ballObject.prefabPath, false, ballObject.gameObject);
			}
			ballObject = null;
		}
	}
}
