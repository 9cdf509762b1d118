/*
 * Draws the progress from one level to the next: a marker with each level number at both ends and
 * a wipe bar between them. Reset lays out markers and labels for a start level. While the bar is
 * on stage, Update pulls the target fraction from Stats each frame and animates the bar toward it,
 * rising gradually but dropping at once. The target is also exposed as percentage text, a
 * fraction, a full flag, an "a/b" string and a remaining count.
 */
using UnityEngine;

namespace JalneRen
{
	public class LevelProgress : FSpacer
	{
		FSprite _progressBack;
		FWipeSprite _progress;
		
		FSliceSprite _levelStart;
		FSliceSprite _levelEnd;
		
		FLabel _labelStart;
		FLabel _labelEnd;

		FSprite _bossBadge;

		float _wipeAmountDest;
		int _progressLastValue;

		string _progressStr;
		
		public LevelProgress()
			:base(FSpacerType.Horizontal, false)
		{
			//Progress bar back
			_progressBack = new FSprite("Blank");
			AddStaticChild(_progressBack);
			
			//Progress bar
			_progress = new FWipeSprite("Blank");
			AddStaticChild(_progress);
			
			//Level start
			_levelStart = new FSliceSprite("ScoreMarker", 20.0f, 20.0f, 10.0f, 10.0f, 10.0f, 10.0f);
			AddStaticChild(_levelStart);
			
			//Level end
			_levelEnd = new FSliceSprite("ScoreMarker", 20.0f, 20.0f, 10.0f, 10.0f, 10.0f, 10.0f);
			AddStaticChild(_levelEnd);
			
			//Level start label
			_labelStart = new FLabel("Font_Score", "0");
			_labelStart.scale = 0.7f;
			_labelStart.y = -2.0f;
			AddStaticChild(_labelStart);
			
			//Level end label
			_labelEnd = new FLabel("Font_Score", "0");
			_labelEnd.scale = 0.7f;
			_labelEnd.y = -2.0f;
			AddStaticChild(_labelEnd);

			//Boss badge
			_bossBadge = new FSprite("Skull_Small");
			_bossBadge.isVisible = false;
			AddStaticChild(_bossBadge);
	
			// Set before Reset, which places the markers from this width.
			width = Core.guiHalfWidth * 0.7f;
			
			Reset(1);
		}

		public string percentage
		{
			get
			{
				// Example: a target of 0.35 gives "35".
				return (_wipeAmountDest * 100.0f).ToString("N0");
			}
		}

		public bool isFull
		{
			get
			{
				return _wipeAmountDest >= 1.0f;
			}
		}

		public string progressStr
		{
			get
			{
				return _progressStr;
			}
		}

		public float progressValue
		{
			get
			{
				return _wipeAmountDest;
			}
		}

		public int progressLastValue
		{
			get
			{
				return _progressLastValue;
			}
		}

		public override void HandleAddedToStage()
		{
			base.HandleAddedToStage();
			
			UpdateColors();
			
			// Registered on add and removed on removal, so progress only updates while the bar is
			// on stage.
			ListenForUpdate(Update);
		}
		
		public override void HandleRemovedFromStage()
		{
			RemoveListenForUpdate();
			
			base.HandleRemovedFromStage();
		}

		public void UpdateColors()
		{
			//Progress bar back
			_progressBack.color = ThemeManager.instance.dialogColor;
			_progressBack.alpha = 0.5f;
			
			//Progress bar
			_progress.color = Color.Lerp(ThemeManager.instance.buttonColor, Color.white, 0.25f);
			
			_levelStart.color = ThemeManager.instance.buttonColor;
			_levelEnd.color = ThemeManager.instance.buttonColor;
			
			_labelStart.color = ThemeManager.instance.buttonTextColor;
			_labelEnd.color = ThemeManager.instance.buttonTextColor;
			
			_bossBadge.color = ThemeManager.instance.buttonTextColor;
		}
		
