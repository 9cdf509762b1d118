/*
 * The scoreboard panel slides in from above the GUI during play and shows a running score that
 * pulses on each increase. At game over it moves to a lower resting height and shows the final
 * score, a record line, a coin panel with a video reward button, a tap-to-continue prompt and, in
 * Levels mode, a level progress panel. One instance is created lazily and shared. ShowGame,
 * ShowGameOver and Hide move it through the Hidden, Game and Game_Over states, and each also calls
 * ScoreBoardUI. The constructor computes layout positions once from the built panel's height, and
 * Update runs each frame while the panel is on stage to animate colors and scales.
 */
using Zensano;
using UnityEngine;

namespace JalneRen
{
	public class ScoreBoard : FSpacer
	{
		/// <summary>
		/// Builds every child node once. The score row and record row are laid out before the
		/// background is created, because the background takes this.height. The Y positions
		/// computed at the end depend on the final height.
		/// </summary>
		public ScoreBoard() : base(FSpacerType.Vertical, false)
		{
			GameRoomMgr.Instance.AddFNode(this);
			this._themeManager = ThemeManager.instance;
			// Zero spacing stacks the score line directly on the record line.
			this.spacing = Defines.GUI_SPACING * 0f;
			this.marginTop = Defines.GUI_SPACING * 2f;
			this.marginBottom = Defines.GUI_SPACING * 2f;
			this._scoreLabel = new FLabel("Font_Huge", "0");
			this._scoreLabel.scale = 0.35f;
			this.AddChild(this._scoreLabel);
			this._recordLabelContainer = new FSpacer(FSpacerType.Horizontal, false);
			this.AddChild(this._recordLabelContainer);
			this._recordLabel = new NMLabel(Assets.font, string.Empty, Defines.textFontSize, -1, -1);
			this._recordLabel.color = ThemeManager.instance.textColor;
			this._recordLabelContainer.AddChild(this._recordLabel);
			// Both layout passes must run here so that this.height covers the label rows when the
			// background below is sized from it.
			this._recordLabelContainer.UpdatePositions();
			this.UpdatePositions();
			this._background = new FSliceSprite("Shadow", this.width + Defines.GUI_SPACING, this.height, 10f, 10f, 10f, 10f);
			this._background.width = 240f;
			this._background.height = this.height;
			// The background is added after the layout pass and then moved behind the labels.
			this.AddStaticChild(this._background);
			this._background.MoveToBack();
			// The panel width becomes the background's fixed 240, and later fitting and placement
			// rely on that width.
			this.width = this._background.width;
			this.y = this._hiddenY;
			// The record label starts fully transparent; ShowRecordLabel fades it in.
			this._recordLabel.alpha = 0f;
			this.scoreBoardState = ScoreBoardStates.Hidden;
			this._coinSpacer = new FSpacer(FSpacerType.Vertical, false);
			this._coinSpacer.spacing = Defines.GUI_SPACING * 1f;
			this._coinSpacer.marginTop = Defines.GUI_SPACING * 2f;
			this._coinSpacer.marginBottom = Defines.GUI_SPACING * 2f;
			this._labelCollected = new NMLabel(Assets.font, TextManager.GetInstance().GetText("BONUS_COINS"), Defines.textFontSizeSmall, -1, -1);
			// Shrinks the bonus text to fit the panel width less one GUI_SPACING margin on each
			// side.
			Effects.ScaleToFitWidth(this._labelCollected, this._background.width - Defines.GUI_SPACING * 2f);
			this._labelCollected.shouldDestroyOnRemoveFromStage = false;
			this._coinSpacer.AddChild(this._labelCollected);
			this._buttonTripleCoins = new ButtonUpgrade(ButtonUpgradeModes.Triple_Coins, ThemeManager.instance.buttonColor);
			this._coinSpacer.AddChild(this._buttonTripleCoins);
			this._coinSpacer.UpdatePositions();
			// Places the coin panel just below the main background. With background height 100,
			// coin panel height 80 and spacing 10, y = -50 - 40 - 20 = -110, so its top edge (-70)
			// sits 20 below the background's bottom edge (-50).
			this._coinSpacer.y = -this._background.height * 0.5f - this._coinSpacer.height * 0.5f - Defines.GUI_SPACING * 2f;

			this.AddStaticChild(this._coinSpacer);

			this._backgroundCoinSpacer = new FSliceSprite("Shadow", this.width + Defines.GUI_SPACING, this.height, 10f, 10f, 10f, 10f);
			this._backgroundCoinSpacer.width = 240f;
			// The coin background height can only be taken after the coin spacer's own layout pass
			// above.
			this._backgroundCoinSpacer.height = this._coinSpacer.height;
			this._coinSpacer.AddStaticChild(this._backgroundCoinSpacer);
			this._backgroundCoinSpacer.MoveToBack();


			this._levelSpacer = new FSpacer(FSpacerType.Vertical, false);
			this._levelSpacer.spacing = Defines.GUI_SPACING * 2f;
			this._levelSpacer.marginTop = Defines.GUI_SPACING * 2f;
			this._levelSpacer.marginBottom = Defines.GUI_SPACING * 2f;
			this._levelProgress = new LevelProgress();
			// Starts the bar at level 1; ShowGame resets it to the current level in Levels mode.
			this._levelProgress.Reset(1);
			this._levelLabelContainer = new FSpacer(FSpacerType.Horizontal, false);
			// This placeholder text is replaced by ShowLevelProgress before the label is ever
			// shown.
			this._levelLabel = new NMLabel(Assets.font, "Level cleared!", Defines.textFontSizeSmall, -1, -1);
			this._levelLabel.color = ThemeManager.instance.textColor;
			this._levelLabelContainer.AddChild(this._levelLabel);
			this._levelLabelContainer.UpdatePositions();
			this._levelSpacer.AddChild(this._levelProgress);
			this._levelSpacer.AddChild(this._levelLabelContainer);
			this._levelSpacer.UpdatePositions();
			this.AddStaticChild(this._levelSpacer);
			this._backgroundLevelSpacer = new FSliceSprite("Shadow", this.width + Defines.GUI_SPACING, this.height, 10f, 10f, 10f, 10f);
			this._backgroundLevelSpacer.width = 240f;
			this._backgroundLevelSpacer.height = this._levelSpacer.height;
			this._levelSpacer.AddStaticChild(this._backgroundLevelSpacer);
			this._backgroundLevelSpacer.MoveToBack();
			this._tapToContinueLabel = new NMLabel(Assets.font, TextManager.GetInstance().GetText("TAP_TO_CONTINUE"), Defines.textFontSizeSmall, -1, -1);
			this._tapToContinueLabel.shouldDestroyOnRemoveFromStage = false;
			this._tapToContinueLabel.alpha = 0f;

			// The prompt is attached now, but ShowGame detaches it and ShowTapToContinueLabel
			// re-adds it at game over.
			this.AddStaticChild(this._tapToContinueLabel);


			this.UpdateColors();
			// Puts the panel's centre half its height above the top edge, so it sits just off
			// screen. With guiHalfHeight 480 and height 100, the value is 530 and the bottom edge
			// lands at 480.
			this._hiddenY = Core.guiHalfHeight + this.height * 0.5f;
			// Hangs the panel from the top edge, below the safe-area inset: 480 - 50 -
			// safeAreaTop.
			this._gameY = Core.guiHalfHeight - this.height * 0.5f - Core.safeAreaTop;

			// The game-over resting height leaves room under the background for the coin panel.
			// With background height 100, coin half-height 40 and spacing 10, the value is 50 + 40
			// + 10 = 100.
			this._gameOverY = this._background.height * 0.5f + this._coinSpacer.halfHeight + Defines.GUI_SPACING;


			if (this._levelSpacer != null)
			{
				// During play the level bar takes the record row's spot, because the record row is
				// hidden then.
				this._levelSpacer.y = this._recordLabelContainer.y;
				this._levelSpacerGameY = this._levelSpacer.y;
				// When a level is cleared the panel stays at _gameY, so this local offset cancels
				// it and places the level panel at half the menu tab height in the parent's space.
				this._levelSpacerLevelClearedY = 0f - this._gameY + Menu.instance.tabHeight * 0.5f;
				// On a failed level, the level panel's top edge sits one GUI_SPACING below the
				// panel's bottom edge.
				this._levelSpacerLevelFailedY = -this.height * 0.5f - this._levelSpacer.height * 0.5f - Defines.GUI_SPACING;
			}

			this._buttonTripleCoins.SignalRelease += (FButton a) => this.TripleClick();
		}

