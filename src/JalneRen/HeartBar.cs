/*
 * Shows the player's heart balance as a red heart icon and a count on a themed backing, placed
 * under the coin bar and slid in from the right edge on demand. One shared instance is built
 * lazily by the instance getter; the constructor lays out the row, registers Update for every
 * frame and recolors on each theme switch. Update ticks the shown count one step per frame toward
 * the balance in Stats, and moves _heartProgress between 1 (slid out) and 0 (fully in) using the
 * timers set by ShowHearts and HideHearts.
 */
using UnityEngine;

namespace JalneRen
{
	public class HeartBar : FContainer
	{
		private static HeartBar _instance;
		
		private FSpacer _base;
		private FSliceSprite _background;
		private FSprite _heart;
		private NMLabel _labelHearts;
		private long _displayedHeartsBalance;

		private bool _bumpingHeart;
		private float _bumpHeartProgress;
		
		private float _heartX;
		private float _heartY;
		private float _heartProgress;

		private float _heartProgressShowTime;
		private float _heartProgressShowDelay;
		
		public HeartBar()
		{
			_base = new FSpacer(FSpacerType.Horizontal, false);
			_base.spacing = 2.0f;
			AddChild(_base);
			
			_background = new FSliceSprite("Shadow", 10.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f);
			_background.x = 60.0f;
			_background.y = 3.0f;
			_base.AddStaticChild(_background);
			
			_heart = new FSprite("Heart");
			_heart.y = 2.0f;
			_base.AddChild(_heart);
			
			// The label and _displayedHeartsBalance both start from the current balance, so Update
			// does not count up from zero.
			_labelHearts = new NMLabel(Assets.font, Stats.instance.heartsBalance.ToSimpleK(), Defines.textFontSizeSmall, -1, -1);
			_labelHearts.shouldDestroyOnRemoveFromStage = false;
			_labelHearts.y = 1.0f;
			_displayedHeartsBalance = Stats.instance.heartsBalance;
			_base.AddChild(_labelHearts);
			
			_base.UpdatePositions();
			
			//Hide for now
			x = 10000.0f;
			
			_heartProgress = 1.0f;
			
			PositionHeartBalance();
			
			ListenForUpdate(Update);
			
			UpdateColors();
			ThemeManager.instance.ThemeSwitched += UpdateColors;
		}
		
		public float height
		{
			get
			{
				return _base.height;
			}
		}
		
		public static HeartBar instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new HeartBar();
				}
				
				return _instance;
			}
		}
		
		public void UpdateColors()
		{
			_background.color = ThemeManager.instance.menuColor;
			_heart.color = Color.red;
			_labelHearts.color = ThemeManager.instance.textColor;
		}
		
		public void PositionHeartBalance()
		{
			_base.UpdatePositions();
			
			// The extra 120 of width is centered on the backing's 60 offset, so the left edge
			// keeps its padding and all of the surplus extends to the right.
			_background.width = _base.width + Defines.GUI_SPACING * 2.0f + 120.0f;
			_background.height = _base.height + Defines.GUI_SPACING * 2.0f;
			
			_heartX = (Futile.screen.halfWidth - _base.width * 0.5f - Defines.GUI_SPACING * 1.0f);
			// Reads CoinBar's current position and height, so CoinBar must already be laid out
			// when this runs.
			_heartY = (CoinBar.instance.y - CoinBar.instance.height * 0.5f - _base.height * 0.5f - Defines.GUI_SPACING * 3.0f);

			y = _heartY;
		}

		public void ShowHearts(float time, float delay)
		{
			// Ignored unless extra lives are enabled and at least one heart was ever bought, which
			// leaves the bar slid out.
			if(Core.extraLivesEnabled && Stats.instance.heartsBoughtTotal > 0)
			{
				_heartProgressShowTime = time;
				_heartProgressShowDelay = delay;
			}
		}

		public void HideHearts()
		{
			_heartProgressShowTime = 0.0f;
			_heartProgressShowDelay = 0.0f;
		}
		
		public void Update()
		{
			if(_displayedHeartsBalance < Stats.instance.heartsBalance)
			{
				_displayedHeartsBalance++;
				_labelHearts.text = _displayedHeartsBalance.ToSimpleK();
				
				PositionHeartBalance();
			}
			
			// A drop in balance is only counted down once the bar is fully in (_heartProgress at
			// 0), so the decrease is seen.
			if(_displayedHeartsBalance > Stats.instance.heartsBalance && _heartProgress <= 0.0f)
			{
				_displayedHeartsBalance--;
				_labelHearts.text = _displayedHeartsBalance.ToSimpleK();
				
				PositionHeartBalance();
			}
			
			if(_bumpingHeart)
			{
				_bumpHeartProgress += Core.time * 5.0f;
				
				scale = 1.0f + Mathf.Sin(_bumpHeartProgress * Mathf.PI) * 0.15f;
				
				if(_bumpHeartProgress >= 1.0f)
				{
					scale = 1.0f;
					_bumpingHeart = false;
					_bumpHeartProgress = 0.0f;
				}
			}

			// The delay runs out first; then the show time counts down while progress merges
			// toward 0, and afterwards progress merges back to 1. Example: ShowHearts(2, 0.5)
			// waits 0.5 s, stays in for about 2 s, then slides out.
			if(_heartProgressShowTime > 0.0f)
			{
				if(_heartProgressShowDelay <= 0.0f)
				{
					_heartProgressShowTime -= Core.time;
					
					_heartProgress = _heartProgress.Merge(0.0f, 3.0f * Core.time);
				}
				else
				{
					_heartProgressShowDelay -= Core.time;
				}
			}
			else
			{
				_heartProgress = _heartProgress.Merge(1.0f, 3.0f * Core.time);
			}
			
			x = _heartX + _heartProgress.EaseInOutBack() * (_base.width + Defines.GUI_SPACING * 5.0f);
			y = _heartY;

			if(_heartProgress < 1.0f && _base.stage == null)
			{
				AddChild(_base);
			}
		}
	}
}
