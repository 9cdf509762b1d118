/*
 * A round ad-offer button for the second-chance overlay: a badge and label over a radial progress
 * ring, plus a countdown. Reset arms a 5-unit timer and StartCountDown starts it. Update, called
 * by the owner each frame, drains the timer by Core.time, wobbles the label and raises TimeOut
 * once when the timer reaches zero.
 */
using UnityEngine;

namespace JalneRen
{
	public class SecondChanceButton : NMButton
	{
		public delegate void SecondChanceSignalDelegate(SecondChanceButton button);
		public event SecondChanceSignalDelegate TimeOut;
		
		private FSpacer _spacer;
		private FSprite _badge;
		private NMLabel _labelExtraLife;
		private FRadialWipeSprite _progressRing;
		private float _timeLeft;
		private bool _countingDown;
		private float _rotationProgress;
		
		public SecondChanceButton() : base ("Button_Round")
		{
			FSpacer wrapper = new FSpacer(FSpacerType.Vertical, false);
		
			_progressRing = new FRadialWipeSprite("Button_Second_Chance_Progress", false, 0f, 1f);
			_progressRing.color = Color.white;
			_progressRing.alpha = 0.5f;
			wrapper.AddChild(_progressRing);
			
			_spacer = new FSpacer(FSpacerType.Vertical, false);
			_spacer.spacing = Defines.GUI_SPACING * 2f;
			
			_badge = new FSprite("Watch");
			_badge.color = ThemeManager.instance.buttonTextColor;
			_spacer.AddChild(_badge);

			_labelExtraLife = new NMLabel(Assets.font, TextManager.GetInstance().GetText("EXTRA_LIFE"), Defines.buttonFontSizeSmall, -1, -1);
			_labelExtraLife.color = ThemeManager.instance.buttonTextColor;
			_labelExtraLife.shouldDestroyOnRemoveFromStage = false;
		
			// Shrinks the label to fit within 70% of the round button's sprite width.
			Effects.ScaleToFitWidth(_labelExtraLife, sprite.width * 0.7f);
			_spacer.AddChild(_labelExtraLife);
			
			_spacer.UpdatePositions();
			
			wrapper.AddStaticChild(_spacer);
			
			AddChild(wrapper);
			// The wrapper serves both as a child and as the button's content.
			content = wrapper;
		}
		
		public string labelExtraLifeStr {get {return _labelExtraLife.text; } }
		
		
		public float progressValue { get { return _progressRing.percentage; }}
		public float progressTime { get { return _timeLeft; } }
		
		/// <summary>
		/// Colours are refreshed on every addition to the stage, and theme changes are tracked only
		/// while the button is on stage.
		/// </summary>
		public override void HandleAddedToStage()
		{
			UpdateColors();
			ThemeManager.instance.ThemeSwitched += UpdateColors;
		
			base.HandleAddedToStage();
		}
		
		public override void HandleRemovedFromStage()
		{
			ThemeManager.instance.ThemeSwitched -= UpdateColors;
		
			base.HandleRemovedFromStage();
		}
		
		private void UpdateColors()
		{
			SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
			_progressRing.color = Color.white;
			_progressRing.alpha = 0.5f;
			_badge.color = ThemeManager.instance.buttonTextColor;
			_labelExtraLife.color = ThemeManager.instance.buttonTextColor;
		}
		
		public void Reset()
		{
			_timeLeft = 5;
			_countingDown = false;
		}
		
		public void StartCountDown()
		{
			_countingDown = true;
		}
		
		public void Update()
		{
			if (_countingDown)
			{
				_rotationProgress += 10f * Core.time;
				
				// The wobble runs in bursts: it is on when the integer part of _rotationProgress
				// mod 10 is 6 to 9, swinging up to 5 either way. For example, 7.3 wobbles and 3.2
				// does not. Reset leaves this phase untouched.
				if (((int) _rotationProgress) % 10 > 5)
				{
					_labelExtraLife.rotation = Mathf.Sin(_rotationProgress * Mathf.PI * 1.0f) * 5f;
				}
				else
				{
					_labelExtraLife.rotation = 0f;
				}
				
				_timeLeft -= Core.time;
				// Clamps at zero and stops counting, so TimeOut is raised only once per
				// StartCountDown.
				if (_timeLeft <= 0f)
				{
					_timeLeft = 0f;
					_countingDown = false;
					if (TimeOut != null) TimeOut(this);
				}
			}
			else
			{
				if (_labelExtraLife.rotation != 0f)
				{
					_labelExtraLife.rotation = 0f;
				}
			}
			// The ring shows the fraction of time left; for example, 2.5 left gives 0.5. It is
			// updated even when not counting, so after Reset it shows full.
			_progressRing.percentage = _timeLeft / 5f;
		}
	}
}
