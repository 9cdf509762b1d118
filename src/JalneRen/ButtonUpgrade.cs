/*
 * A scalable button that shows an action label above a price row, where the price row holds either
 * a coin icon or a "Watch" badge next to a price label. The constructor nests three spacers
 * (horizontal main, vertical upgrade, horizontal price) and then calls UpdateLabels and
 * UpdateColors. UpdateLabels reads the price and the maxed-out state for the button's mode from
 * Stats or CannonData, sets canAffordUpgrade, rebuilds the price row and lays the spacers out
 * again. While the button is on stage, Update runs each frame and only wobbles and scales the
 * button when canAffordUpgrade is true, and theme switches re-run UpdateColors.
 */
using UnityEngine;
using Zensano;

namespace JalneRen {
	public class ButtonUpgrade : FButtonScale
	{
		FSpacer _mainSpacer;
		FSpacer _upgradeSpacer;
		FSpacer _priceSpacer;

		NMLabel _upgradeLabel;
		NMLabel _priceLabel;
		Coin _coin;

		FSprite _badge;

		ButtonUpgradeModes _mode;
		/// <summary>
		/// Recomputed on every UpdateLabels call; Update uses it to decide whether the button
		/// wobbles and scales.
		/// </summary>
		public bool canAffordUpgrade = false;
		/// <summary>
		/// Grows by 3 per unit of Core.time; its integer part picks the wobble phase in Update.
		/// </summary>
		float _rotationProgress = 0f;

		Color _buttonColor;

		public ButtonUpgrade (ButtonUpgradeModes mode, Color buttonColor) : base ("Upgarde_Button", 10f)
		{
			_mode = mode;
			_buttonColor = buttonColor;

			_mainSpacer = new FSpacer (FSpacerType.Horizontal, false);
			_mainSpacer.spacing = Defines.GUI_SPACING * 1f;

			_upgradeSpacer = new FSpacer (FSpacerType.Vertical, false);
			_upgradeSpacer.marginLeft = Defines.GUI_SPACING * 2.0f;
			_upgradeSpacer.marginRight = Defines.GUI_SPACING * 1f;
			_upgradeSpacer.spacing = 3f;

			string upgradeText = TextManager.GetInstance().GetText("UPGRADE");
			// Only Triple_Coins and Buy_Cannon replace the default text. UpdateLabels repeats the
			// same mapping, so a change here must be made there too.
			switch (mode) {
			case ButtonUpgradeModes.Triple_Coins: 
				upgradeText = TextManager.GetInstance().GetText("CLAIM");
				break;
			case ButtonUpgradeModes.Buy_Cannon:
				upgradeText = TextManager.GetInstance().GetText("UNLOCK");
				break;
			}
			_upgradeLabel = new NMLabel (Assets.font, upgradeText, Defines.textFontSizeMicro, -1, -1);
			// Kept alive on removal because UpdateLabels removes all children of _priceSpacer and
			// then adds the same label objects back.
			_upgradeLabel.shouldDestroyOnRemoveFromStage = false;
			_upgradeSpacer.AddChild (_upgradeLabel);

			_badge = new FSprite ("Watch");

			_priceSpacer = new FSpacer (FSpacerType.Horizontal, false);
			_priceSpacer.spacing = Defines.GUI_SPACING * 1f;

			// Only Triple_Coins leaves _coin null, and UpdateLabels tests _coin for null to tell
			// this mode apart.
			if (mode == ButtonUpgradeModes.Triple_Coins) {
				_priceSpacer.AddChild (_badge);
			} else {
				_coin = new Coin (0.9f, CoinObjectType.None);
				_priceSpacer.AddChild (_coin);
			}

			_priceLabel = new NMLabel (Assets.font, "-", Defines.buttonFontSize, -1, -1);
			_priceLabel.shouldDestroyOnRemoveFromStage = false;
			_priceLabel.y = -2f;
			_priceSpacer.AddChild (_priceLabel);

			// Spacers are laid out from the innermost outward, so each outer spacer measures
			// children that already have their final size.
			_priceSpacer.UpdatePositions ();
			_upgradeSpacer.AddChild (_priceSpacer);

			_upgradeSpacer.UpdatePositions ();
			_mainSpacer.AddChild (_upgradeSpacer);

			_mainSpacer.UpdatePositions ();
			_mainSpacer.y = -2f;

			AddChild (_mainSpacer);
			content = _mainSpacer;

			UpdateWidth (_mainSpacer.width);
			UpdateLabels ();
			UpdateColors (); 
		}

		public float width {
			get {
				return sprite.width;
			}
		}

		public float height {
			get {
				return sprite.height;
			}
		}

		public string upgradeLabelStr {
			get {
				return _upgradeLabel.text;
			}
		}

		public string priceLabelStr {
			get {
				return _priceLabel.text;
			}
		}

		public override void HandleAddedToStage ()
		{
			base.HandleAddedToStage ();

			// Per-frame updates are registered only while on stage and are unregistered in
			// HandleRemovedFromStage.
			ListenForUpdate (new Futile.FutileUpdateDelegate(Update));
			// Recoloured on theme switches only while on stage, so a removed button is not kept
			// alive by the theme manager; it catches up with the theme when it comes back.
			ThemeManager.instance.ThemeSwitched += new ThemeManager.ThemeManagerEventHandler (UpdateColors);
			UpdateColors ();
		}

		public override void HandleRemovedFromStage ()
		{
			RemoveListenForUpdate ();
			// A new delegate instance still unsubscribes, because C# delegates compare equal when
			// their target and method match.
			ThemeManager.instance.ThemeSwitched -= new ThemeManager.ThemeManagerEventHandler (UpdateColors);
			base.HandleRemovedFromStage ();
		}

