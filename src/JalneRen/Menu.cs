/*
 * Builds and runs the main menu overlay: a tilted logo with the record and level stats, a
 * tutorial, a top button bar and four bottom upgrade tabs. One lazily created instance is shown
 * with Open and hidden with Close. Each part either snaps to a stored open or closed position or
 * is tweened there, while menuState passes through Opening or Closing. Update runs each frame
 * while the menu or its tabs are visible. It ends those transitions after 0.3 seconds, cross-fades
 * the record and level labels in level mode, refreshes tabs when the coin balance changes, and
 * rebuilds labels once whenever a theme, stat or language change has marked them dirty.
 */
using System;
using System.Runtime.CompilerServices;
using JsonFx.Json;
using UnityEngine;

namespace JalneRen
{
	public class Menu : FContainer
	{
		/// <summary>
		/// The build order matters: CreateTabs calls SetLogoColor, which colours the logo, record
		/// badge, record label and level label, so all four must exist before it runs.
		/// </summary>
		public Menu()
		{
			GameRoomMgr.Instance.AddFNode(this);

			this._logoContainer = new FContainer();
			this._logoShadow = new FSprite("Logo");
			this._logoShadow.color = ThemeManager.instance.shadowColor;
			this._logoShadow.x = 3f;
			this._logoShadow.y = -3f;
			this._logoContainer.rotation = -10f;
			this._logoContainer.AddChild(this._logoShadow);
			this._logo = new FSprite("Logo");
			this._logoContainer.AddChild(this._logo);
			this._statContainer = new FSpacer(FSpacerType.Horizontal, false);
			this._recordSpacer = new FSpacer(FSpacerType.Horizontal, false);
			this._recordSpacer.marginTop = Defines.GUI_SPACING;
			this._recordSpacer.spacing = Defines.GUI_SPACING;
			this._recordBadge = new FSprite("Crown");
			this._recordSpacer.AddChild(this._recordBadge);
			this._recordLabel = new FLabel("Font_Big", "0");
			this._recordLabel.y = -3f;
			this._recordSpacer.AddChild(this._recordLabel);
			this._recordSpacer.UpdatePositions();
			this._statContainer.AddChild(this._recordSpacer);
			this._statContainer.UpdatePositions();
			this._logoContainer.AddChild(this._statContainer);
			this._statContainer.x = 0f;
			// Hangs the stat row under the logo. For example, with a logo 100 high, a record row
			// 40 high and a spacing of 10, y = -50 - 20 - 10 = -80.
			this._statContainer.y = -this._logo.height * 0.5f - this._recordSpacer.halfHeight - Defines.GUI_SPACING;
			this._levelSpacer = new FSpacer(FSpacerType.Horizontal, false);
			this._levelLabel = new NMLabel(Assets.font, "Level 1", Defines.textFontSize, -1, -1);
			this._levelSpacer.AddChild(this._levelLabel);
			this._statContainer.AddChild(this._levelSpacer);
			// The background starts fully transparent. UpdateColors recolours it but never changes
			// its alpha.
			this._logoBackground = new FSliceSprite("Shadow", 0f, 0f, 10f, 10f, 10f, 10f);
			this._logoBackground.width = 240f;
			this._logoBackground.height = 90f;
			this._logoBackground.y = 0f;
			this._logoBackground.alpha = 0f;
			this._logoContainer.AddChild(this._logoBackground);
			// Moved to the back so the logo and its shadow draw over it.
			this._logoBackground.MoveToBack();
			base.AddChild(this._logoContainer);
			// The open position is 55% of the half-height above centre. The closed position is
			// above the top edge by one logo height, so the tween starts and ends fully off
			// screen.
			this._logoContainer.y = Core.guiHalfHeight * 0.55f;
			this._logoOpenY = this._logoContainer.y;
			this._logoCloseY = Core.guiHalfHeight + this._logo.height;
			this.CreateTutorial();
			this.CreateButtonBar();
			this.CreateTabs();
			this.UpdateColors();
			// Applies only while the menu is on stage; Open calls UpdateColors again after adding
			// it.
			ThemeManager.instance.ThemeSwitched += UpdateColors;
			this.ListenForUpdate(this.Update);
			// Only flags the labels. Update rebuilds them, so several stat events in one frame
			// cause a single refresh.
			Stats.instance.StatsUpdated += delegate()
			{
				this._labelsAreDirty = true;
			};
		}