		public void Reset(int levelStart)
		{
			_labelStart.isVisible = true;
			_labelEnd.isVisible = true;
			_bossBadge.isVisible = false;
			
			_labelStart.text = levelStart.ToString();
			
			int levelEndValue = (levelStart + 1);
			
			_labelEnd.text = levelEndValue.ToString();
			
			//Get widest label
			float maxLabelWidth = Mathf.Max(_labelStart.textRect.width, _labelEnd.textRect.width);
			
			//Positions
			_levelStart.height = _labelStart.textRect.height * _labelStart.scale;
			
			_levelEnd.height = _levelStart.height;
			
			// Never narrower than tall, so short numbers get a square marker.
			_levelStart.width = Mathf.Max(maxLabelWidth + Defines.GUI_SPACING, _levelStart.height);
			_levelEnd.width = _levelStart.width;
			
			// Markers sit just outside the ends of the bar.
			_levelStart.x =  -width * 0.5f - _levelStart.width * 0.5f;
			_levelEnd.x =  width * 0.5f + _levelEnd.width * 0.5f;
			
			_labelStart.x = _levelStart.x;
			_labelEnd.x = _levelEnd.x;
			
			height = _levelStart.height;
			
			_progressBack.width = width;
			_progressBack.height = ((_labelStart.textRect.height * _labelStart.scale) * 0.5f);
			
			_progress.width = width;
			_progress.height = _progressBack.height;

			//Check for a boss
			if(Core.bossesEnabled)
			{
				// Example with bosses on: Reset(4) shows "4" and swaps the end "5" for the skull
				// badge, while Reset(5) puts it at the start instead. Only one badge exists,
				// placed by whichever check matches.
				if(levelStart % 5 == 0)
				{
					//Position the boss badge
					_labelStart.isVisible = false;
					_bossBadge.isVisible = true;
					
					_bossBadge.x = _labelStart.x;
					_bossBadge.y = _labelStart.y + 2.0f;
				}
				
				if((levelStart + 1) % 5 == 0)
				{
					//Position the boss badge
					_labelEnd.isVisible = false;
					_bossBadge.isVisible = true;
					
					_bossBadge.x = _labelEnd.x;
					_bossBadge.y = _labelEnd.y + 2.0f;
				}
			}
			
			// Cleared first; if the level result is neither Normal nor Won, the target stays 0.
			_wipeAmountDest = 0.0f;
			
			UpdateProgress();
		}
		
		public void UpdateProgress()
		{
			//Calculate progress
			if(BallBlastGame.instance.levelResult == LevelResult.Normal)
			{
				if(Stats.instance.IsBossLevel())
				{
					_progressStr = string.Format("{0}/{1}", Stats.instance.bossPowerHitsInCurrentLevel, Stats.instance.bossPowerInCurrentLevel);
					
					// Example: 7 of 20 hits gives 0.35 and a remaining count of 13; Clamp01 caps
					// any overshoot at 1.
					_wipeAmountDest = (float)Stats.instance.bossPowerHitsInCurrentLevel / (float)Stats.instance.bossPowerInCurrentLevel;
					
					_wipeAmountDest = Mathf.Clamp01(_wipeAmountDest);

					_progressLastValue = Stats.instance.bossPowerInCurrentLevel - Stats.instance.bossPowerHitsInCurrentLevel;
				}
				else
				{
					_progressStr = string.Format("{0}/{1}", Stats.instance.ballsPoppedInCurrentLevel, Stats.instance.ballsNeededInCurrentLevel);
					_wipeAmountDest = (float)Stats.instance.ballsPoppedInCurrentLevel / (float)Stats.instance.ballsNeededInCurrentLevel;
					
					_wipeAmountDest = Mathf.Clamp01(_wipeAmountDest);

					_progressLastValue = Stats.instance.ballsNeededInCurrentLevel - Stats.instance.ballsPoppedInCurrentLevel;
				}
			}
			else if(BallBlastGame.instance.levelResult == LevelResult.Won)
			{
				_progressStr = string.Empty;
				_wipeAmountDest = 1.0f;
				_progressLastValue = 0;
			}
		}

		public void Update()
		{
			// Runs the spacer's own per-frame update before the bar logic.
			base.HandleUpdate();
			
			UpdateProgress();
			
			if(_wipeAmountDest > _progress.wipeLeftAmount)
			{
				// Rises by merging at a rate scaled by frame time but falls immediately, so the
				// zero target after a new level resets the bar at once.
				_progress.wipeLeftAmount = _progress.wipeLeftAmount.Merge(_wipeAmountDest, 0.25f * Core.time);
			}
			else if(_wipeAmountDest < _progress.wipeLeftAmount)
			{
				_progress.wipeLeftAmount = _wipeAmountDest;
			}
		}
	}
}