		/// <summary>
		/// The first read builds the whole panel, and the constructor also registers it with
		/// GameRoomMgr.
		/// </summary>
		public static ScoreBoard instance
		{
			get
			{
				if (ScoreBoard._instance == null)
				{
					ScoreBoard._instance = new ScoreBoard();
				}
				return ScoreBoard._instance;
			}
		}

		/// <summary>
		/// The lower edge of the main background once the panel rests at _gameOverY. With the
		/// numbers above this is 100 - 50 = 50.
		/// </summary>
		public float bottomY
		{
			get
			{
				return this._gameOverY - _background.height * 0.5f;
			}
		}

		public float gameOverY
		{
			get
			{
				return this._gameOverY;
			}
		}

		public string scoreLabelStr
		{
			get
			{
				if (_scoreLabel != null)
				{
					return _scoreLabel.text;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns empty after Hide or stage removal, which null the record label until
		/// ShowRecordLabel recreates it.
		/// </summary>
		public string recordLabelStr
		{
			get
			{
				if (_recordLabel != null)
				{
					return _recordLabel.text;
				}
				return string.Empty;
			}
		}

		public string levelProgressStr
		{
			get
			{
				if (this._levelProgress != null)
				{
					return this._levelProgress.progressStr;
				}
				return string.Empty;
			}
		}

		public float levelProgressValue
		{
			get
			{
				if (this._levelProgress != null)
				{
					return this._levelProgress.progressValue;
				}
				return 0f;
			}
		}

		public string levelProgressLastValueStr
		{
			get
			{
				if (this._levelProgress != null)
				{
					return this._levelProgress.progressLastValue.ToString();
				}
				return string.Empty;
			}
		}

		public string percentStr
		{
			get
			{
				// Truncates rather than rounds: a progress of 0.876 gives "87%".
				return string.Format("{0}%", (int)(this.levelProgressValue * 100f));
			}
		}

		public string levelLabelStr
		{
			get
			{
				if (this._levelLabel != null)
				{
					return this._levelLabel.text;
				}
				return string.Empty;
			}
		}

		public string labelCollectedStr
		{
			get
			{
				if (this._labelCollected != null)
				{
					return this._labelCollected.text;
				}
				return string.Empty;
			}
		}

		public string buttonTripleCoinsStr
		{
			get
			{
				if (this._buttonTripleCoins != null)
				{
					return this._buttonTripleCoins.priceLabelStr;
				}
				return string.Empty;
			}
		}

		public string tapToContinueLabelStr
		{
			get
			{
				if (this._tapToContinueLabel != null)
				{
					return this._tapToContinueLabel.text;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Has no null guard; it relies on _levelProgress being set in the constructor.
		/// </summary>
		public bool levelProgressIsFull
		{
			get
			{
				return this._levelProgress.isFull;
			}
		}

		/// <summary>
		/// Always true, so ShowCoinSpacer always slides the coin panel in.
		/// </summary>
		public bool showCoinsCollected
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// On a watched video, credits twice the coins collected this game (40 collected adds 80),
		/// saves, and plays a coin burst.
		/// </summary>
		private void RewardedVideoComplete(bool videoWatched)
		{
			if (videoWatched)
			{
				long collectedCoins = Stats.instance.coinsCollectedGame;
				CoinBar.instance.autoUpdateBalance = true;
				Stats.instance.coinsBalance += collectedCoins * 2L;
				Stats.instance.Save();
				BallBlastGame.instance.CreateCoinBurst(collectedCoins);
			}
			// The panel leaves whatever the result, so a failed video cannot be retried from it.
			this.HideCoinSpacer();
		}

		/// <summary>
		/// Reapplies theme colors to every background and label. The score color depends on the
		/// current state, so ShowGame sets the bullet color again after its state change.
		/// </summary>
		private void UpdateColors()
		{
			this._labelColor = ThemeManager.instance.textColor;
			this._background.color = this._themeManager.menuColor;
			this._scoreLabel.color = ((this.scoreBoardState != ScoreBoardStates.Game) ? this._themeManager.textColor : this._themeManager.bulletColor);
			if (this._recordLabel != null)
			{
				this._recordLabel.color = this._themeManager.textColor;
			}
			this._backgroundCoinSpacer.color = this._themeManager.menuColor;
			if (this._backgroundLevelSpacer != null)
			{
				this._backgroundLevelSpacer.color = this._themeManager.menuColor;
			}
		}

		/// <summary>
		/// Update is only ticked while the panel is on stage.
		/// </summary>
		public override void HandleAddedToStage()
		{
			base.HandleAddedToStage();
			this.ListenForUpdate(this.Update);
		}

		/// <summary>
		/// Stops the per-frame listener first, then discards the record and level labels. The Show
		/// methods recreate them when they are null.
		/// </summary>
		public override void HandleRemovedFromStage()
		{
			this.RemoveListenForUpdate();
			if (this._recordLabel != null)
			{
				this._recordLabel.RemoveFromContainer();
				this._recordLabel = null;
			}
			if (this._levelLabel != null)
			{
				this._levelLabel.RemoveFromContainer();
				this._levelLabel = null;
			}
			base.HandleRemovedFromStage();
		}

		/// <summary>
		/// Fits the record label to the panel width less margins and keeps the result as the base
		/// scale that Update pulses around.
		/// </summary>
		private void FitRecordLabel()
		{
			this._recordLabelContainer.UpdatePositions();
			Effects.ScaleToFitWidth(this._recordLabel, this._background.width - Defines.GUI_SPACING * 2f);
			this._recordLabelScale = this._recordLabel.scale;
		}

		/// <summary>
		/// Scales the container rather than the label, so Update also pulses the container's scale.
		/// </summary>
		private void FitLevelLabel()
		{
			this._levelLabelContainer.UpdatePositions();
			Effects.ScaleToFitWidth(this._levelLabelContainer, this._background.width - Defines.GUI_SPACING * 2f);
			this._levelLabelScale = this._levelLabelContainer.scale;
		}
		 

		/// <summary>
		/// Resets the panel for a new game, puts it on stage if needed, and tweens it in 0.5 s from
		/// the hidden height down to _gameY.
		/// </summary>
		public void ShowGame()
		{
			this.UpdateColors();
			// Current and destination are equal, so Update skips score color blending during play.
			this._labelColorProgress = 0f;
			this._labelColorCurrent = 0f;
			this._labelColorDest = 0f;
			this.isVisible = true;
			if (!this.isOnStage)
			{
				BallBlastMain.stageGui.AddChild(ScoreBoard.instance);
			}

			this._recordLabelContainer.isVisible = false;
			// IncScore counts up from this value.
			this._displayedScore = Stats.instance.scoreGame;
			this._scoreLabel.isVisible = true;

			// Scores up to 99,999 are grouped, so 12345 shows as "12,345"; larger scores use the
			// ToSimpleK form.
			if (Stats.instance.scoreGame <= 99999)
			{
				this._scoreLabel.text = Stats.instance.scoreGame.ToString("#,##0");
			}
			else
			{
				this._scoreLabel.text = Stats.instance.scoreGame.ToSimpleK();
			}

			this._scoreLabel.scale = 0.25f;
			this._scoreLabel.color = ThemeManager.instance.bulletColor;
			// The prompt stays off the panel until game over.
			this._tapToContinueLabel.RemoveFromContainer();
			this._tapToContinueLabel.color = ThemeManager.instance.tapToStartColor;
			if (Core.gameMode == GameModes.Levels)
			{
				this._levelProgress.Reset(Stats.instance.currentLevel);
				// In Levels mode only the bar shows during play; the label and the level
				// background stay hidden.
				this._levelSpacer.y = this._levelSpacerGameY;
				this._levelSpacer.isVisible = true;
				this._levelLabelContainer.isVisible = false;
				this._backgroundLevelSpacer.isVisible = false;
			}
			else
			{
				this._levelSpacer.isVisible = false;
			}
			this._background.isVisible = false;
			this.x = 0f;
			// Starts from the hidden height so the tween slides the panel in from above.
			this.y = this._hiddenY;

			Go.to(this, 0.5f, new TweenConfig().floatProp("y", this._gameY, false).setEaseType(EaseType.BackOut));


			// Parks the coin panel one GUI width to the left. ShowCoinSpacer slides it to x = 0,
			// and HideCoinSpacer slides it out to the right.
			this._coinSpacer.x = -Core.guiWidth;
			// Allows the video reward again for the new game.
			this._tripleButtonUsed = false;
			this.scoreBoardState = ScoreBoardStates.Game;
			ScoreBoardUI.Instance.ShowGame();
		}

		/// <summary>
		/// Adds two additive ray sprites behind the spacer's content, each at a random angle. Both
		/// fade to 0.2 alpha after 0.5 s and turn in opposite directions (+180 and -230 degrees)
		/// over 2.5 s. They fade out from 2.25 s and are removed when that fade ends.
		/// </summary>
		private void AddRays(FSpacer spacer)
		{
			FSprite firstRays = new FSprite("Particles/Rays");
			firstRays.scale = 5f;
			firstRays.shader = FShader.Additive;
			spacer.AddChild(firstRays);
			firstRays.MoveToBack();
			firstRays.alpha = 0f;
			firstRays.rotation = NMRandom.Float(360f);
			Go.to(firstRays, 0.25f, new TweenConfig().setDelay(0.5f).floatProp("alpha", 0.2f, false));
			Go.to(firstRays, 2.5f, new TweenConfig().floatProp("rotation", firstRays.rotation + 180f, false));
			Go.to(firstRays, 0.25f, new TweenConfig().setDelay(2.25f).floatProp("alpha", 0f, false).removeWhenComplete());
			FSprite secondRays = new FSprite("Particles/Rays");
			secondRays.scale = 5f;
			secondRays.shader = FShader.Additive;
			spacer.AddChild(secondRays);
			secondRays.MoveToBack();
			secondRays.alpha = 0f;
			secondRays.rotation = NMRandom.Float(360f);
			Go.to(secondRays, 0.25f, new TweenConfig().setDelay(0.5f).floatProp("alpha", 0.2f, false));
			Go.to(secondRays, 2.5f, new TweenConfig().floatProp("rotation", secondRays.rotation - 230f, false));
			Go.to(secondRays, 0.25f, new TweenConfig().setDelay(2.25f).floatProp("alpha", 0f, false).removeWhenComplete());
		}

		private void ShowTapToContinueLabel(float yPos)
		{
			this._tapToContinueLabel.y = yPos;
			this._tapToContinueLabel.text = TextManager.GetInstance().GetText("TAP_TO_CONTINUE");
			this.AddStaticChild(this._tapToContinueLabel);
			this._tapToContinueLabel.alpha = 0f;
			// The prompt only appears 4 s after game over begins.
			Go.to(this._tapToContinueLabel, 0.5f, new TweenConfig().setDelay(4f).floatProp("alpha", 1f, false).setEaseType(EaseType.BackOut));
		}

		/// <summary>
		/// Picks the record text in priority order: new all-time record, daily record, session
		/// record, otherwise best score. Each record case needs a positive previous record, so a
		/// first-ever score never counts as a new record. For example, a previous record of 500 and
		/// a last score of 620 give NEW_RECORD with the pulsing effect.
		/// </summary>
		private void ShowRecordLabel(float delay)
		{
			this._labelColorProgress = 0f - delay;
			this._labelColorCurrent = 0f;
			// Update waits 0.65 s before blending the score color from the bullet color toward the
			// text color.
			this._labelColorProgressDelay = 0.65f;
			this._labelColorDest = 1f;
			string text = string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), Stats.instance.scoreRecord);
			this._colorshiftRecordLabel = false;
			if (Stats.instance.scoreLast > Stats.instance.scoreRecordPrevious && Stats.instance.scoreRecordPrevious > 0L)
			{
				text = string.Format(TextManager.GetInstance().GetText("NEW_RECORD"));
				this._colorshiftRecordLabel = true;
			}
			else if (Stats.instance.scoreLast > Stats.instance.scoreDailyRecordPrevious && Stats.instance.scoreDailyRecordPrevious > 0L)
			{
				text = string.Format(TextManager.GetInstance().GetText("DAILY_RECORD"));
				this._colorshiftRecordLabel = true;
			}
			else if (Stats.instance.scoreLast > Stats.instance.scoreSessionRecordPrevious && Stats.instance.scoreSessionRecordPrevious > 0L)
			{
				text = string.Format(TextManager.GetInstance().GetText("SESSION_RECORD"));
				this._colorshiftRecordLabel = true;
			}
			else
			{
				// Uses the same 99,999 cutoff as the score label.
				if (Stats.instance.scoreRecord > 99999L)
				{
					text = string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), Stats.instance.scoreRecord.ToSimpleK());
				}
				else
				{
					text = string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"));
				}
				this._colorshiftRecordLabel = false;
			}
			// A fresh label carrying the chosen text replaces any existing one.
			if (this._recordLabel != null)
			{
				this._recordLabel.RemoveFromContainer();
				this._recordLabel = null;
			}
			if (this._recordLabel == null)
			{
				this._recordLabel = new NMLabel(Assets.font, text, Defines.textFontSize, -1, -1);
				this._recordLabelContainer.AddChild(this._recordLabel);
			}
			this._recordLabelContainer.isVisible = true;
			// The scale is reset before fitting so an earlier fit does not shrink it further.
			this._recordLabelContainer.scale = 1f;
			this._recordLabel.color = ThemeManager.instance.textColor;
			this.FitRecordLabel();
			this._recordLabel.alpha = 0f;
			Go.to(this._recordLabel, 0.25f, new TweenConfig().setDelay(delay).floatProp("alpha", 1f, false).setEaseType(EaseType.Linear));
		}

		/// <summary>
		/// Moves the level panel after the delay; its label and background fade in 0.25 s later.
		/// </summary>
		private void ShowLevelProgress(float delay, float yPos, string text)
		{
			Go.to(this._levelSpacer, 0.5f, new TweenConfig().setDelay(delay).floatProp("y", yPos, false).setEaseType(EaseType.BackOut));
			if (this._levelLabel == null)
			{
				this._levelLabel = new NMLabel(Assets.font, string.Empty, Defines.textFontSizeSmall, -1, -1);
				this._levelLabelContainer.AddChild(this._levelLabel);
			}
			this._levelLabelContainer.isVisible = true;
			// The container returns to scale 1 before FitLevelLabel, so an earlier fit or pulse
			// does not carry over.
			this._levelLabelContainer.scale = 1f;
			this._levelLabel.text = text;
			this._levelLabel.color = ThemeManager.instance.textColor;
			this._levelLabel.alpha = 0f;
			this.FitLevelLabel();
			Go.to(this._levelLabel, 0.25f, new TweenConfig().setDelay(delay + 0.25f).floatProp("alpha", 1f, false).setEaseType(EaseType.Linear));
			this._backgroundLevelSpacer.isVisible = true;
			this._backgroundLevelSpacer.alpha = 0f;
			Go.to(this._backgroundLevelSpacer, 0.25f, new TweenConfig().setDelay(delay + 0.25f).floatProp("alpha", 1f, false).setEaseType(EaseType.Linear));
		}

		/// <summary>
		/// Sets the coin panel's height and refreshes its texts. The button shows twice this game's
		/// coins, so 40 collected shows 80. It slides in after 0.75 s and enables ScoreBoardUI's
		/// down control.
		/// </summary>
		private void ShowCoinSpacer(float yPos)
		{
			this._coinSpacer.y = yPos;
			this._labelCollected.text = TextManager.GetInstance().GetText("BONUS_COINS");
			this._buttonTripleCoins.UpdateLabels(Stats.instance.coinsCollectedGame * 2L);
			if (this.showCoinsCollected)
			{
				Go.to(this._coinSpacer, 0.5f, new TweenConfig().setDelay(0.75f).floatProp("x", 0f, false).setEaseType(EaseType.BackOut));
				SoundPlayer.instance.PlaySoundDelayed("Woosh", 0.75f);
				ScoreBoardUI.Instance.SetDownEnable(true);
			}
		}

		private void HideCoinSpacer()
		{
			Go.to(this._coinSpacer, 0.5f, new TweenConfig().setDelay(0.5f).floatProp("x", Core.guiWidth, false).setEaseType(EaseType.BackOut));
			SoundPlayer.instance.PlaySoundDelayed("Woosh", 0.5f);
			ScoreBoardUI.Instance.SetDownEnable(false);
		}

		/// <summary>
		/// On a cleared level the panel keeps its play height. The level panel moves to its cleared
		/// height with a pulsing label, rays and the prompt below it, and no coin offer or record
		/// line is shown.
		/// </summary>
		private void ShowLevelCleared(float delay)
		{
			SoundPlayer.instance.PlaySoundDelayed("Woosh", delay);
			string text = string.Format(TextManager.GetInstance().GetText("LEVEL_CLEARED"), Stats.instance.currentLevel);
			this.ShowLevelProgress(delay, this._levelSpacerLevelClearedY, text);
			this._colorshiftLevelLabel = true;
			this.ShowTapToContinueLabel(this._levelSpacerLevelClearedY - this._levelSpacer.halfHeight - this._tapToContinueLabel.height * 0.5f - Defines.GUI_SPACING * 4f);
			this.AddRays(this._levelSpacer);
		}

		/// <summary>
		/// Calling ShowLevelProgress 0.25 s early makes its label and background fades start
		/// exactly at the delay. The coin panel is stacked below both the background and the level
		/// panel.
		/// </summary>
		private void ShowLevelFailed(float delay)
		{
			string text = string.Format(TextManager.GetInstance().GetText("LEVEL_COMPLETED"), this._levelProgress.percentage);
			this.ShowLevelProgress(delay - 0.25f, this._levelSpacerLevelFailedY, text);
			this._colorshiftLevelLabel = false;
			this.ShowCoinSpacer(-this._background.height * 0.5f - this._levelSpacer.height - this._coinSpacer.height * 0.5f - Defines.GUI_SPACING * 2f);
			// Must run after ShowCoinSpacer, because it reads the coin panel's new y.
			this.ShowTapToContinueLabel(this._coinSpacer.y - this._coinSpacer.halfHeight - this._tapToContinueLabel.height * 0.5f - Defines.GUI_SPACING * 4f);
			this.ShowRecordLabel(delay);
			this._scoreLabel.isVisible = true;

			if (Stats.instance.scoreLast <= 99999)
			{
				this._scoreLabel.text = Stats.instance.scoreLast.ToString("#,##0");
			}
			else
			{
				this._scoreLabel.text = Stats.instance.scoreLast.ToSimpleK();
			}

			// Grows the score from its play size of 0.25 to 0.35.
			Go.to(_scoreLabel, 0.5f, new TweenConfig().setDelay(delay).floatProp("scale", 0.35f, false).setEaseType(EaseType.BackOut));
			Go.to(this, 0.5f, new TweenConfig().setDelay(delay).floatProp("y", this._gameOverY, false).setEaseType(EaseType.BackOut));
			SoundPlayer.instance.PlaySoundDelayed("Woosh", delay);
			this._background.isVisible = true;
			this._background.alpha = 0f;
			Go.to(this._background, 0.25f, new TweenConfig().setDelay(delay).floatProp("alpha", 1f, false).setEaseType(EaseType.Linear));
		}

		/// <summary>
		/// The classic layout matches a failed level but has no level panel, so the coin panel sits
		/// directly under the background.
		/// </summary>
		private void ShowGameOverClassic(float delay)
		{
			this._labelCollected.text = TextManager.GetInstance().GetText("BONUS_COINS");
			this.ShowCoinSpacer(-this._background.height * 0.5f - this._coinSpacer.height * 0.5f - Defines.GUI_SPACING * 2f);
			this.ShowTapToContinueLabel(this._coinSpacer.y - this._coinSpacer.halfHeight - this._tapToContinueLabel.height * 0.5f - Defines.GUI_SPACING * 4f);
			this.ShowRecordLabel(delay);
			this._scoreLabel.isVisible = true;

			if (Stats.instance.scoreLast <= 99999)
			{
				this._scoreLabel.text = Stats.instance.scoreLast.ToString("#,##0");
			}
			else
			{
				this._scoreLabel.text = Stats.instance.scoreLast.ToSimpleK();
			}

			Go.to(this._scoreLabel, 0.5f, new TweenConfig().setDelay(delay).floatProp("scale", 0.35f, false).setEaseType(EaseType.BackOut));
			Go.to(this, 0.5f, new TweenConfig().setDelay(delay).floatProp("y", this._gameOverY, false).setEaseType(EaseType.BackOut));

			SoundPlayer.instance.PlaySoundDelayed("Woosh", delay);

			this._background.isVisible = true;
			this._background.alpha = 0f;
			Go.to(this._background, 0.25f, new TweenConfig().setDelay(delay).floatProp("alpha", 1f, false).setEaseType(EaseType.Linear));
		}

		public void ShowGameOver(float delay)
		{
			this.UpdateColors();
			if (!this.isOnStage)
			{
				BallBlastMain.stageGui.AddChild(ScoreBoard.instance);
			}
			if (Core.gameMode == GameModes.Levels)
			{
				// Progress is refreshed before isFull is read to choose between the cleared and
				// failed layouts.
				this._levelProgress.UpdateProgress();
				this._levelProgress.Update();
				if (this._levelProgress.isFull)
				{
					this.ShowLevelCleared(delay);
				}
				else
				{
					this.ShowLevelFailed(delay);
				}
			}
			else
			{
				this.ShowGameOverClassic(delay);
			}
			// Once Game_Over is set, IncScore ignores further points.
			this.scoreBoardState = ScoreBoardStates.Game_Over;
			ScoreBoardUI.Instance.ShowGameOver();
		}

		/// <summary>
		/// Discards both dynamic labels and moves the panel a GUI width left to the hidden height.
		/// ShowGame sets x back to 0.
		/// </summary>
		public void Hide()
		{
			if (this._recordLabel != null)
			{
				this._recordLabel.RemoveFromContainer();
				this._recordLabel = null;
			}
			if (this._levelLabel != null)
			{
				this._levelLabel.RemoveFromContainer();
				this._levelLabel = null;
			}
			this.x -= Core.guiWidth;
			this.y = this._hiddenY;
			this.scoreBoardState = ScoreBoardStates.Hidden;
			this.isVisible = false;
			ScoreBoardUI.Instance.CloseUI();
		}

		/// <summary>
		/// Only counts while playing. A running bump is not restarted, and further points just
		/// update the text. With 5 points added at 99,998 the total becomes 100,003, which switches
		/// to the ToSimpleK form.
		/// </summary>
		public void IncScore(int amount)
		{
			if (this.scoreBoardState == ScoreBoardStates.Game)
			{
				this._displayedScore += amount;

				if (this._displayedScore <= 99999)
				{
					this._scoreLabel.text = this._displayedScore.ToString("#,##0");
				}
				else
				{
					this._scoreLabel.text = this._displayedScore.ToSimpleK();
				}

				if (!this._bumpingScore && this._displayedScore > 0L)
				{
					this._bumpingScore = true;
					this._bumpProgress = 0f;
				}
			}
		}

		public void Update()
		{
			if (this.stage == null)
			{
				return;
			}
			// Moves the blend value toward its destination using Merge with a rate of 2 ×
			// Core.time. At 0 the score shows the bullet color and at 1 the text color.
			if (this._labelColorCurrent != this._labelColorDest)
			{
				if (this._labelColorProgressDelay > 0f)
				{
					this._labelColorProgressDelay -= Core.time;
				}
				else
				{
					this._labelColorCurrent = NMMath.Merge(this._labelColorCurrent, this._labelColorDest, 2f * Core.time);
					this._labelColor = Color.Lerp(ThemeManager.instance.bulletColor, ThemeManager.instance.textColor, this._labelColorCurrent);
					this._scoreLabel.color = this._labelColor;
				}
			}
			if (this._colorshiftRecordLabel && this._recordLabel != null)
			{
				// The phase advances 5 radians per second. Unity's Color.Lerp clamps its factor,
				// so the color stays at the base during the negative half of the sine. The scale
				// swings ±2.5% around the fitted scale.
				this._colorShiftProgress += Core.time * 5f;
				this._recordLabel.color = Color.Lerp(this._labelColor, ThemeManager.instance.gameOverHightLightColor, Mathf.Sin(this._colorShiftProgress));
				this._recordLabel.scale = this._recordLabelScale + Mathf.Sin(this._colorShiftProgress) * this._recordLabelScale * 0.025f;
			}
			if (this._colorshiftLevelLabel && this._levelLabel != null)
			{
				this._colorShiftLevelProgress += Core.time * 5f;
				this._levelLabel.color = Color.Lerp(this._labelColor, ThemeManager.instance.gameOverHightLightColor, Mathf.Sin(this._colorShiftLevelProgress));
				this._levelLabelContainer.scale = this._levelLabelScale + Mathf.Sin(this._colorShiftLevelProgress) * this._levelLabelScale * 0.025f;
			}
			if (this._bumpingScore)
			{
				// The bump lasts 0.2 s. The scale peaks at 0.30 when the progress is 0.5, then
				// snaps back to 0.25.
				this._bumpProgress += Core.time * 5f;
				this._scoreLabel.scale = 0.25f + Mathf.Sin(this._bumpProgress * Mathf.PI) * 0.05f;
				if (this._bumpProgress >= 1f)
				{
					this._scoreLabel.scale = 0.25f;
					this._bumpingScore = false;
					this._bumpProgress = 0f;
				}
			}
		}

		/// <summary>
		/// 看视频，双倍回报
		/// </summary>
		public void TripleClick()
		{
			// Once the video has been asked for, further clicks this game are ignored, also while
			// its result is still on the way.
			if (!this._tripleButtonUsed)
			{
				this._tripleButtonUsed = true;
				// The result is passed straight on; RewardedVideoComplete credits coins only when
				// it is true.
				SDKManager.ShowVideoAds(25, (bool result) =>
				{
					this.RewardedVideoComplete(result);
				});
			}
		}

		private static ScoreBoard _instance;

		private ThemeManager _themeManager;

		/// <summary>
		/// UpdateColors and IncScore read this state.
		/// </summary>
		public ScoreBoardStates scoreBoardState;

		private FSliceSprite _background;

		private FLabel _scoreLabel;

		private FSpacer _recordLabelContainer;

		private NMLabel _recordLabel;

		/// <summary>
		/// The scale after fitting, which Update pulses around.
		/// </summary>
		private float _recordLabelScale;

		/// <summary>
		/// These three heights are positions of the panel's centre in its parent.
		/// </summary>
		private float _hiddenY;

		private float _gameY;

		private float _gameOverY;

		private bool _colorshiftRecordLabel;

		private float _colorShiftProgress;

		private bool _colorshiftLevelLabel;

		private float _colorShiftLevelProgress;

		/// <summary>
		/// Counts separately from Stats during play and is reseeded from Stats.instance.scoreGame
		/// by ShowGame.
		/// </summary>
		private long _displayedScore;

		private bool _bumpingScore;

		private float _bumpProgress;

		private float _labelColorProgressDelay;

		private float _labelColorProgress;

		/// <summary>
		/// The blend value that Update moves toward _labelColorDest.
		/// </summary>
		private float _labelColorCurrent;

		private float _labelColorDest;

		/// <summary>
		/// The score color last blended by Update; the record and level label pulses start from it.
		/// </summary>
		private Color _labelColor;

		private FSpacer _levelSpacer;

		private LevelProgress _levelProgress;

		private FSpacer _levelLabelContainer;

		private NMLabel _levelLabel;

		private float _levelLabelScale;

		private FSliceSprite _backgroundLevelSpacer;

		private float _levelSpacerGameY;

		private float _levelSpacerLevelFailedY;

		private float _levelSpacerLevelClearedY;

		private FSpacer _coinSpacer;

		private NMLabel _labelCollected;

		private ButtonUpgrade _buttonTripleCoins;

		private FSliceSprite _backgroundCoinSpacer;

		/// <summary>
		/// Set on the first click of the reward button and cleared by ShowGame.
		/// </summary>
		private bool _tripleButtonUsed;

		private NMLabel _tapToContinueLabel;
	}
}