		/// <summary>
		/// Created on first access. Open attaches it to the GUI stage if it is not already there.
		/// </summary>
		public static Menu instance
		{
			get
			{
				if (Menu._instance == null)
				{
					Menu._instance = new Menu();
				}
				return Menu._instance;
			}
		}

		/// <summary>
		/// The first tab's content height plus the height of its tab button.
		/// </summary>
		public float tabHeight
		{
			get
			{
				return this._tabFireFrequency.height + this._tabFireFrequency.tabHeight;
			}
		}

		public FSpacer tabSpacer
		{
			get
			{
				return this._tabSpacer;
			}
		}

		public Tab tabFireFrequency
		{
			get
			{
				return this._tabFireFrequency;
			}
		}

		public Tab tabFirePower
		{
			get
			{
				return this._tabFirePower;
			}
		}

		public Tab tabCoins
		{
			get
			{
				return this._tabCoins;
			}
		}

		public Tab tabOffline
		{
			get
			{
				return this._tabOffline;
			}
		}

		public Tutorial tutorial
		{
			get
			{
				return this._tutorial;
			}
		}

		public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
		{
			base.Redraw(shouldForceDirty, shouldUpdateDepth);
		}

		/// <summary>
		/// Each tab is built, given its content and added to the shared spacer. The spacer lives on
		/// its own stage layer and is added there by Open.
		/// </summary>
		private void CreateTabs()
		{
			// The bottom safe area is added so tab content clears it.
			float contentHeight = 100f + Core.safeAreaBottom;
			this._tabSpacer = new FSpacer(FSpacerType.Horizontal, false);
			GameRoomMgr.Instance.AddFNode(this._tabSpacer);
			this._tabFireFrequency = new TabFireFrequency("Button_Speed", -Core.guiHalfWidth + Defines.GUI_SPACING, Core.guiWidth, contentHeight, RXColor.GetColorFromHex(0xFF5A00u));
			this._tabFireFrequency.CreateContent();
			this._tabSpacer.AddChild(this._tabFireFrequency);
			// Each later tab gets the previous tab's tabX plus half its tab width plus
			// tabButtonSpace (5). For example, a first tab at tabX -150 with width 60 makes the
			// next tab receive -150 + 30 + 5 = -115.
			this._tabFirePower = new TabFirePower("Button_Power", this._tabFireFrequency.tabX + this._tabFireFrequency.tabWidth * 0.5f + this.tabButtonSpace, Core.guiWidth, contentHeight, RXColor.GetColorFromHex(0xCA07E8u));
			this._tabFirePower.CreateContent();
			// Only the first tab starts enabled; CheckTabUnlocks enables the others.
			this._tabFirePower.SetEnabled(false);
			this._tabSpacer.AddChild(this._tabFirePower);
			this._tabCoins = new TabCoins("Button_Coins", this._tabFirePower.tabX + this._tabFirePower.tabWidth * 0.5f + this.tabButtonSpace, Core.guiWidth, contentHeight, RXColor.GetColorFromHex(0x097AFFu));
			this._tabCoins.CreateContent();
			this._tabCoins.SetEnabled(false);
			this._tabSpacer.AddChild(this._tabCoins);
			this._tabOffline = new TabOffline("Button_Offline", this._tabCoins.tabX + this._tabCoins.tabWidth * 0.5f + this.tabButtonSpace, Core.guiWidth, contentHeight, RXColor.GetColorFromHex(0xFFDC03u));
			this._tabOffline.CreateContent();
			this._tabOffline.SetEnabled(false);
			this._tabSpacer.AddChild(this._tabOffline);
			this._tabManager = new TabManager();
			this._tabManager.AddTab(this._tabFireFrequency);
			this._tabManager.AddTab(this._tabFirePower);
			this._tabManager.AddTab(this._tabCoins);
			this._tabManager.AddTab(this._tabOffline);
			// The logo starts in the first tab's colour.
			this.SetLogoColor(RXColor.GetColorFromHex(0xFF5A00u));
			// Brought to the front so the first tab draws over its neighbours.
			this._tabFireFrequency.MoveToFront();
			// In the open position the spacer's centre sits half its height above the bottom edge.
			// The closed position drops it by the content height plus the tab button height, which
			// moves it below the screen.
			this._tabSpacer.y = -Core.guiHalfHeight + this._tabFireFrequency.height * 0.5f;
			this._tabsOpenY = this._tabSpacer.y;
			this._tabsClosedY = this._tabSpacer.y - contentHeight - this._tabFireFrequency.tabHeight;
			// Needs _tabManager, so it runs after all tabs are registered.
			this.SwitchToFirstTab();
		}

