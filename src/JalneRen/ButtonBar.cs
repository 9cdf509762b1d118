/*
 * Builds the menu bar. A settings button toggles a vertical fan of sub-buttons over a shadow
 * background, and themes and cannons buttons carry wipe progress overlays and "new" badges. A
 * no-ads button is added only for non-premium users. Setting _openDest also tells MainUI whether
 * its settings list is active. Update eases _openProgress toward _openDest, and PositionButtons
 * lays out both the horizontal row and the fan from that progress. Colors come from ThemeManager
 * and are applied only while the bar is on a stage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalneRen
{
	public class ButtonBar : FContainer
	{
		// variables
		private FSliceSprite _subButtonBackground;
		
		public NMButton buttonSettings;
		private FSprite _buttonSettingsBadge;
		
		public NMButton buttonSound;
		private FSprite _buttonSoundBadge;
		
		public NMButton buttonVibration;
		private FSprite _buttonVibrationBadge;
		
		public NMButton buttonRestore;
		private FSprite _buttonRestoreBadge;
		
		public NMButton buttonLanguage;
		private FSprite _buttonLanguageBadge;
		
		public NMButton buttonPrivacy;
		private FSprite _buttonPrivacyBadge;
		
		public NMButton buttonPrivacyInfo;
		private FSprite _buttonPrivacyInfoBadge;
		
		private FSpacer _themesSpacer;
		public NMButton themesButton;
		private FWipeSprite _themesButtonProgress;
		private FSprite _themesButtonBadge;
		
		private NewBadge _newThemesBadge;
		private FSpacer _cannonsSpacer;

		public NMButton cannonsButton;
		private FWipeSprite _cannonsButtonProgress;
		private FSprite _cannonsButtonBadge;
		
		private NewBadge _newCannonsBadge;

		public NMButton buttonNoAds;
		private FSprite _buttonNoAdsBadge;

		private List<NMButton> _subButtons = new List<NMButton>();
		
		private float _buttonSpacing;
		
		/// <summary>
		/// Set by the constructor, so the most recently built bar is the instance.
		/// </summary>
		public static ButtonBar instance = null;
		
		private float _openProgress;
		public float _openDest
		{
			get { return __openDest;}
			// The settings list is made active only when the destination is exactly 1.
			set
			{
				__openDest = value;
					
					MainUI.Instance.SetSettingListActive(1f == value);
			}
		}
		
		private float __openDest;
		
		private ThemeManager _themeManager;
		
		private NewBadge _newBadge;
		
		public ButtonBar ()
		{
			instance = this;
			
			_themeManager = ThemeManager.instance;
			
			// The vibration button exists only when vibration is available, so buttonVibration may
			// be null. The order of adds into _subButtons sets the fan order, with the first
			// nearest the settings button.
			if (Settings.instance.isVibrationAvailable) {
				buttonVibration = NMButton.Create("Button_Vibration_On");
				_buttonVibrationBadge = buttonVibration.AddBadge("Button_Vibration_On");
				
				this.AddChild(buttonVibration);
				_subButtons.Add(buttonVibration);
			}
			
			buttonLanguage = NMButton.Create("Button_Language");
			_buttonLanguageBadge = buttonLanguage.AddBadge("Button_Language");
			this.AddChild(buttonLanguage);
			_subButtons.Add(buttonLanguage);
						
			buttonPrivacy = NMButton.Create("Button_Privacy");
			_buttonPrivacyBadge = buttonPrivacy.AddBadge("Button_Privacy");
			this.AddChild(buttonPrivacy);
			_subButtons.Add(buttonPrivacy);
			
			buttonPrivacyInfo = NMButton.Create("Button_Privacy_Info");
			_buttonPrivacyInfoBadge = buttonPrivacyInfo.AddBadge("Button_Privacy_Info");
			this.AddChild(buttonPrivacyInfo);
			_subButtons.Add(buttonPrivacyInfo);
			
			// The settings button is kept out of _subButtons: it stays in place and the fan opens
			// from it.
			buttonSettings = NMButton.Create("Button_Settings");
			_buttonSettingsBadge = buttonSettings.AddBadge("Button_Settings");
			this.AddChild(buttonSettings);
			
			CreateThemesButton();
			CreateCannonsButton();

			// purchaser
			if (!VoodooSauce.IsPremium()) {
				buttonNoAds = NMButton.Create("Button_No_Ads");
				_buttonNoAdsBadge = buttonNoAds.AddBadge("Button_No_Ads");
				this.AddChild(buttonNoAds);
			}
			
			// sub background
			_subButtonBackground = new FSliceSprite("Shadow", buttonSettings.sprite.width, 0, 5, 5, 5, 5);
			_subButtonBackground.anchorY = 0;
			this.AddChild(_subButtonBackground);
			
			// sub button background should be behind all buttons
			_subButtonBackground.MoveToBack();
			
			// inits
			_buttonSpacing = buttonSettings.sprite.width + Defines.GUI_SPACING * 2;
			
			UpdateColors();
			PositionButtons();
			
			// listeners
			buttonSettings.SignalRelease += delegate(FButton button) {
				SettingClick();
			};
			
			// Registers Update to run every frame.
			ListenForUpdate (this.Update);
		}
		
		public float buttonWidth {
			get {
				return buttonSettings.sprite.width;
			}
		}
		
		public float buttonHeight {
			get {
				return buttonSettings.sprite.height;
			}
		}
		
		
		private void CreateThemesButton()
		{
			_themesSpacer = new FSpacer(FSpacerType.Vertical, false);
			_themesSpacer.spacing = Defines.GUI_SPACING * 2;
			
			themesButton = NMButton.Create("Button_Theme");
			_themesButtonBadge = themesButton.AddBadge("Button_Theme");
			
			_themesButtonProgress = new FWipeSprite("Button_Theme");
			// The wipe covers the locked fraction. With 3 of 12 themes unlocked it is 1 - 0.25 =
			// 0.75.
			_themesButtonProgress.wipeTopAmount = 1f - ((float)ThemeData.instance.CountUnlockedThemes() / (float)ThemeData.instance.GetThemeCount());
			
			themesButton.AddChild(_themesButtonProgress);
			themesButton.content.AddStaticChild(_themesButtonProgress);
			
			_themesButtonBadge.MoveToFront();
			
			_themesSpacer.AddChild(themesButton);
			_themesSpacer.UpdatePositions();
			
			AddChild(_themesSpacer);
		}
		
		private void CreateCannonsButton()
		{
			_cannonsSpacer = new FSpacer(FSpacerType.Vertical, false);
			_cannonsSpacer.spacing = Defines.GUI_SPACING * 2;
			
			cannonsButton = NMButton.Create("Button_Cannons");
			_cannonsButtonBadge = cannonsButton.AddBadge ("Button_Cannons");
			
			_cannonsButtonProgress = new FWipeSprite("Button_Cannons");
			_cannonsButtonProgress.wipeTopAmount = 1f - ((float)CannonData.instance.CountUnlockedCannons() /  (float)CannonData.instance.GetCannonCount() );
			
			cannonsButton.AddChild(_cannonsButtonProgress);
			cannonsButton.content.AddStaticChild(_cannonsButtonProgress);
			
			_cannonsButtonBadge.MoveToFront();
			
			_cannonsSpacer.AddChild (cannonsButton);
			_cannonsSpacer.UpdatePositions();
			
			AddChild (_cannonsSpacer);
		}

		public override void Redraw (bool shouldForceDirty, bool shouldUpdateDepth)
		{
			base.Redraw (shouldForceDirty, shouldUpdateDepth);
		}
		
		public void UpdateProgress () {
			
			// Recomputes both overlays from the current unlock counts; call this after an unlock.
			_themesButtonProgress.wipeTopAmount = 1f - ((float)ThemeData.instance.CountUnlockedThemes() /  (float)ThemeData.instance.GetThemeCount());
			_cannonsButtonProgress.wipeTopAmount = 1f - ((float)CannonData.instance.CountUnlockedCannons() /  (float)CannonData.instance.GetCannonCount() );
		}
		
		public void UpdateNewThemesBadge ()
		{
			// A badge is created only if none exists. When it is no longer needed it tweens to
			// scale 0 and is removed when the tween completes; the field is cleared at once so a
			// new badge can be made.
			bool showBadge = ThemeData.instance.HasUnselectedUnlockedThemes();
			
			if (showBadge && _newThemesBadge == null) {
				_newThemesBadge = new NewBadge();
				_newThemesBadge.x = themesButton.sprite.width*0.45f;
				_newThemesBadge.y = themesButton.sprite.height*0.45f;
				
				themesButton.content.AddChild(_newThemesBadge);
			}
			
			if (!showBadge && _newThemesBadge != null) {
				
				Go.to(_newThemesBadge, 0.2f, new TweenConfig().floatProp("scale", 0).removeWhenComplete());
				_newThemesBadge = null;
			}
		}
		
		public void UpdateNewCannonsBadge ()
		{
			// Shows the badge while cannons remain to unlock and the current price does not exceed
			// the coin balance.
			bool showBadge = CannonData.instance.CountCannonsLeftToUnlock() > 0 && !(Stats.instance.CalcCurrentCannonPrice() > Stats.instance.coinsBalance);
			
			if (showBadge && _newCannonsBadge == null) {
				_newCannonsBadge = new NewBadge();
				_newCannonsBadge.x = cannonsButton.sprite.width*0.45f;
				_newCannonsBadge.y = cannonsButton.sprite.height*0.45f;
				
				cannonsButton.content.AddChild(_newCannonsBadge);
			}
			
			if (!showBadge && _newCannonsBadge != null) {
				
				Go.to(_newCannonsBadge, 0.2f, new TweenConfig().floatProp("scale", 0).removeWhenComplete());
				_newCannonsBadge = null;
			}
		}
		
		public void UpdateColors()
		{
			// Does nothing while the bar is not on a stage, so callers must call again once it has
			// been added.
			if (null != this.stage) {
				buttonSettings.SetColors(_themeManager.buttonColor, _themeManager.buttonColor);
				_buttonSettingsBadge.color = _themeManager.menuButtonBadgeColor;
				
				if (buttonSound != null) {
					buttonSound.SetColors(_themeManager.buttonColor, _themeManager.buttonColor);
					_buttonSoundBadge.color = _themeManager.menuButtonBadgeColor;
				}
				
				buttonLanguage.SetColors(_themeManager.buttonColor, _themeManager.buttonColor);
				_buttonLanguageBadge.color = _themeManager.menuButtonBadgeColor;
			
				buttonPrivacy.SetColors(_themeManager.buttonColor, _themeManager.buttonColor);
				_buttonPrivacyBadge.color = _themeManager.menuButtonBadgeColor;
				
				if (buttonPrivacyInfo != null)
				{
					buttonPrivacyInfo.SetColors (_themeManager.buttonColor, _themeManager.buttonColor);
					_buttonPrivacyInfoBadge.color = _themeManager.menuButtonBadgeColor;
				}
				
				if (_newBadge != null) _newBadge.UpdateColors();
				
				if (buttonRestore != null) {
					buttonRestore.SetColors(_themeManager.buttonColor, _themeManager.buttonColor);
					_buttonRestoreBadge.color = _themeManager.menuButtonBadgeColor;
				}
				
				if (buttonVibration != null) {
					buttonVibration.SetColors(_themeManager.buttonColor, _themeManager.buttonColor);
					_buttonVibrationBadge.color = _themeManager.menuButtonBadgeColor;
				}
				
				if (buttonNoAds != null) {
					buttonNoAds.SetColors(_themeManager.buttonColor, _themeManager.buttonColor);
					_buttonNoAdsBadge.color = _themeManager.menuButtonBadgeColor;
				}
				
				_subButtonBackground.color = _themeManager.menuColor;
				
				themesButton.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
				_themesButtonBadge.color = ThemeManager.instance.menuButtonBadgeColor;
				// The progress overlay is the button color taken 65% of the way from black, so it
				// reads darker.
				_themesButtonProgress.color = Color.Lerp(Color.black, ThemeManager.instance.buttonColor, 0.65f);
			
				cannonsButton.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
				_cannonsButtonBadge.color = ThemeManager.instance.menuButtonBadgeColor;
				_cannonsButtonProgress.color = Color.Lerp(Color.black, ThemeManager.instance.buttonColor, 0.65f);
			}
		}
		
		public void Close(bool instant)
		{
			if (instant) {
				// An instant close snaps progress to 0; otherwise Update animates the fan shut.
				_openProgress = 0;
			}
		
			_openDest = 0;
			
			PositionButtons();
		}
		
		private void PositionButtons ()
		{
			// The row runs settings at 0, then themes, cannons and no-ads, each one _buttonSpacing
			// further right.
			float posX = 0;
			buttonSettings.x = posX;
			posX += _buttonSpacing;
			
			// The vertical step is 5 more than the horizontal one.
			float buttonSpacing = _buttonSpacing+5;
			float buttonPosY = buttonSettings.y - buttonSpacing;
			
		
			float lowestY = 100000f;
			
			foreach (NMButton subButton in _subButtons) {
				
				
				// Hidden sub-buttons are skipped, so the visible ones close up.
				if (subButton.isVisible) {
					subButton.MoveToBack();
					subButton.x = buttonSettings.x;
					// Offsets are scaled by EaseOutBack(progress). With settings.y = 0, a vertical
					// step of 65 and an eased factor of 1, three visible buttons land at -65, -130
					// and -195, and the background height becomes -195.
					subButton.y = buttonSettings.y + buttonPosY * NMMath.EaseOutBack(_openProgress);
					lowestY = Mathf.Min(lowestY, subButton.y);
					
					buttonPosY -= buttonSpacing;
				}
			}
			
			_subButtonBackground.y = buttonSettings.y;
			_subButtonBackground.height = lowestY - buttonSettings.y;
			_subButtonBackground.MoveToBack();
			
			_themesSpacer.x = posX;
			posX += _buttonSpacing;
			
			_cannonsSpacer.x = posX;
			posX += _buttonSpacing;
			
			
			if (buttonNoAds != null) {
				buttonNoAds.x = posX;
				posX += _buttonSpacing;
			
			}
		}

		public void RemovePurchaseButtons ()
		{
			if (buttonNoAds != null)
				buttonNoAds.isVisible = false;
			
			if (buttonRestore != null)
				buttonRestore.isVisible = false;
			
			// If the fan is open at all, it is sent closed and re-laid out.
			if (_openProgress > 0)
				Close(false);
		}
		
		public void ShowPurchaseButtons ()
		{
			if (buttonNoAds != null)
				buttonNoAds.isVisible = true;
			
			if (buttonRestore != null)
				buttonRestore.isVisible = true;
			
			if (_openProgress > 0)
				Close(false);
		}
		
		public void Update ()
		{
			
			if (_openProgress != _openDest) {
				// Progress moves toward the destination by a step scaled by 3.5·Core.time, and
				// buttons are repositioned only while the two differ.
				_openProgress = NMMath.Merge(_openProgress, _openDest, Core.time * 3.5f);
				PositionButtons();
			}
			
			// The first sub-button's scale stands for all of them. Fully closed shrinks the fan to
			// half scale with a narrower background, and any opening restores full scale.
			if (_openProgress <= 0f && _subButtons.Count > 0 && _subButtons[0].scale >= 1f) {
				foreach (NMButton subButton in _subButtons) {
					subButton.scale = 0.5f;
				}
				_subButtonBackground.width = buttonSettings.sprite.width-10;
			}
				
			if (_openProgress > 0f && _subButtons.Count > 0 && _subButtons[0].scale <= 1f) {
				foreach (NMButton subButton in _subButtons) {
					subButton.scale = 1f;
				}
				
				_subButtonBackground.width = buttonSettings.sprite.width;
				
			}
		}
		
		public void UpdateSoundButton ()
		{
			// Badge updates are guarded by a null check; MainUI's sound button is updated either
			// way.
			if (_buttonSoundBadge != null) {
				
				if (Settings.instance.soundFxOn) {
					_buttonSoundBadge.SetElementByName("Button_Sound_On");
				} else {
					_buttonSoundBadge.SetElementByName("Button_Sound_Off");
				}
			}
			
			MainUI.Instance.SetSoundButton(Settings.instance.soundFxOn);
		}
		
		public void UpdateVibrationButton ()
		{
			if (Settings.instance.vibrationOn) {
				_buttonVibrationBadge.SetElementByName("Button_Vibration_On");
			} else {
				_buttonVibrationBadge.SetElementByName("Button_Vibration_Off");
			}
			
			MainUI.Instance.SetVibrationButton(Settings.instance.vibrationOn);
		}
		
		public void SettingClick()
		{
			// downTime is how long the settings button was held. More than 10 opens the secret
			// popup on a new GameObject instead of toggling the fan.
			float duration = buttonSettings.downTime;
			
			float minDurationForSecretPopup = 10;
			if (duration > minDurationForSecretPopup) {
				GameObject popupObject = new GameObject ();
				popupObject.AddComponent<SecretPopUp>();
			} else {
				// GDPR applicability arrives in a callback, so the privacy button's visibility may
				// change after this layout pass and only takes effect at the next PositionButtons.
				VoodooSauce.RequestGdprApplicability((bool is_applicable) => {
					buttonPrivacy.isVisible = is_applicable;
				});
				
				// Toggles between 0 and 1; the setter also notifies MainUI.
				_openDest = _openDest > 0 ? 0f : 1f;
			} 
			
			this.MoveToFront();
			
		}

	}
}
