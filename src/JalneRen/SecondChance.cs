/*
 * Runs the continue-or-retry overlay shown when a run ends. It is a lazily created singleton that
 * builds its buttons once on the first Show, picks which offers to display from rewarded-video
 * availability and the hearts balance, and pops them in with scale tweens. Update drives a small
 * state machine (Opening, Open, Closing) and the delayed pop-in of the retry button. Button
 * handlers act only while Open: they record a SecondChanceResult and call Hide. When the closing
 * progress reaches 1, Update raises SecondChanceRequested for an ad or extra life and
 * SecondChanceDeclined otherwise, then stays idle until the next Show.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using Voodoo.Sauce;
namespace JalneRen
{
public class SecondChance : FSpacer
{
	/// <summary>
	/// Parameterless callback type shared by both outcome events; listeners read secondChanceResult
	/// to tell an ad from an extra life.
	/// </summary>
	public delegate void SecondChanceEventHandler();
	public event SecondChanceEventHandler SecondChanceRequested;
	public event SecondChanceEventHandler SecondChanceDeclined;

	private static SecondChance _instance;
	private SecondChanceButton _secondChanceButton;
	private BuyExtraLifeButton _buyExtraLifeButton;
	private UseExtaLifeButton _useExtraLifeButton;
	private FButton _buttonNoThanks;
	private NMButton _buttonSkip;
	/// <summary>
	/// Horizontal slots used when two offers share the row; Init computes them from the button
	/// widths.
	/// </summary>
	private float _buttonLeftX;
	private float _buttonRightX;
	/// <summary>
	/// Countdown, decreased by Core.time, before the retry button starts growing. Show sets it to
	/// 1.5 and Hide clears it so the button shrinks at once.
	/// </summary>
	private float _labelSkipDelay;
	/// <summary>
	/// _labelProgress eases toward _labelProgressDest (1 to show, 0 to hide) and drives the retry
	/// button's scale.
	/// </summary>
	private float _labelProgress;
	private float _labelProgressDest;
	private SecondChanceStates _secondChanceState;
	/// <summary>
	/// Shared by Opening and Closing: reset to 0 on each transition and advanced in Update until it
	/// reaches 1.
	/// </summary>
	private float _progress;
	/// <summary>
	/// Set by the button handlers or the ad timeout before Hide; Show resets it to Unknown.
	/// </summary>
	private SecondChanceResult _secondChanceResult;
	/// <summary>
	/// True only when Show displayed the buy button, so that Update can swap it for the use button
	/// once hearts become available.
	/// </summary>
	private bool _checkIfBuyButtonNeedsToBeReplaced;
	
	/// <summary>
	/// Registers the overlay with GameRoomMgr; building the children is deferred to Init on the
	/// first Show.
	/// </summary>
	public SecondChance() : base(FSpacerType.Vertical, false)
	{
		GameRoomMgr.Instance.AddFNode(this);
	}
	
	public bool secondChanceButtonIsVisible
	{
		get { return _secondChanceButton.isVisible; }
	}
	
	public bool buyExtraLifeButtonIsVisible
	{
		get { return _buyExtraLifeButton.isVisible; }
	}
	
	public bool useExtraLifeButtonIsVisible
	{
		get { return _useExtraLifeButton.isVisible; }
	}
	
	public string secondChanceDesStr
	{
		get { return _secondChanceButton.labelExtraLifeStr; }
	}
	
	public string buyExtraLifeHeartStr
	{
		get { return _buyExtraLifeButton.labelHeartStr; }
	}
	
	public string buyExtraLifeDesStr
	{
		get { return _buyExtraLifeButton.labelExtraLifeStr; }
	}
	
	public string buyExtraLifeBuyStr
	{
		get { return _buyExtraLifeButton.labelBuyStr; }
	}
	
	public string useExtraLifeDesStr
	{
		get { return _useExtraLifeButton.labelExtraLifeStr; }
	}

	public string useExtraLifeDownStr
	{
		get { return _useExtraLifeButton.labelHeartsStr; }
	}
	
	public string retryStr
	{
		get { return _buttonSkip.labelStr; }
	}
	
	public float watchProgressValue
	{
		get { return _secondChanceButton.progressValue; }
	}
	
	public float watchProfressTime
	{
		get { return _secondChanceButton.progressTime; }
	}
	
	public SecondChanceResult secondChanceResult
	{
		get { return _secondChanceResult; }
	}
	
	/// <summary>
	/// Lazily creates the single overlay; Show adds this same instance to the GUI stage.
	/// </summary>
	public static SecondChance instance
	{
		get
		{
			if (_instance == null) _instance = new SecondChance();
			return _instance;
		}
	}	

	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		base.Redraw(shouldForceDirty, shouldUpdateDepth);
	}
	
	/// <summary>
	/// Update is hooked to the per-frame loop only while the overlay is on stage.
	/// </summary>
	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();

		ListenForUpdate(Update);
	}
	
	public override void HandleRemovedFromStage()
	{
		RemoveListenForUpdate();

		base.HandleRemovedFromStage();
	}
	
	/// <summary>
	/// Builds all child buttons and wires their handlers; runs once, the first time Show finds
	/// _secondChanceButton null.
	/// </summary>
	private void Init()
	{
		spacing = Defines.GUI_SPACING * 6f;
		
		// Invisible full-screen button added first as a static child, so taps that reach it behind
		// the offers count as declining.
		_buttonNoThanks = new FButton("Empty");
		_buttonNoThanks.sprite.width = Core.guiWidth;
		_buttonNoThanks.sprite.height = Core.guiHeight;
		AddStaticChild(_buttonNoThanks);
		
		_secondChanceButton = new SecondChanceButton();
		AddChild(_secondChanceButton);
		
		_buyExtraLifeButton = new BuyExtraLifeButton();
		AddStaticChild(_buyExtraLifeButton);
		
		_useExtraLifeButton = new UseExtaLifeButton();
		AddStaticChild(_useExtraLifeButton);
		
		// The left slot sits half the ad button's width plus two spacings left of centre, and the
		// right slot is set the same way from the buy button's width. For example, widths of 200
		// with a spacing of 10 give -120 and 120.
		_buttonLeftX = -_secondChanceButton.sprite.width * 0.5f - Defines.GUI_SPACING * 2f;
		_buttonRightX = _buyExtraLifeButton.sprite.width * 0.5f + Defines.GUI_SPACING * 2f;
		
		_buttonSkip = NMButton.CreateWithLabelAndBadge("Button", Assets.font, Defines.buttonFontSizeSmall, ThemeManager.instance.buttonTextColor, TextManager.GetInstance().GetText("RETRY"), "Button_Retry", new Vector2(0f, 0f), new Vector2(0f, 1f), Defines.GUI_SPACING);
		_buttonSkip.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
		_buttonSkip.label.color = ThemeManager.instance.buttonTextColor;
		_buttonSkip.badge.color = ThemeManager.instance.buttonTextColor;
		AddChild(_buttonSkip);
		
		UpdatePositions();

		_secondChanceState = SecondChanceStates.Closed;
		
		_secondChanceButton.SignalRelease += delegate(FButton button)
		{
			SecondChanceClick();
		};
		// When the ad countdown runs out, only the ad offer is dropped if extra lives are on;
		// otherwise the whole overlay closes as declined.
		_secondChanceButton.TimeOut += delegate(SecondChanceButton button)
		{
			if (Core.extraLivesEnabled)
			{	
				RemoveSecondChanceButton();
			}
			else
			{
				_secondChanceResult = SecondChanceResult.Declined;
				Hide();
			}
		};
		
		_buttonNoThanks.SignalRelease += delegate(FButton button)
		{
			NoThanks();
		};
		
		_useExtraLifeButton.SignalRelease += delegate(FButton button)
		{
			UseExtraLife();
		};
		_buyExtraLifeButton.SignalRelease += delegate(FButton button)
		{
			BuyExtraLife();
		};
		
		_buttonSkip.SignalRelease += delegate(FButton button)
		{
			SkipClick();
		};

		// Keeps the retry button's colours in step with theme changes; the ad button subscribes to
		// theme changes on its own.
		ThemeManager.instance.ThemeSwitched += delegate
		{
			_buttonSkip.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
			_buttonSkip.label.color = ThemeManager.instance.buttonTextColor;
			_buttonSkip.badge.color = ThemeManager.instance.buttonTextColor;
		};
	}

	/// <summary>
	/// True when a rewarded video can be shown, or when extra lives are on and at least one heart
	/// is held; Show uses the same two checks to decide which buttons to display.
	/// </summary>
	public bool SecondChanceAvailable()
	{
		bool available = false;
		if (VoodooSauce.IsRewardedVideoAvailable())
		{
			available = true;
		}
		if (Core.extraLivesEnabled && Stats.instance.heartsBalance > 0)
		{
			available = true;
		}
		return available;
	}

	public void Show()
	{
		if (_secondChanceButton == null) Init();
	
		// Holding any hearts turns extra lives on, so a positive balance always produces the
		// use-life button below.
		if (!Core.extraLivesEnabled && Stats.instance.heartsBalance > 0)
		{
			Core.extraLivesEnabled = true;
		}
	
		_isVisible = true;
		
		// Adds the singleton itself to the GUI stage if it is not already there.
		if (!isOnStage) BallBlastMain.stageGui.AddChild(instance);
		
		_secondChanceResult = SecondChanceResult.Unknown;
		_checkIfBuyButtonNeedsToBeReplaced = false;
		
		_secondChanceButton.Reset();
		_buyExtraLifeButton.Reset();
		_useExtraLifeButton.Reset();
		
		//reset stuff
		_secondChanceButton.isVisible = false;
		_buyExtraLifeButton.isVisible = false;
		_useExtraLifeButton.isVisible = false;
		
		// Parks every offer far off-screen before the chosen ones are positioned, so hidden
		// buttons never overlap the row.
		_secondChanceButton.x = 10000f;
		_buyExtraLifeButton.x = 10000f; _buyExtraLifeButton.y = _secondChanceButton.y;
		_useExtraLifeButton.x = 10000f; _useExtraLifeButton.y = _secondChanceButton.y;
		
		//find out which buttons we show
		List<NMButton> buttonsList = new List<NMButton>();
		if (VoodooSauce.IsRewardedVideoAvailable())
		{
			_secondChanceButton.isVisible = true;
			buttonsList.Add(_secondChanceButton);
		}
		// With extra lives on, exactly one hearts button is offered: use when the balance is
		// positive, otherwise buy, which is flagged for later replacement.
		if (true == Core.extraLivesEnabled)
		{
			if (Stats.instance.heartsBalance > 0)
			{
				_useExtraLifeButton.isVisible = true;
				buttonsList.Add(_useExtraLifeButton);
			}
			else
			{
				_buyExtraLifeButton.isVisible = true;
				_checkIfBuyButtonNeedsToBeReplaced = true;
				buttonsList.Add(_buyExtraLifeButton);
			}
		}
		
		//position
		if (buttonsList.Count == 1) buttonsList[0].x = 0f;
		else if (buttonsList.Count == 2)
		{
			// Two offers use the slots computed in Init. A single offer is centred at x 0, and
			// with no offers nothing is placed.
			buttonsList[0].x = _buttonLeftX;
			buttonsList[1].x = _buttonRightX;
		}
		
		_buttonSkip.isVisible = true;

		_secondChanceButton.scale = 0f;
		_buttonNoThanks.scale = 0f;
		_buttonSkip.scale = 0f;
		
		// The retry button waits out the 1.5 delay, then grows toward full size in Update.
		_labelProgress = 0f;
		_labelProgressDest = 1f;
		_labelSkipDelay = 1.5f;
		
		if (_secondChanceButton.isVisible)
		{
			_secondChanceButton.scale = 0f;
			Go.to(_secondChanceButton, 0.3f, new TweenConfig()
				.setDelay(0f)
				.floatProp("scale", 1f)
				.setEaseType(EaseType.BackOut)
			);
		}
		
		if (_buyExtraLifeButton.isVisible)
		{
			_buyExtraLifeButton.scale = 0f;
			Go.to(_buyExtraLifeButton, 0.3f, new TweenConfig()
				.setDelay(0f)
				.floatProp("scale", 1f)
				.setEaseType(EaseType.BackOut)
			);
		}
		
		if (_useExtraLifeButton.isVisible)
		{
			_useExtraLifeButton.scale = 0f;
			Go.to(_useExtraLifeButton, 0.3f, new TweenConfig()
				.setDelay(0f)
				.floatProp("scale", 1f)
				.setEaseType(EaseType.BackOut)
			);
		}
		
		// The full-screen decline button scales in after a 0.5 delay, so the offers appear before
		// it.
		Go.to(_buttonNoThanks, 0.3f, new TweenConfig()
			.setDelay(0.5f)
			.floatProp("scale", 1f)
			.setEaseType(EaseType.BackOut)
		);

		// Opening blocks every click handler until Update finishes the transition and starts the
		// ad countdown.
		_secondChanceState = SecondChanceStates.Opening;
		_progress = 0f;

		SecondChanceUI.Instance.OpenUI();
	}
	
	/// <summary>
	/// Shrinks the visible offers and the decline button, collapses the retry button immediately
	/// and enters Closing. The outcome event fires from Update once the closing progress reaches 1.
	/// </summary>
	public void Hide()
	{
		if (_secondChanceButton.isVisible) Go.to(_secondChanceButton, 0.3f, new TweenConfig().setDelay(0f).floatProp("scale", 0f).setEaseType(EaseType.BackIn));
		if (_useExtraLifeButton.isVisible) Go.to(_useExtraLifeButton, 0.3f, new TweenConfig().floatProp("scale", 0f).setEaseType(EaseType.BackIn));
		if (_buyExtraLifeButton.isVisible) Go.to(_buyExtraLifeButton, 0.3f, new TweenConfig().floatProp("scale", 0f).setEaseType(EaseType.BackIn));
		
		Go.to(_buttonNoThanks, 0.3f, new TweenConfig().floatProp("scale", 0f).setEaseType(EaseType.BackIn));
		
		_labelSkipDelay = 0f;
		_labelProgressDest = 0f;
		
		_secondChanceState = SecondChanceStates.Closing; _progress = 0f;

		SecondChanceUI.Instance.CloseUI();
	}
	
	/// <summary>
	/// Hides the timed-out ad button and, after a short delay, slides any remaining hearts button
	/// to the centre.
	/// </summary>
	private void RemoveSecondChanceButton()
	{
		_secondChanceButton.isVisible = false;
		if (_buyExtraLifeButton.isVisible) Go.to(_buyExtraLifeButton, 0.3f, new TweenConfig().setDelay(0.25f).floatProp("x", 0f).setEaseType(EaseType.BackInOut));
		if (_useExtraLifeButton.isVisible) Go.to(_useExtraLifeButton, 0.3f, new TweenConfig().setDelay(0.25f).floatProp("x", 0f).setEaseType(EaseType.BackInOut));
	}
	
	/// <summary>
	/// This handler and those below do nothing unless the state is Open, so clicks during the
	/// opening or closing transition are ignored.
	/// </summary>
	public void SecondChanceClick()
	{
		if (_secondChanceState == SecondChanceStates.Open)
		{
			_secondChanceResult = SecondChanceResult.Watch_Ad;
			Hide();
		}
	}
	
	public void NoThanks()
	{
		if (_secondChanceState == SecondChanceStates.Open)
		{
			_secondChanceResult = SecondChanceResult.Declined;
			_buttonNoThanks.scale = 0f; //number shouldn't show for no thanks
			Hide();
		}
	}
	
	public void UseExtraLife()
	{
		if (_secondChanceState == SecondChanceStates.Open)
		{
			// Spends one heart, clamps the balance at zero and saves before closing with
			// Extra_Life.
			Stats.instance.heartsBalance -= 1;
			
			if (Stats.instance.heartsBalance < 0)
			{
				Stats.instance.heartsBalance = 0;
			}
			
			Stats.instance.Save();

			HeartBar.instance.ShowHearts(1f, 0f);

			_secondChanceResult = SecondChanceResult.Extra_Life;
			Hide();
		}
	}
	
	/// <summary>
	/// Only raises the balance; Update then sees the positive balance and swaps the buy button for
	/// the use button.
	/// </summary>
	public void BuyExtraLife()
	{
		if (_secondChanceState == SecondChanceStates.Open)
		{
			Stats.instance.heartsBalance++;
		}
	}
	
	public void SkipClick()
	{
		if (_secondChanceState == SecondChanceStates.Open)
		{
			_secondChanceResult = SecondChanceResult.Declined;
			_buttonNoThanks.scale = 0f; //number shouldn't show for no thanks
			Hide();
		}
	}
	
	/// <summary>
	/// Runs every frame while on stage, but does nothing once _isVisible is cleared at the end of
	/// Closing.
	/// </summary>
	public void Update()
	{
		if (!_isVisible) return;
	
		_secondChanceButton.Update();
		_buyExtraLifeButton.Update();
		_useExtraLifeButton.Update();
		
			// The swap happens at most once per Show: the use button takes the buy button's x and
			// pops in from scale 0.
			if (true == _checkIfBuyButtonNeedsToBeReplaced && _buyExtraLifeButton.isVisible && _secondChanceState == SecondChanceStates.Open && Stats.instance.heartsBalance > 0)
			{
				_buyExtraLifeButton.isVisible = false;
				_useExtraLifeButton.x = _buyExtraLifeButton.x;
				_useExtraLifeButton.scale = 0f;
				_useExtraLifeButton.isVisible = true;
			
				Go.to(_useExtraLifeButton, 0.3f, new TweenConfig().setDelay(0f).floatProp("scale", 1f).setEaseType(EaseType.BackOut));
				_checkIfBuyButtonNeedsToBeReplaced = false;
			}
		
		// Retry button animation: wait out the delay, then NMMath.Merge moves _labelProgress
		// toward its target by a step of 8 × Core.time, and EaseOutBack shapes the resulting
		// scale.
		if (_labelSkipDelay > 0)
		{
			_labelSkipDelay -= Core.time;
		}
		else if (_labelProgress != _labelProgressDest)
		{
			_labelProgress = NMMath.Merge(_labelProgress, _labelProgressDest, 8f * Core.time);
			_buttonSkip.scale = NMMath.EaseOutBack(_labelProgress);
		}
		
		switch(_secondChanceState)
		{
			case SecondChanceStates.Closed:
			break;
			
			case SecondChanceStates.Open:

			break;
			
			// Opening advances three times per unit of Core.time; at 1/60 per frame it reaches 1
			// after 20 frames. It then starts the ad countdown and begins accepting clicks.
			case SecondChanceStates.Opening:
				_progress += (Core.time * 3f);
				if (_progress >= 1f)
				{
					_secondChanceButton.StartCountDown();
					_progress = 0f; _secondChanceState = SecondChanceStates.Open;
				}				
			break;
			
			// Closing reaches 1 after an accumulated Core.time of 0.5 (30 frames at 1/60).
			// Watch_Ad and Extra_Life raise SecondChanceRequested; any other result raises
			// SecondChanceDeclined.
			case SecondChanceStates.Closing:
				_progress += (Core.time * 2f);
				if (_progress >= 1)
				{
					if (_secondChanceResult == SecondChanceResult.Watch_Ad || _secondChanceResult == SecondChanceResult.Extra_Life)
					{
						if (SecondChanceRequested != null) SecondChanceRequested();
					}
					else
					{
						if (SecondChanceDeclined != null) SecondChanceDeclined();
					}
					_isVisible = false;
				}
			break;
		}	
	}
}
}