		private void CreateButtonBar()
		{
			this._buttonBar = new ButtonBar();
			base.AddChild(this._buttonBar);
			// Anchored at the top left, inset by half a button plus spacing and below the top safe
			// area. The closed y lies above the top edge.
			this._buttonBar.x = -Core.guiHalfWidth + this._buttonBar.buttonHeight * 0.5f + Defines.GUI_SPACING;
			this._buttonBar.y = Core.guiHalfHeight - this._buttonBar.buttonHeight * 0.5f - Core.safeAreaTop - Defines.GUI_SPACING * 2f;
			this._buttonBarOpenY = this._buttonBar.y;
			this._buttonBarCloseY = Core.guiHalfHeight + this._buttonBar.buttonHeight;
			// Optional buttons are null-checked. buttonPrivacy and buttonLanguage are subscribed
			// without a check, so the code relies on ButtonBar always providing them.
			if (this._buttonBar.themesButton != null)
			{
				// Themes and cannons react on press; the other buttons react on release.
				this._buttonBar.themesButton.SignalPress += delegate(FButton a)
				{
					this.ThemeClick();
				};
			}
			if (this._buttonBar.cannonsButton != null)
			{
				this._buttonBar.cannonsButton.SignalPress += delegate(FButton a)
				{
					this.CannonClick();
				};
			}
			if (this._buttonBar.buttonSound != null)
			{
				// Syncs the icon with the saved setting before wiring the toggle.
				this._buttonBar.UpdateSoundButton();
				this._buttonBar.buttonSound.SignalRelease += delegate(FButton a)
				{
					this.SoundClick();
				};
			}
			if (this._buttonBar.buttonVibration != null)
			{
				this._buttonBar.UpdateVibrationButton();
				this._buttonBar.buttonVibration.SignalRelease += delegate(FButton a)
				{
					this.VibrationClick();
				};
			}
			this._buttonBar.buttonPrivacy.SignalRelease += delegate(FButton a)
			{
				this.PrivacyClick();
			};
			if (this._buttonBar.buttonPrivacyInfo != null)
			{
				this._buttonBar.buttonPrivacyInfo.SignalRelease += delegate(FButton a)
				{
					this.PrivacyInfoClick();
				};
			}
			this._buttonBar.buttonLanguage.SignalRelease += delegate(FButton a)
			{
				this.LanguageClick();
			};
			if (this._buttonBar.buttonNoAds != null)
			{
				this._buttonBar.buttonNoAds.SignalRelease += delegate(FButton a)
				{
					this.NoAdsClick();
				};
			}
			if (this._buttonBar.buttonRestore != null)
			{
				this._buttonBar.buttonRestore.SignalRelease += delegate(FButton a)
				{
				};
			}
		}

		/// <summary>
		/// Passed as the completion callback to the GDPR settings screen in PrivacyClick.
		/// </summary>
		public void OnSettingsClosed()
		{
			this.dialogOpen = false;
		}

		public void Reset()
		{
			this._tabManager.UpdateContents();
		}

		public void SwitchToFirstTab()
		{
			this._tabManager.SwitchToTab(this._tabFireFrequency);
		}

		/// <summary>
		/// The tutorial is a child of the menu itself. UpdateLanguage replaces it by calling this
		/// again.
		/// </summary>
		private void CreateTutorial()
		{
			this._tutorial = new Tutorial();
			this._tutorial.y = -10f;
			base.AddChild(this._tutorial);
		}

