/*
 * Shows themes as a scrolling grid, three to a row, with hidden "DUMMY" views filling incomplete
 * rows. This dialog catches touches itself in HandleSingleTouchEnded instead of using buttons for
 * the themes. A touch counts as a tap only if it moved less than 10 units vertically from where
 * scrolling started. Tapping an unlocked theme that is not current selects it, saves and switches
 * to it. Tapping the current theme, or any locked one, opens its detail dialog. A single Selector
 * node is moved by UpdateThemeSelector onto the active theme's view, and the close button slides
 * the dialog out to the right.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalneRen
{
	public class DialogThemesOld : DialogBallBlast, FSingleTouchableInterface, FCapturedTouchableInterface
	{
		private List<ThemeView> _themeViews = new List<ThemeView>();
		private NMLabel _labelUnlocked;
		private FSprite _unlockedBadge;
		private FButton _buttonRandom;
		private Selector _themeSelector;
		private float _themeSelectorProgress;
		private ThemeView _selectedThemeView;

		//***********************************************************************************
		// CONSTRUCTOR
		//***********************************************************************************
		public DialogThemesOld() : base("DialogThemes")
		{
			// Touches on the darkened area are not swallowed by the backdrop.
			_darkenConsumesClicks = false;
			
			StartContent();

			// The header starts as a blank placeholder, and its real text is set after the grid is
			// built. The width check at the end of the constructor then measures the final text.
			AddHeader (" ");

			FSpacer horizontalSpacer = new FSpacer (FSpacerType.Horizontal, false);
			horizontalSpacer.spacing = Defines.GUI_SPACING;

			_unlockedBadge = new FSprite ("Lock_Tiny_Open");
			_unlockedBadge.y = 3f;
			_unlockedBadge.color = ThemeManager.instance.dialogTextColor;
			horizontalSpacer.AddChild (_unlockedBadge);

			String pattern = "{0}/{1}";
			string unlockedStr = String.Format (pattern, ThemeData.instance.CountUnlockedThemes (), ThemeData.instance.GetThemeCount ());
			_labelUnlocked = new NMLabel(Assets.font, unlockedStr, Defines.textFontSize, -1);
			_labelUnlocked.color = ThemeManager.instance.dialogTextColor;
			horizontalSpacer.AddChild (_labelUnlocked);

			_content.AddChild (horizontalSpacer);
			horizontalSpacer.UpdatePositions ();

			FSpacer randomSpacer = new FSpacer (FSpacerType.Horizontal, false);
			randomSpacer.spacing = Defines.GUI_SPACING * 2f;

			NMLabel labelRandom = new NMLabel (Assets.font, TextManager.GetInstance ().GetText ("RANDOM"), Defines.textFontSize, -1);
			labelRandom.scale = 0.8f;
			labelRandom.color = ThemeManager.instance.dialogTextColor;
			randomSpacer.AddChild (labelRandom);

			_buttonRandom = new FButton ("Checkbox_On");
			_buttonRandom.sprite.color = ThemeManager.instance.dialogTextColor;
			randomSpacer.AddChild (_buttonRandom);
			UpdateRandomButton ();

			randomSpacer.UpdatePositions ();
			_content.AddChild (randomSpacer);

			FSpacer verticalSpacer = new FSpacer (FSpacerType.Vertical, false);
			verticalSpacer.spacing = Defines.GUI_SPACING;
			_content.AddChild (verticalSpacer);

			// Each row asks for three consecutive indices. With 7 themes the rows start at 0, 3
			// and 6, and a slot whose info comes back null becomes a hidden DUMMY view in AddRow.
			for (int i = 0; i < ThemeData.instance.GetThemeCount (); i += 3) {
				AddRow (verticalSpacer, ThemeData.instance.GetThemeInfo (i), ThemeData.instance.GetThemeInfo (i + 1), ThemeData.instance.GetThemeInfo (i + 2));
			}

			verticalSpacer.UpdatePositions ();

			_header.text = TextManager.GetInstance ().GetText ("SKINS");

			EndContent (DialogModes.Scrolling);
			AddCornerCloseButton ();

			// Moves the close button in from the corner by one spacing unit.
			_buttonClose.x -= Defines.GUI_SPACING;

			AddHeaderbackground ();
			AddScroller(true);

			// Sets the drawing order: header bar, scroller and close button on top of the content,
			// with the border just in front of the background.
			if (_headerBar != null) {
				_headerBar.MoveToFront ();
			}
			_scroller.MoveToFront ();
			_buttonClose.MoveToFront ();
			_border.MoveInFrontOfOtherNode (_dialogBackground);

			// Add theme selector
			_themeSelector = new Selector ();
			_themeSelector.color = ThemeManager.instance.selectionColor;

			// Attaches the selector to the active theme's view before the dialog is first shown.
			UpdateThemeSelector ();

			// Scales the header down if its half-width reaches past the close button's left edge,
			// taken as x minus 60% of its width. For example, close x = 250 and width 100 give a
			// limit of 190. A header 500 wide has half-width 250, which exceeds 190, so the scale
			// becomes 380 / 500 = 0.76.
			if (_header.width * 0.5f > _buttonClose.x - _buttonClose.sprite.width * 0.6f) {
				float maxHeaderWidth = (_buttonClose.x - _buttonClose.sprite.width * 0.6f) * 2f;
				_header.scale = maxHeaderWidth / _header.width;
			}
		}

		//***********************************************************************************
		// FUNCTIONS
		//***********************************************************************************
		private void AddRow (FSpacer spacer, params ThemeInfo [] themeInfos)
		{
			// Builds one horizontal row. Null infos become invisible DUMMY views that still take
			// up a slot and are added to _themeViews, so the touch and colour loops visit them
			// too.
			FSpacer row = new FSpacer (FSpacerType.Horizontal, false);
			row.spacing = Defines.GUI_SPACING;

			for (int i = 0; i < themeInfos.Length; i++) {
				String themeId = "DUMMY";
				if (themeInfos[i] != null)
				{
					themeId = themeInfos[i].themeId;
				}
				ThemeView themeView = new ThemeView (themeId, true);
				row.AddChild (themeView);
				_themeViews.Add (themeView);
				if (themeId == "DUMMY")
				{
					themeView.isVisible = false;
				}

				// The "new" badge follows the same rule as elsewhere: unlocked, not selected and
				// never used.
				if (themeInfos [i] != null && themeInfos [i].unlocked && !themeInfos [i].selected && themeInfos [i].used <= 0) {
					themeView.AddNewBadge ();
				}
			}

			spacer.AddChild (row);
			row.UpdatePositions ();
		}

		public override void HandleAddedToStage (){
			// Both fields are set in the constructor, so they are subscribed here without null
			// checks.
			_buttonClose.SignalRelease += HandleButtonRelease;
			_buttonRandom.SignalRelease += HandleButtonRelease;

			ThemeManager.instance.ThemeSwitched += UpdateColors;
			UpdateColors (); // make sure colors are set correctly

			base.HandleAddedToStage ();
		}

		public override void HandleRemovedFromStage (){
			_buttonClose.SignalRelease -= HandleButtonRelease;
			_buttonRandom.SignalRelease -= HandleButtonRelease;

			ThemeManager.instance.ThemeSwitched -= UpdateColors;

			RemoveListenForUpdate ();

			base.HandleRemovedFromStage ();
		}

		private void UpdateColors ()
		{
			_unlockedBadge.color = ThemeManager.instance.dialogTextColor;
			_labelUnlocked.color = ThemeManager.instance.dialogTextColor;

			_themeSelector.color = ThemeManager.instance.selectionColor;

			foreach (ThemeView themeView in _themeViews) {
				themeView.UpdateColors ();
			}

			UpdateDialogColor ();
		}

		public void UpdateThemeSelector ()
		{
			// Detaches the selector from its current view first, so only one view ever holds it.
			// If no view matches the active id, the selector stays detached and _selectedThemeView
			// keeps its old value.
			_themeSelector.RemoveFromContainer ();

			foreach (ThemeView themeView in _themeViews) {
				if (themeView.themeId.Equals (ThemeData.instance.GetActiveThemeId ())) {
					// Once a theme becomes active, its "new" badge is removed.
					themeView.RemoveNewBadge ();
					themeView.AddStaticChild (_themeSelector);
					_selectedThemeView = themeView;
					
					break;
				}
			}
		}

		private void HandleButtonRelease  (FButton button) {
			// These are two separate ifs rather than else-if, but a button can match only one of
			// them.
			if (button == _buttonClose) {
				Hide (DialogAnimations.SlideRight);
				_lastPressedButtonData = button.data;
				if (_buttonClose != null) {
					_buttonClose.SignalRelease -= HandleButtonRelease;
				}
			}
			if (button == _buttonRandom) {
				Settings.instance.randomizeTheme = !Settings.instance.randomizeTheme;
				Settings.instance.Save ();

				UpdateRandomButton ();
				SoundPlayer.instance.PlaySound("Button");
			}
		}

		private void UpdateRandomButton ()
		{
			if (Settings.instance.randomizeTheme) {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
			} else {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
			}
		}

		private void OpenThemeDialog (ThemeInfo themeInfo){
			Dialog dialog = new DialogTheme (themeInfo, DialogThemeModes.Normal);
			dialog.Show(DialogAnimations.SlideDown);
			BallBlastMain.stageTabs.AddChild (dialog);
			dialog.DialogClosed += delegate (Dialog d) {
				d.RemoveFromContainer ();
			};
		}

		public void HandleSingleTouchEnded (FTouch touch) {
			Vector2 touchPosition = touch.position;
			
			// A touch that moved 10 or more units vertically since scrolling began is treated as a
			// scroll and hit-tests no view.
			if (Mathf.Abs (_scrollStartY - touch.position.y) < 10f) {
				// Loop through theme views to find touched one
				foreach (ThemeView themeView in _themeViews) {
					// Hit test against the view's bounds centred on its local origin, converting
					// the touch to the view's local coordinates.
					if (themeView.GlobalToLocal (touchPosition).x > -themeView.width * 0.5f) {
						if (themeView.GlobalToLocal (touchPosition).x < themeView.width * 0.5f) {
							if (themeView.GlobalToLocal (touchPosition).y > -themeView.height * 0.5f) {
								if (themeView.GlobalToLocal (touchPosition).y < themeView.height * 0.5f) {
									// Views whose info lookup returns null are skipped, and the
									// search moves on to the next view.
									ThemeInfo themeInfo = ThemeData.instance.GetThemeInfo(themeView.themeId);
									if (themeInfo != null) {
										if (themeView.unlocked) {
											if (themeInfo != null) {
												// Tapping the theme that already holds the selector
												// opens its details. Tapping any other unlocked
												// theme marks it selected, saves it, switches the
												// theme and moves the selector.
												if (_selectedThemeView != null && _selectedThemeView.themeId.Equals (themeView.themeId) && !_selectedThemeView.themeId.Equals ("DUMMY")) {
													OpenThemeDialog (themeInfo);
												} else {
													themeInfo.selected = true;
													ThemeData.instance.Save ();
													ThemeManager.instance.SwitchToTheme (themeView.themeId, true);
												
													UpdateThemeSelector ();
												}
											}
										} else {
											// A locked theme opens its detail dialog instead of
											// being selected.
											OpenThemeDialog (themeInfo);
										}
										// Stops at the first view that was hit and has info, so
										// overlapping views cannot both react.
										break;
									}
								}
							}
						}
					}
				}
			}

			// The base handler runs for every touch, tap or not, so the dialog's own touch
			// handling still runs.
			base.HandleSingleTouchEnded (touch);
		}

		public override void HandleUpdate(){
			base.HandleUpdate ();
		}
	}
}
