/*
 * A round button that offers an extra life. It stacks a red heart with a "+10" label, the
 * extra-life text and a "BUY" label over a faint shadow inside vertical spacers. While the button
 * is on stage it follows the theme's button and text colours. Update drives a periodic tilt of the
 * extra-life label and a steady pulse of the heart.
 */
using System;
using UnityEngine;

namespace JalneRen {
	public class BuyExtraLifeButton : NMButton
	{
		FSpacer _spacer;
		FSprite _heart;
		NMLabel _labelHeart;
		NMLabel _labelExtraLife;
		NMLabel _labelBuy;

		/// <summary>
		/// Grows by 10 per unit of Core.time and drives both the label tilt and the heart pulse.
		/// </summary>
		float _rotationProgress = 0f;

		public BuyExtraLifeButton () : base("Button_Round")
		{
			FSpacer mainSpacer = new FSpacer (FSpacerType.Vertical, false);

			_spacer = new FSpacer (FSpacerType.Vertical, false);

			FSpacer subSpacer = new FSpacer (FSpacerType.Horizontal, false);
			subSpacer.spacing = Defines.GUI_SPACING;

			_heart = new FSprite ("Heart");
			_heart.color = Color.red;
			subSpacer.AddChild (_heart);

			_labelHeart = new NMLabel (Assets.font, "+10", Defines.textFontSizeTiny, -1, -1);
			_labelHeart.shouldDestroyOnRemoveFromStage = false;
			subSpacer.AddChild (_labelHeart);

			subSpacer.UpdatePositions ();

			_spacer.AddChild (subSpacer);

			// "Empty" sprites with a set height act as vertical gaps inside the spacer.
			FSprite empty = new FSprite ("Empty");
			empty.height= Defines.GUI_SPACING;
			_spacer.AddChild (empty);

			string extraLifeStr = TextManager.GetInstance().GetText("EXTRA_LIFE");
			// Line breaks in the localized text become spaces, so the text stays on one line
			// before it is fitted to 70% of the button width.
			extraLifeStr = extraLifeStr.Replace ('\n', ' ');
			_labelExtraLife = new NMLabel (Assets.font, extraLifeStr, Defines.buttonFontSizeSmall, -1, -1);
			_labelExtraLife.shouldDestroyOnRemoveFromStage = false;
			Effects.ScaleToFitWidth (_labelExtraLife, sprite.width * 0.7f);
			_spacer.AddChild (_labelExtraLife);

			FSprite empty2 = new FSprite ("Empty");
			empty2.height= Defines.GUI_SPACING*3;
			_spacer.AddChild (empty2);

			FSpacer buySpacer = new FSpacer (FSpacerType.Horizontal, false);

			_labelBuy = new NMLabel (Assets.font, TextManager.GetInstance().GetText("BUY"), Defines.textFontSizeSmall, -1, -1);
			_labelBuy.shouldDestroyOnRemoveFromStage = false;
			Effects.ScaleToFitWidth (_labelBuy, sprite.width-Defines.GUI_SPACING*4);
			buySpacer.AddChild (_labelBuy);

			// The shadow is sized from the label's scaled size plus padding, so it has to be
			// created after ScaleToFitWidth.
			FSliceSprite shadow = new FSliceSprite("Shadow", _labelBuy.width*_labelBuy.scale + Defines.GUI_SPACING*3, _labelBuy.height*_labelBuy.scale + Defines.GUI_SPACING*2, 0.0f, 10.0f, 0.0f, 10.0f);
			shadow.color = Color.white;
			shadow.alpha = 0.2f;
			buySpacer.AddStaticChild (shadow);
			shadow.MoveToBack ();

			buySpacer.UpdatePositions ();

			// The shadow is placed by hand, 2 above the label's centre. This has to come after
			// UpdatePositions, because the label's position is only final then.
			shadow.x = _labelBuy.x;
			shadow.y = _labelBuy.y + 2f;

			_spacer.AddChild (buySpacer);

			_spacer.UpdatePositions ();

			mainSpacer.AddChild (_spacer);

			AddChild (mainSpacer);
			content = mainSpacer;
		}

		public string labelHeartStr {
			get {
				return _labelHeart.text;
			}
		}

		public string labelExtraLifeStr {
			get {
				return _labelExtraLife.text;
			}
		}

		public string labelBuyStr {
			get {
				return _labelBuy.text;
			}
		}

		public override void HandleAddedToStage() {
			// Colours are applied before the theme subscription, so the button is correct as soon
			// as it appears.
			UpdateColors ();

			ThemeManager.instance.ThemeSwitched += new ThemeManager.ThemeManagerEventHandler (UpdateColors);
			base.HandleAddedToStage ();
		}

		public override void HandleRemovedFromStage() {
			// Unsubscribing here keeps a removed button from being recoloured by the theme
			// manager.
			ThemeManager.instance.ThemeSwitched -= new ThemeManager.ThemeManagerEventHandler (UpdateColors);
			base.HandleRemovedFromStage ();
		}

		void UpdateColors() {
			SetColors (ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
			_labelHeart.color = ThemeManager.instance.buttonTextColor;
			_labelExtraLife.color = ThemeManager.instance.buttonTextColor;
			_labelBuy.color = ThemeManager.instance.buttonTextColor;
		}

		public void Reset() {
		}

		public void Update() {			
			_rotationProgress += 10f * Core.time;

			// Example: progress 6.3 gives 6 % 10 = 6 > 5, so the label tilts. Integer parts 6 to 9
			// tilt and 0 to 5 stay flat, using a ±5 sine with a period of 2 units of progress.
			if (((int)_rotationProgress) % 10 > 5) {
				_labelExtraLife.rotation = Mathf.Sin (_rotationProgress * Mathf.PI * 1f) * 5f;
			} else {
				_labelExtraLife.rotation = 0f;
			}


			// The heart's scale stays between 1 and 1.1 and repeats every 2π units of progress.
			_heart.scale = 1f + Mathf.Abs (Mathf.Cos (_rotationProgress * 0.5f) * 0.1f);

		}

	}


}