		public void UpdateProgress()
		{
			this._buttonBar.UpdateProgress();
			this._buttonBar.UpdateNewThemesBadge();
			this._buttonBar.UpdateNewCannonsBadge();
		}

		/// <summary>
		/// Does nothing while the menu is off stage.
		/// </summary>
		private void UpdateColors()
		{
			if (this._isOnStage)
			{
				this._buttonBar.UpdateColors();
				this._logoShadow.color = ThemeManager.instance.shadowColor;
				this._logoBackground.color = ThemeManager.instance.menuColor;
				this._labelsAreDirty = true;
			}
		}

		/// <summary>
		/// The old tutorial is destroyed and rebuilt so its text is created in the newly chosen
		/// language. Then the boss message, tab contents and labels are refreshed.
		/// </summary>
		private void UpdateLanguage()
		{
			if (this._tutorial != null)
			{
				this._tutorial.Destroy();
				this._tutorial.RemoveFromContainer();
				this._tutorial = null;
			}
			this.CreateTutorial();
			BossMessage.instance.UpdateLanguage();
			this._tabManager.UpdateContents();
			this._labelsAreDirty = true;
		}

		public void SetLogoColor(Color col)
		{
			this._logo.color = col;
			this._recordBadge.color = col;
			this._recordLabel.color = col;
			if (this._levelLabel != null)
			{
				this._levelLabel.color = col;
			}
		}

		/// <summary>
		/// An unlock chain: each tab is enabled once at least one upgrade from the tab before it
		/// has been bought. Nothing here disables a tab again.
		/// </summary>
		public void CheckTabUnlocks()
		{
			if (Stats.instance.bulletFrequencyUpgradesBought >= 1)
			{
				this._tabFirePower.SetEnabled(true);
			}
			if (Stats.instance.bulletPowerUpgradesBought >= 1)
			{
				this._tabCoins.SetEnabled(true);
			}
			if (Stats.instance.coinUpgradesBought >= 1)
			{
				this._tabOffline.SetEnabled(true);
			}
		}

		private void UpdateRecord()
		{
			// The record row stays hidden while the record is 0. "#,##0" adds group separators, so
			// 1234567 shows as "1,234,567".
			this._recordSpacer.isVisible = (Stats.instance.scoreRecord > 0L);
			this._recordLabel.text = string.Empty + Stats.instance.scoreRecord.ToString("#,##0");
			this._recordSpacer.UpdatePositions();
			this._recordSpacer.alpha = 1f;
			// The localized "LEVEL" text is used as a format string, with the current level as
			// argument 0. The label starts transparent and Update fades it in.
			this._levelLabel.text = string.Format(TextManager.GetInstance().GetText("LEVEL"), Stats.instance.currentLevel);
			this._levelLabel.alpha = 0f;
		}

		public void UpdateLabels()
		{
			this.UpdateRecord();
			this._tabManager.UpdateContents();
		}

		/// <summary>
		/// The tabs start at the closed position but visible. They slide up, after a 0.5 s delay,
		/// only if the player has played and holds coins, or has already bought a frequency
		/// upgrade. Otherwise they stay below the screen.
		/// </summary>
		public void OpenTabs()
		{
			this._tabSpacer.y = this._tabsClosedY;
			this._tabSpacer.isVisible = true;
			if ((Stats.instance.gamesPlayed > 0 && Stats.instance.coinsBalance > 0L) || Stats.instance.bulletFrequencyUpgradesBought > 0)
			{
				this.CheckTabUnlocks();
				MainUI.Instance.SetDownEnabled(true);
				Go.to(this._tabSpacer, 0.25f, new TweenConfig().setDelay(0.5f).floatProp("y", this._tabsOpenY, false).setEaseType(EaseType.SineOut));
			}
			this._progress = 0f;
			this.menuState = MenuStates.Opening;
			Stats.instance.CheckForFreeUpgrade();
			this._labelsAreDirty = true;
			this.UpdateLabels();
			this.UpdateColors();
			this.UpdateProgress();
		}

