/*
 * Lazily created singleton "boss fight" banner shown on the GUI stage. Show builds the children on
 * first use, then starts a state machine that Update steps by Core.time while the banner is on a
 * stage and visible. The label and skull slide in, hold, and are squeezed to the centre by two
 * fists; at the moment of impact the game's smash effect is triggered. The banner then shakes and
 * collapses. The colours follow theme switches only while the banner is on a stage.
 */
using System;
using UnityEngine;

namespace JalneRen
{
	public class BossMessage : FSpacer
	{
		private static BossMessage _instance;
		
		private BossMessageStates _bossMessageState;
		private float _progress;
		
		private FSprite _background;
		private NMLabel _label;
		private FSprite _badge;
		private FSprite _fistLeft;
		private FSprite _fistRight;
		
		private float _labelShowX;
		private float _badgeShowX;
		private float _fistLeftShowX;
		private float _fistRightShowX;

		private float _labelHideX;
		private float _badgeHideX;
		private float _fistLeftHideX;
		private float _fistRightHideX;
		private ParticleSystems _particleSystem;

		public BossMessage() : base(FSpacerType.Horizontal)
		{
			_particleSystem = new ParticleSystems(256, 32);
		}
		
		public static BossMessage instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new BossMessage();
				}
				return _instance;
			}
		}
		
		public override void HandleAddedToStage()
		{
			base.HandleAddedToStage();
			
			ListenForUpdate(Update);
			// Subscribed while on a stage; the remove handler unsubscribes again.
			ThemeManager.instance.ThemeSwitched += new ThemeManager.ThemeManagerEventHandler(UpdateColors);
		}
		
		public override void HandleRemovedFromStage()
		{
			RemoveListenForUpdate();
			ThemeManager.instance.ThemeSwitched -= new ThemeManager.ThemeManagerEventHandler(UpdateColors);

			base.HandleRemovedFromStage();
		}
		
		/// <summary>
		/// UpdatePositions lays out the spacer first, so the show positions are read from the
		/// laid-out children. The hide positions put each piece just past the GUI edge on its side.
		/// The right fist is mirrored after layout. The background is a static child moved to the
		/// back, sized to the laid-out height and 1.2 × the GUI width.
		/// </summary>
		private void Init()
		{
			spacing = Defines.GUI_SPACING * 2.0f;
			
			marginTop = Defines.GUI_SPACING * 1.0f;
			marginBottom = Defines.GUI_SPACING * 1.0f;
			
			_fistLeft = new FSprite("Fist");
			AddChild(_fistLeft);
			
			_badge = new FSprite("Skull");
			AddChild(_badge);
			
			_label = new NMLabel(Assets.font, TextManager.GetInstance().GetText("BOSS_FIGHT"), Defines.textFontSize);
			AddChild(_label);
			
			_fistRight = new FSprite("Fist");
			AddChild(_fistRight);
			
			UpdatePositions();
			
			_fistRight.scaleX = -1;
			
			_labelShowX = _label.x;
			_badgeShowX = _badge.x;
			_labelHideX = Core.guiHalfWidth + _label.width * 0.5f;
			_badgeHideX = -Core.guiHalfWidth - _badge.width * 0.5f;
			_fistLeftHideX = _badgeHideX - _fistLeft.width;
			_fistLeftShowX = _fistLeft.x;
			_fistRightHideX = _labelHideX + _fistLeft.width;
			_fistRightShowX = _fistRight.x;
			
			_background = new FSliceSprite("Shadow", Core.guiWidth * 1.2f, height, 5.0f, 5.0f, 5.0f, 5.0f);
			AddStaticChild(_background);
			_background.MoveToBack();
			
			UpdateColors();
		}
		
		public void UpdateColors()
		{
			_background.color = ThemeManager.instance.menuColor;
			_badge.color = ThemeManager.instance.textColor;
			_label.color = ThemeManager.instance.textColor;
			_fistLeft.color = ThemeManager.instance.textColor;
			_fistRight.color = ThemeManager.instance.textColor;
			
			// Overrides the theme colour set just above, so the label always ends up red.
			_label.color = Color.red;
		}
		
		/// <summary>
		/// Init runs only on the first call, detected by the null background. Each call resets
		/// every piece to its hidden pose and a random tilt that all states then turn by 2 degrees
		/// per second.
		/// </summary>
		public void Show()
		{
			if(_background == null)
			{
				Init();
			}
			
			isVisible = true;
			
			if(!isOnStage)
			{
				BallBlastMain.stageGui.AddChild(instance);
			}
			
			_background.scaleY = 0.0f;
			_label.x = _labelHideX;
			_badge.x = _badgeHideX;
			_fistLeft.x = _fistLeftHideX;
			_fistRight.x = _fistRightHideX;
			_label.scaleX = 1.0f;
			_badge.scaleX = 1.0f;
			_fistLeft.alpha = 1.0f;
			_fistRight.alpha = 1.0f;
			
			rotation = NMRandom.Range(5, 10);
			
			y = Core.guiHalfHeight * 0.25f;
			
			_bossMessageState = BossMessageStates.Opening;
			_progress = 0;
			
			AudioManager.Instance.PlayNewSound("BossStart", false);
		}
		
		public void Hide()
		{
			_bossMessageState = BossMessageStates.Smashing;
			_progress = 0;
		}
		
		/// <summary>
		/// Timings: Opening, Smashing, Shaking and Closing each last about 1/3 s, and Open lasts
		/// 1.25 s, about 2.6 s in all. Update returns early while the banner is hidden.
		/// </summary>
		public void Update()
		{
			if(!_isVisible)
			{
				return;
			}
			
			_particleSystem.Update(Core.time, 0, 0);

			switch(_bossMessageState)
			{
				case BossMessageStates.Closed:
					break;
				case BossMessageStates.Opening:
					_progress += Core.time * 3.0f;
					
					_label.x = NMMath.Lerp_clamp_ease(_labelHideX, _labelShowX, _progress, EaseMethods.easeMethodOutBack);
					_badge.x = NMMath.Lerp_clamp_ease(_badgeHideX, _badgeShowX, _progress, EaseMethods.easeMethodOutBack);
					_background.scaleY = NMMath.Lerp_clamp_ease(0.0f, 1.0f, _progress, EaseMethods.easeMethodLinear);
					
					rotation -= Core.time * 2.0f;
					
					if(_progress >= 1.0f)
					{
						_progress = 0.0f;
						_bossMessageState = BossMessageStates.Open;
					}
					break;
				case BossMessageStates.Open:
					_progress += Core.time;
					
					rotation -= Core.time * 2.0f;
					
					if(_progress >= 1.25f)
					{
						Hide();
					}
					break;
				case BossMessageStates.Smashing:
					_progress += Core.time * 3.0f;
					
					// InBack pulls the fists slightly outward before they rush in. They end at ±
					// half a fist width and meet in the middle.
					_fistLeft.x = NMMath.Lerp_clamp_ease(_fistLeftHideX, -_fistLeft.width * 0.5f, _progress, EaseMethods.easeMethodInBack);
					_fistRight.x = NMMath.Lerp_clamp_ease(_fistRightHideX, _fistLeft.width * 0.5f, _progress, EaseMethods.easeMethodInBack);
					
					
					// In the last tenth of the smash, d goes from 0 to 1, squeezing the label and
					// badge flat toward the centre. For example, progress 0.95 gives d 0.5 and
					// scaleX 0.5. If the final frame overshoots, the branch below sets both to 0.
					if(_progress > 0.9f)
					{
						float d = (_progress - 0.9f) * 10.0f;
						_label.scaleX = 1.0f - d;
						_badge.scaleX = _label.scaleX;
						
						_label.x = NMMath.Lerp_clamp_ease(_labelShowX, 0.0f, d, EaseMethods.easeMethodLinear);
						_badge.x = NMMath.Lerp_clamp_ease(_badgeShowX, 0.0f, d, EaseMethods.easeMethodLinear);
					}
					
					rotation -= Core.time * 2.0f;
					
					if(_progress >= 1.0f)
					{
						// Runs once per smash, because the state changes in the same step.
						BallBlastGame.instance.AddSmashAt();
						
						_label.scaleX = 0.0f;
						_badge.scaleX = 0.0f;
						
						_progress = 0.0f;
						_bossMessageState = BossMessageStates.Shaking;
					}
					break;
				case BossMessageStates.Shaking:
					_progress += Core.time * 3.0f;
					// The shake offset is chosen again every frame around the banner's base
					// height.
					x = NMRandom.Range(-4, 4);
					y = Core.guiHalfHeight * 0.25f + NMRandom.Range(-4, 4);
					
					rotation -= Core.time * 2.0f;
					
					if(_progress >= 1.0f)
					{
						_progress = 0.0f;
						_bossMessageState = BossMessageStates.Closing;
					}
					break;
				case BossMessageStates.Closing:
					_progress += Core.time * 3.0f;
					x = NMRandom.Range(-4, 4);
					y = Core.guiHalfHeight * 0.25f + NMRandom.Range(-4, 4);
					_fistLeft.alpha = 1.0f - _progress;
					_fistRight.alpha = 1.0f - _progress;
					_background.scaleY = NMMath.Lerp_clamp_ease(1.0f, 0.0f, _progress, EaseMethods.easeMethodLinear);
					
					rotation -= Core.time * 2.0f;
					
					if(_progress >= 1.0f)
					{
						// After closing, the banner stays on the stage but hidden, so a later Show
						// only resets it.
						isVisible = false;
						_progress = 0.0f;
						_bossMessageState = BossMessageStates.Closed;
					}
					break;
			}
		}
		
		/// <summary>
		/// Takes the current banner off its container, which also unsubscribes it, and replaces the
		/// singleton. The new instance builds its children on the next Show, so the label then gets
		/// the current language's text.
		/// </summary>
		public void UpdateLanguage()
		{
			_instance.RemoveFromContainer();
			_instance = null;
			_instance = new BossMessage();
		}
	}
}