		public void UpdateColors() {
			if (canAffordUpgrade) {
			} else {
				var grayColor = Color.Lerp(_buttonColor, Color.gray, 0.85f);
			}

			if (_badge != null) {
				_badge.color = ThemeManager.instance.buttonTextColor;
			}
			_upgradeLabel.color = ThemeManager.instance.buttonTextColor;
			_priceLabel.color = ThemeManager.instance.buttonTextColor;
		}

		public void UpdateLabels () {
			_upgradeLabel.text = TextManager.GetInstance().GetText("UPGRADE");
			if (_mode == ButtonUpgradeModes.Triple_Coins) {
				_upgradeLabel.text = TextManager.GetInstance().GetText("CLAIM");
			} else if (_mode == ButtonUpgradeModes.Buy_Cannon) {
				_upgradeLabel.text = TextManager.GetInstance().GetText("UNLOCK");
			}

			long price = 0;
			bool isMax = false;
			switch(_mode) {
			case ButtonUpgradeModes.Bullet_Frequency:
				price = Stats.instance.CalcCurrentBulletFrequencePrice (true);
				isMax = Stats.instance.bulletFrequencyUpgradesBought >= Core.maxBulletFrequencyUpgrades;
				break;
			case ButtonUpgradeModes.Bullet_Power:
				price = Stats.instance.CalcCurrentBulletPowerPrice (true);
				isMax = Stats.instance.bulletPowerUpgradesBought >= 190;
				break;
			case ButtonUpgradeModes.Coins:
				price = Stats.instance.CalcCurrentCoinUpgradePrice (true);
				isMax = Stats.instance.coinUpgradesBought >= 190;
				break;
			case ButtonUpgradeModes.Offline:
				price = Stats.instance.CalcCurrentOfflineUpgradePrice (true);
				isMax = Stats.instance.offlineUpgradesBought >= 190;
				break;
			case ButtonUpgradeModes.Buy_Cannon: 
				price = Stats.instance.CalcCurrentCannonPrice ();
				isMax = CannonData.instance.CountUnlockedCannons () >= CannonData.instance.GetCannonCount ();
				break;
			}

			// Example: with a balance of 500 and a price of 300 the result is true, but once isMax
			// is true it is false whatever the balance.
			canAffordUpgrade = Stats.instance.coinsBalance >= price && !isMax;

			_priceSpacer.RemoveAllChildren ();
			// There are three cases: when maxed the row shows only "MAX"; a price of 0 shows the
			// badge and "FREE"; any other price shows the coin and the shortened amount. In the
			// first two cases the coin is left out of the row and set to scale 0.
			if (_coin != null) {
				if (isMax) {
					_priceSpacer.AddChild (_priceLabel);
					_priceLabel.text = TextManager.GetInstance().GetText("MAX");
					_coin.scale = 0f;
				} else if (price == 0) {
					_priceSpacer.AddChild (_badge);
					_priceSpacer.AddChild (_priceLabel);
					_priceLabel.text = TextManager.GetInstance().GetText("FREE");
					_coin.scale = 0f;
				} else {
					_priceSpacer.AddChild (_coin);
					_priceSpacer.AddChild (_priceLabel);
					_priceLabel.text = price.ToSimpleK();
					_coin.scale = 0.7f;
				}
			} else {
				// The Triple_Coins row keeps whatever text the price label already holds. That is
				// "-" from the constructor unless UpdateLabels(long) has set a price.
				_priceSpacer.AddChild (_badge);
				_priceSpacer.AddChild (_priceLabel);
			}
			if (_badge != null) {
				_badge.scale = 0.9f;
			}
			_priceSpacer.UpdatePositions ();
			_upgradeSpacer.UpdatePositions ();
			_mainSpacer.UpdatePositions ();
			// The nudge is applied after layout, so the spacers do not overwrite it.
			if (isMax) {
				_upgradeLabel.y += 3f;
			}
			// The button is sized 20 narrower than its content, while the constructor uses the
			// full width.
			UpdateWidth (_mainSpacer.width - 20f);
			UpdateColors ();
		}

		public void UpdateLabels (long price) {
			// The full refresh lays out the row first; the price from the argument then takes the
			// place of the one it computed from Stats.
			UpdateLabels ();
			_priceLabel.text = price.ToSimpleK();
			// The full refresh may have set the coin to scale 0 for MAX or FREE, so the coin is
			// shown again here to sit beside the price from the argument.
			if (_coin != null) {
				_coin.scale = 0.7f;
			}
			_priceSpacer.UpdatePositions ();
			_upgradeSpacer.UpdatePositions ();
			_mainSpacer.UpdatePositions ();
			UpdateWidth (_mainSpacer.width - 20f);
			UpdateColors ();
		}

		public void Update() {			
			_rotationProgress += 3f * Core.time;

			// Example: progress 7.2 gives 7 % 9 = 7 > 6, so the button wobbles. Only integer parts
			// 7 and 8 of each block of 9 wobble, with a ±5 sine that has a period of one unit of
			// progress.
			if (((int)_rotationProgress) % 9 > 6 && canAffordUpgrade) {
				rotation = Mathf.Sin (_rotationProgress * Mathf.PI * 2f) * 5f;
			} else {
				rotation = 0f;
			}

			if (canAffordUpgrade) {
				// The base class's scale effect also runs only while the upgrade is affordable.
				HandleUpdateScale ();
			}
		}
	}
}