		/// <summary>
		/// Instant closing hides the tabs at once. Animated closing tweens them down under the same
		/// condition as OpenTabs and leaves hiding to Update once 0.3 s have passed.
		/// </summary>
		public void CloseTabs(bool instant = false)
		{
			if (instant)
			{
				this._tabSpacer.y = this._tabsClosedY;
				this._tabSpacer.isVisible = false;
				this.menuState = MenuStates.Closed;
				MainUI.Instance.SetDownEnabled(false);
			}
			else
			{
				if (Stats.instance.gamesPlayed > 0 && Stats.instance.coinsBalance > 0L || Stats.instance.bulletFrequencyUpgradesBought > 0)
				{
					this._tabSpacer.y = this._tabsOpenY;
					MainUI.Instance.SetDownEnabled(false);
					Go.to(this._tabSpacer, 0.25f, new TweenConfig().floatProp("y", this._tabsClosedY, false).setEaseType(EaseType.SineOut));
				}
				this._progress = 0f;
				this.menuState = MenuStates.Closing;
			}
		}

		/// <summary>
		/// Adds the menu and its tabs to their stages when needed, then either snaps every part to
		/// its open position or plays the staggered entrance.
		/// </summary>
		public void Open(bool instant = false)
		{
			base.isVisible = true;
			this._tabSpacer.isVisible = true;
			if (!base.isOnStage)
			{
				BallBlastMain.stageGui.AddChild(Menu._instance);
				BallBlastMain.stageTabs.AddChild(this._tabSpacer);
			}
			// Collapses the button bar instantly so each opening starts from its collapsed form.
			this._buttonBar.Close(true);
			if (instant)
			{
				this._logoContainer.y = this._logoOpenY;
				this._buttonBar.y = this._buttonBarOpenY;
				this._tutorial.x = 0f;
				this._tabSpacer.y = this._tabsOpenY;
				this.menuState = MenuStates.Open;
				MainUI.Instance.SetDownEnabled(true);
			}
			else
			{
				this._logoContainer.y = this._logoCloseY;
				// The logo drops in over 0.5 s, the button bar follows after a 0.5 s delay, and
				// the tutorial slides in from the left after 0.25 s.
				Go.to(this._logoContainer, 0.5f, new TweenConfig().floatProp("y", this._logoOpenY, false).setEaseType(EaseType.BackOut));
				this._buttonBar.y = this._buttonBarCloseY;
				Go.to(this._buttonBar, 0.5f, new TweenConfig().setDelay(0.5f).floatProp("y", this._buttonBarOpenY, false).setEaseType(EaseType.BackOut));
				this._tutorial.x = -Core.guiHalfWidth - this._tutorial.width;
				Go.to(this._tutorial, 0.5f, new TweenConfig().setDelay(0.25f).floatProp("x", 0f, false).setEaseType(EaseType.BackOut));
				this.OpenTabs();
				this._progress = 0f;
				this.menuState = MenuStates.Opening;
			}
			Stats.instance.CheckForFreeUpgrade();
			this.ShowTutorial();
			this._labelsAreDirty = true;
			this.UpdateColors();
			this.UpdateProgress();
			// After more than two games, with coins in hand and no frequency upgrade bought, a
			// pointer to the first tab's upgrade button replaces the normal tutorial. Update
			// removes it once the first upgrade is bought.
			if (Stats.instance.gamesPlayed > 2 && Stats.instance.coinsBalance > 0L && Stats.instance.bulletFrequencyUpgradesBought <= 0)
			{
				this._upgradeTutorial = new UpgradeTutorial(this._tabFireFrequency.upgradeButtonPos);
				base.AddChild(this._upgradeTutorial);
				this._upgradeTutorial.MoveToBack();
				CoinBar.instance.MoveToFront();
				HeartBar.instance.MoveToFront();
				this._logoContainer.MoveToBack();
				this.HideTutorial();
			}
			Stats.instance.CheckForFreeChest();
			// The free chest is offered only after at least one game.
			if (0 < Stats.instance.gamesPlayed)
			{
				MainUI.Instance.ShowFreeChest();
			}
			VoodooSauce.ShowGDPRBanner();
			MainUI.Instance.SetUpEnabled(true);
			MainUI.Instance.SetCenterEnabled(true);
		}

