/*
 * Builds a fullscreen theme picker with a header, an unlocked-count row, a random-theme checkbox,
 * a horizontal scroll list holding one view per theme, and Info and OK buttons. The constructor
 * adds every widget in order between StartContent and EndContent. Button and theme-switch handlers
 * are attached when the dialog goes on stage and detached when it comes off. Tapping a theme in
 * the list, or pressing Info, opens a detail dialog for that theme. OK switches to the selected
 * theme if it is unlocked, then hides the dialog, and Update drives the scroll list every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalneRen
{
	public class DialogThemes : DialogBallBlast
	{
		private NMLabel _labelUnlocked;
		private FSprite _unlockedBadge;
		private FButton _buttonRandom;
		private List<FSpacer> _themeViews = new List<FSpacer>();
		private HorizontalScrollList _scrollList;

		private NMButton _buttonInfo;
		private NMButton _buttonOk;

		//***********************************************************************************
		// CONSTRUCTOR
		//***********************************************************************************
		public DialogThemes() : base("DialogThemes")
		{
			// The backdrop behind the dialog uses the current theme's dialog colour at 90%
			// opacity.
			_darkenColor = ThemeManager.instance.dialogColor;
			_darkenAlpha = 0.9f;

			StartContent();

			AddHeader (TextManager.GetInstance().GetText("SKINS"));
			AddDummy (10f, _content);

			FSpacer verticalSpacer = new FSpacer (FSpacerType.Vertical, false);
			verticalSpacer.spacing = Defines.GUI_SPACING * 2f;

			FSpacer horizontalSpacer = new FSpacer (FSpacerType.Horizontal, false);
			horizontalSpacer.spacing = Defines.GUI_SPACING;

			_unlockedBadge = new FSprite ("Lock_Tiny_Open");
			_unlockedBadge.y = 3f;
			_unlockedBadge.color = ThemeManager.instance.dialogTextColor;
			horizontalSpacer.AddChild (_unlockedBadge);

			String pattern = "{0}/{1}";
			// Shows unlocked over total, e.g. "3/12". It is computed once here, and UpdateColors
			// changes only its colour, not its text.
			string unlockedStr = String.Format (pattern, ThemeData.instance.CountUnlockedThemes (), ThemeData.instance.GetThemeCount ());
			_labelUnlocked = new NMLabel(Assets.font, unlockedStr, Defines.textFontSize, -1);
			_labelUnlocked.color = ThemeManager.instance.dialogTextColor;
			horizontalSpacer.AddChild (_labelUnlocked);

			_content.AddChild (horizontalSpacer);
			horizontalSpacer.UpdatePositions ();

			FSpacer randomSpacer = new FSpacer (FSpacerType.Horizontal, false);
			randomSpacer.spacing = Defines.GUI_SPACING * 1f;

			NMLabel labelRandom = new NMLabel (Assets.font, TextManager.GetInstance ().GetText ("RANDOM"), Defines.textFontSize, -1);
			labelRandom.scale = 0.8f;
			labelRandom.color = ThemeManager.instance.dialogTextColor;
			randomSpacer.AddChild (labelRandom);

			_buttonRandom = new FButton ("Checkbox_On");
			_buttonRandom.sprite.color = ThemeManager.instance.dialogTextColor;
			randomSpacer.AddChild (_buttonRandom);
			// Replaces the "Checkbox_On" element the button was created with by the one matching
			// the saved randomizeTheme setting.
			UpdateRandomButton ();

			randomSpacer.UpdatePositions ();
			_content.AddChild (randomSpacer);

			_content.UpdatePositions ();

			// build themeviews
			Color unlockedRowColor = Color.Lerp (ThemeManager.instance.dialogColor, ThemeManager.instance.buttonColor, 0.25f);
			// The row colours blend 25% and 50% from the dialog colour toward the button colour,
			// and the scroll list uses them for unlocked and selected rows.
			Color selectedRowColor = Color.Lerp (ThemeManager.instance.dialogColor, ThemeManager.instance.buttonColor, 0.50f);
			for (int i = 0; i < ThemeData.instance.GetThemeCount (); i++) {
				ThemeInfo themeInfo = ThemeData.instance.GetThemeInfo (i);

				// A theme whose info is null gets no view, so _themeViews can hold fewer entries
				// than GetThemeCount.
				if (themeInfo != null)
				{
					ThemeView themeView = new ThemeView (themeInfo.themeId, true);
					_themeViews.Add (themeView);

					// The "new" badge appears only on themes that are unlocked, not selected and
					// not yet used.
					if (themeInfo.unlocked && !themeInfo.selected && themeInfo.used <= 0) {
						themeView.AddNewBadge ();
					}
				}
			}

			_scrollList = new HorizontalScrollList (_themeViews, unlockedRowColor, selectedRowColor);

			_buttonInfo = NMButton.Create("Button");
			FSprite badge = _buttonInfo.AddBadge ("Button_Info");
			badge.color = ThemeManager.instance.buttonTextColor;

			_buttonOk = NMButton.CreateWithLabel("Button", Assets.font, Defines.buttonFontSize, ThemeManager.instance.buttonTextColor, TextManager.GetInstance().GetText("OK"), Defines.buttonTextOffset, true);

			// Calculate total height - part of that would be scroller, rest should be spacer and stuff

			float prefHeight = Core.guiHeight - _scrollList.height - _buttonOk.sprite.height;
			// The spare height is split around the list. For example, with guiHeight 1136, list
			// height 400 and button height 100: (1136 - 400 - 100) / 4 - 75 = 84, and that amount
			// is added once above and once below the list.
			prefHeight /= 4f;
			prefHeight -= 75f;
			AddDummy (prefHeight);

			_content.AddChild (_scrollList);

			AddDummy (prefHeight);

			FSpacer buttonSpacer = new FSpacer (FSpacerType.Horizontal, false);
			buttonSpacer.spacing = Defines.GUI_SPACING * 2f;
			if (_buttonInfo != null) {
				buttonSpacer.AddChild (_buttonInfo);
			}
			if (_buttonOk != null) {
				buttonSpacer.AddChild (_buttonOk);
			}
			buttonSpacer.UpdatePositions ();
			_content.AddChild (buttonSpacer);

			// Everything meant to be inside the dialog content has to be added before this call.
			EndContent (DialogModes.Fullscreen);

			ListenForUpdate (Update);

			// Set after EndContent, so it moves the finished dialog rather than a child.
			y = 20f; // Small offset upwards

			// This is subscribed in the constructor, not on stage add, so it stays attached across
			// stage add and remove. Spacers that are not ThemeViews are ignored.
			_scrollList.SpacerTapped += (FSpacer spacer) => {
				if (spacer != null && spacer is ThemeView) {
					ThemeView themeView = spacer as ThemeView;
					OpenThemeDialog(themeView.themeInfo);
				}
			};
		}

		/// <summary>
		/// Each += here is matched by a -= in HandleRemovedFromStage, so adding the dialog to the
		/// stage again does not fire handlers twice.
		/// </summary>
		public override void HandleAddedToStage (){
			if (_buttonInfo != null)
			{
				_buttonInfo.SignalRelease += HandleButtonRelease;
			}
			if (_buttonOk != null) {
				_buttonOk.SignalRelease += HandleButtonRelease;
			}
			if (_buttonRandom != null) {
				_buttonRandom.SignalRelease += HandleButtonRelease;
			}

			ThemeManager.instance.ThemeSwitched += UpdateColors;
			// Colours are reapplied now because the theme may have switched while the dialog was
			// off stage and unsubscribed.
			UpdateColors (); // make sure colors are set correctly
			ThemeView selectedThemeView = null;
			foreach (ThemeView themeView in _themeViews) {
				// Pre-selects the view for Settings.instance.activeTheme. If no view matches, the
				// list selection is left unchanged.
				if (themeView.themeId == Settings.instance.activeTheme) {
					selectedThemeView = themeView;
					break;
				}
			}
			if (selectedThemeView != null) {
				_scrollList.SelectSpacer (selectedThemeView);
				// Updating straight after SelectSpacer lets the list act on the new selection now
				// instead of on the next frame tick.
				_scrollList.Update ();
			}

			base.HandleAddedToStage ();
		}

		public override void HandleRemovedFromStage (){
			if (_buttonInfo != null) {
				_buttonInfo.SignalRelease -= HandleButtonRelease;
			}
			if (_buttonOk != null) {
				_buttonOk.SignalRelease -= HandleButtonRelease;
			}
			if (_buttonRandom != null) {
				_buttonRandom.SignalRelease -= HandleButtonRelease;
			}

			ThemeManager.instance.ThemeSwitched -= UpdateColors;

			base.HandleRemovedFromStage ();
		}

		//***********************************************************************************
		// FUNCTIONS
		//***********************************************************************************

		private void SwitchToSelectedTheme ()
		{
			FSpacer selectedSpacer = _scrollList.selectedSpacer;
			if (selectedSpacer != null && selectedSpacer is ThemeView) {
				ThemeView selectedThemeView = selectedSpacer as ThemeView;
				// Locked themes are skipped, so pressing OK on a locked theme only closes the
				// dialog.
				if (selectedThemeView != null && selectedThemeView.unlocked) {
					ThemeManager.instance.SwitchToTheme (selectedThemeView.themeId, false);
				}
			}
		}

		private void UpdateColors ()
		{
			// This is subscribed to ThemeSwitched. It recolours the count row, both buttons and
			// each theme view, and finishes with the dialog's own colour.
			_unlockedBadge.color = ThemeManager.instance.dialogTextColor;
			_labelUnlocked.color = ThemeManager.instance.dialogTextColor;

			if (_buttonInfo != null) {
				_buttonInfo.SetColors (ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
			}
			if (_buttonOk != null) {
				_buttonOk.SetColors (ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
			}

			foreach(FSpacer spacer in _themeViews) {
				if (spacer is ThemeView) {
					(spacer as ThemeView).UpdateColors ();
				}
			}

			UpdateDialogColor ();
		}

		/// <summary>
		/// One handler serves every button and tells them apart by reference. OK commits the
		/// selection before hiding, and _lastPressedButtonData records which button closed the
		/// dialog.
		/// </summary>
		private void HandleButtonRelease  (FButton button) {
			if (button == _buttonOk) {
				SwitchToSelectedTheme ();
				Hide (DialogAnimations.SlideUp);
				_lastPressedButtonData = button.data;
				if (_buttonClose != null) {
					_buttonClose.SignalRelease -= HandleButtonRelease;
				}

			} else if (button == _buttonInfo) {
				FSpacer selectedSpacer = _scrollList.selectedSpacer;
				if (selectedSpacer != null && selectedSpacer is ThemeView) {
					ThemeView selectedThemeView = selectedSpacer as ThemeView;
					OpenThemeDialog(selectedThemeView.themeInfo);
				}
			} else if (button == _buttonRandom) {
				// The toggle is saved at once, so it survives even if the dialog is closed without
				// pressing OK.
				Settings.instance.randomizeTheme = !Settings.instance.randomizeTheme;
				Settings.instance.Save ();

				UpdateRandomButton ();
				SoundPlayer.instance.PlaySound("Button");
			} else if (button == _buttonClose) {
				Hide (DialogAnimations.SlideUp);
				_lastPressedButtonData = button.data;
				if (_buttonClose != null) {
					_buttonClose.SignalRelease -= HandleButtonRelease;
				}
			}
		}

		private void UpdateRandomButton ()
		{
			// Swaps only the sprite element, so the button keeps the colour and position it
			// already has.
			if (Settings.instance.randomizeTheme) {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
			} else {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
			}
		}

		private void OpenThemeDialog (ThemeInfo themeInfo) {
			// A null themeInfo does nothing. The detail dialog is put on stageTabs, above this
			// dialog, and takes itself out of its container when closed.
			if (themeInfo != null) {
				Dialog dialog = new DialogTheme (themeInfo, DialogThemeModes.Normal);
				dialog.Show (DialogAnimations.SlideDown);
				BallBlastMain.stageTabs.AddChild (dialog);
				dialog.DialogClosed += delegate (Dialog d) {
					d.RemoveFromContainer ();
				};
			}
		}

		private void Update () {
			// Registered through ListenForUpdate in the constructor, this advances the scroll list
			// every frame.
			_scrollList.Update ();
		}

		public override void HandleUpdate(){
			base.HandleUpdate ();
		}
	}
}