		/// <summary>
		/// Mirrors Open. The logo and button bar leave upward and the tutorial slides out to the
		/// right. Instant closing hides everything at once.
		/// </summary>
		public void Close(bool instant = false)
		{
			this._buttonBar.Close(false);
			if (instant)
			{
				this._logoContainer.y = this._logoCloseY;
				this._buttonBar.y = this._buttonBarCloseY;
				this._tutorial.x = 0f;
				this._tabSpacer.y = this._tabsClosedY;
				this.menuState = MenuStates.Closed;
				base.isVisible = false;
				this._tabSpacer.isVisible = false;
			}
			else
			{
				this._logoContainer.y = this._logoOpenY;
				Go.to(this._logoContainer, 0.5f, new TweenConfig().floatProp("y", this._logoCloseY, false).setEaseType(EaseType.BackOut));
				this._buttonBar.y = this._buttonBarOpenY;
				Go.to(this._buttonBar, 0.5f, new TweenConfig().floatProp("y", this._buttonBarCloseY, false).setEaseType(EaseType.BackOut));
				this._tutorial.x = 0f;
				Go.to(this._tutorial, 0.5f, new TweenConfig().floatProp("x", Core.guiHalfWidth + this._tutorial.width, false).setEaseType(EaseType.BackOut));
				this.CloseTabs(false);
				this._progress = 0f;
				this.menuState = MenuStates.Closing;
			}
			// Every MainUI region is disabled, whichever path ran.
			MainUI.Instance.HideFreeChest();
			MainUI.Instance.SetUpEnabled(false);
			MainUI.Instance.SetCenterEnabled(false);
			MainUI.Instance.SetDownEnabled(false);
		}

		public void HideTutorial()
		{
			MainUI.Instance.SetCenterEnabled(false);
			this._tutorial.isVisible = false;
		}

		public void ShowTutorial()
		{
			MainUI.Instance.SetCenterEnabled(true);
			this._tutorial.isVisible = true;
		}

		/// <summary>
		/// Nothing runs until the menu has a stage and either it or its tabs are visible.
		/// </summary>
		private void Update()
		{
			if (this._stage != null && (this.isVisible || this._tabSpacer.isVisible))
			{
				if (this._levelLabel.text != string.Empty && Core.gameMode == GameModes.Levels)
				{
					this._statsProgress += Core.time;
					// PingPong over 2 turns the running time into a triangle wave. At 0.5 s the
					// value is 0.5 and the record shows. At 1.5 s and at 2.5 s it is 1.5 and the
					// level shows. At 3.5 s it is back to 0.5. So the record shows for 1 s and the
					// level for 2 s in each 4 s cycle.
					float cycleTime = Mathf.PingPong(this._statsProgress, 2f);
					if (cycleTime < 1f)
					{
						this._levelLabel.alpha = NMMath.Merge(this._levelLabel.alpha, 0f, 10f * Core.time);
						this._recordSpacer.alpha = NMMath.Merge(this._recordSpacer.alpha, 1f, 10f * Core.time);
					}
					else
					{
						this._levelLabel.alpha = NMMath.Merge(this._levelLabel.alpha, 1f, 10f * Core.time);
						this._recordSpacer.alpha = NMMath.Merge(this._recordSpacer.alpha, 0f, 10f * Core.time);
					}
				}
				// The -1 start value makes the first visible frame always refresh the tabs.
				if (Stats.instance.coinsBalance != this._lastCheckedCoinBalance)
				{
					this._lastCheckedCoinBalance = Stats.instance.coinsBalance;
					this._tabManager.UpdateContents();
				}
				// Cleared only after the rebuild, so a flag set during UpdateLabels is lost.
				if (this._labelsAreDirty)
				{
					this.UpdateLabels();
					this._labelsAreDirty = false;
				}
				// Both transitions last 0.3 s of frame time. Closing ends by hiding the menu and
				// its tabs. The state reads Open while the 0.5 s entrance tweens may still be
				// running.
				if (this.menuState != MenuStates.Opening)
				{
					if (this.menuState == MenuStates.Closing)
					{
						this._progress += Core.time;
						if (this._progress > 0.3f)
						{
							this.menuState = MenuStates.Closed;
							this.isVisible = false;
							this._tabSpacer.isVisible = false;
						}
					}
				}
				else
				{
					this._progress += Core.time;
					if (this._progress > 0.3f)
					{
						this.menuState = MenuStates.Open;
					}
				}
				// Once the first frequency upgrade is bought, the upgrade pointer is removed and
				// the normal tutorial returns.
				if (this._upgradeTutorial != null && Stats.instance.bulletFrequencyUpgradesBought > 0)
				{
					this._upgradeTutorial.RemoveFromContainer();
					this._upgradeTutorial = null;
					this.ShowTutorial();
				}
			}
		}

		private void CreateProgressIndicator()
		{
			this._progressIndicator = new ProgressIndicator();
			BallBlastMain.stageTransition.AddChild(this._progressIndicator);
		}

		/// <summary>
		/// Each call creates a new indicator on the transition stage and fades it in over 0.3 s.
		/// </summary>
		public void ShowProgressIndicator()
		{
			this.CreateProgressIndicator();
			Go.to(this._progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1f, false));
		}

		/// <summary>
		/// Fades out over 0.3 s and is removed when the tween completes. The field is cleared at
		/// once, so a second call does nothing.
		/// </summary>
		private void HideProgressIndicator()
		{
			if (this._progressIndicator != null)
			{
				Go.to(this._progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0f, false).removeWhenComplete());
				this._progressIndicator = null;
			}
		}

		/// <summary>
		/// With the tabbed shop, the combined shop opens on its Themes tab and slides in from the
		/// side. Otherwise a separate themes dialog slides down. The coin and heart bars are raised
		/// above the dialog. dialogOpen stays true until the dialog's close handler clears it and
		/// refreshes the new-themes badge.
		/// </summary>
		public void ThemeClick()
		{
			if (Core.tabbedShop)
			{
				DialogShop dialog = new DialogShop(DialogShopTabs.Themes);
				dialog.Show(DialogAnimations.SlideLeft);
				BallBlastMain.stageTabs.AddChild(dialog);
				this.dialogOpen = true;
				CoinBar.instance.MoveToFront();
				HeartBar.instance.MoveToFront();
				dialog.DialogClosed += delegate(Dialog d)
				{
					this.dialogOpen = false;
					d.RemoveFromContainer();
					this._buttonBar.UpdateNewThemesBadge();
				};
			}
			else
			{
				DialogThemes dialog = new DialogThemes();
				dialog.Show(DialogAnimations.SlideDown);
				BallBlastMain.stageTabs.AddChild(dialog);
				this.dialogOpen = true;
				CoinBar.instance.MoveToFront();
				HeartBar.instance.MoveToFront();
				dialog.DialogClosed += delegate(Dialog d)
				{
					this.dialogOpen = false;
					d.RemoveFromContainer();
					this._buttonBar.UpdateNewThemesBadge();
				};
			}
		}

		/// <summary>
		/// Same flow as ThemeClick, opening cannons and refreshing the new-cannons badge on close.
		/// </summary>
		public void CannonClick()
		{
			if (Core.tabbedShop)
			{
				DialogShop dialog = new DialogShop(DialogShopTabs.Cannons);
				dialog.Show(DialogAnimations.SlideLeft);
				BallBlastMain.stageTabs.AddChild(dialog);
				this.dialogOpen = true;
				CoinBar.instance.MoveToFront();
				HeartBar.instance.MoveToFront();
				dialog.DialogClosed += delegate(Dialog d)
				{
					this.dialogOpen = false;
					d.RemoveFromContainer();
					this._buttonBar.UpdateNewCannonsBadge();
				};
			}
			else
			{
				DialogCannons dialog = new DialogCannons();
				dialog.Show(DialogAnimations.SlideDown);
				BallBlastMain.stageTabs.AddChild(dialog);
				this.dialogOpen = true;
				CoinBar.instance.MoveToFront();
				HeartBar.instance.MoveToFront();
				dialog.DialogClosed += delegate(Dialog d)
				{
					this.dialogOpen = false;
					d.RemoveFromContainer();
					this._buttonBar.UpdateNewCannonsBadge();
				};
			}
		}

		/// <summary>
		/// Flips and saves the setting, then applies full or zero volume to both sound players.
		/// </summary>
		public void SoundClick()
		{
			Settings.instance.soundFxOn = !Settings.instance.soundFxOn;
			Settings.instance.Save();
			SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1f : 0f);
			AudioManager.Instance.SetVolume(Settings.instance.soundFxOn ? 1f : 0f);
			this._buttonBar.UpdateSoundButton();
		}

		/// <summary>
		/// Flips and saves the setting. A single vibration confirms that it has been turned on.
		/// </summary>
		public void VibrationClick()
		{
			Settings.instance.vibrationOn = !Settings.instance.vibrationOn;
			Settings.instance.Save();
			this._buttonBar.UpdateVibrationButton();
			this.UpdateColors();
			if (Settings.instance.vibrationOn)
			{
				Handheld.Vibrate();
			}
		}

		/// <summary>
		/// dialogOpen is cleared by OnSettingsClosed when the settings screen reports that it has
		/// closed.
		/// </summary>
		public void PrivacyClick()
		{
			this._buttonBar.Close(false);
			this.dialogOpen = true;
			VoodooSauce.ShowGDPRSettings(this.OnSettingsClosed);
		}

		/// <summary>
		/// Opens the privacy policy page in the system browser.
		/// </summary>
		public void PrivacyInfoClick()
		{
			Application.OpenURL("https://www.publisher.example/app-privacy-policy");
		}

		/// <summary>
		/// Closing the language dialog triggers UpdateLanguage, which rebuilds the
		/// language-dependent parts of the menu.
		/// </summary>
		public void LanguageClick()
		{
			this._buttonBar.Close(false);
			DialogLanguage dialog = new DialogLanguage();
			dialog.Show(DialogAnimations.SlideDown);
			BallBlastMain.stageTabs.AddChild(dialog);
			this.dialogOpen = true;
			dialog.DialogClosed += delegate(Dialog d)
			{
				this.dialogOpen = false;
				d.RemoveFromContainer();
				this.UpdateLanguage();
			};
		}

		public void NoAdsClick()
		{
			this.ShowProgressIndicator();
		}

		private static Menu _instance;

		private FContainer _logoContainer;

		private FSliceSprite _logoBackground;

		private FSprite _logoShadow;

		private FSprite _logo;

		private float _logoOpenY;

		private float _logoCloseY;

		private FSpacer _statContainer;

		private FSpacer _recordSpacer;

		private FSprite _recordBadge;

		private FLabel _recordLabel;

		private FSpacer _levelSpacer;

		private NMLabel _levelLabel;

		/// <summary>
		/// Running time that drives the record and level cross-fade. It is never reset.
		/// </summary>
		private float _statsProgress;

		/// <summary>
		/// Last coin balance seen by Update. -1 means none seen yet.
		/// </summary>
		private long _lastCheckedCoinBalance = -1L;

		private TabManager _tabManager;

		private FSpacer _tabSpacer;

		private Tab _tabFireFrequency;

		private Tab _tabFirePower;

		private Tab _tabCoins;

		private Tab _tabOffline;

		private float _tabsOpenY;

		private float _tabsClosedY;

		/// <summary>
		/// Set by Open, Close and their tab helpers, and moved forward by Update.
		/// </summary>
		public MenuStates menuState;

		/// <summary>
		/// Seconds spent in the current Opening or Closing state.
		/// </summary>
		private float _progress;

		private Tutorial _tutorial;

		private ButtonBar _buttonBar;

		private float _buttonBarOpenY;

		private float _buttonBarCloseY;

		private float tabButtonSpace = 5f;

		private UpgradeTutorial _upgradeTutorial;

		private ProgressIndicator _progressIndicator;

		private bool _labelsAreDirty;

		/// <summary>
		/// True while a dialog opened from the menu is showing.
		/// </summary>
		public bool dialogOpen;
	}
}
