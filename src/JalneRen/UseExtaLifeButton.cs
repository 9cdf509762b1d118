/*
 * A round button offering an extra life: a large red heart, the extra-life text on one line, and a
 * small heart with the player's heart balance on a faint backdrop. The owner must call Update
 * every frame; it rebuilds the balance label and its backdrop only when
 * Stats.instance.heartsBalance differs from the value last shown, pulses both hearts and at
 * intervals wiggles the text. Colors follow the current theme while the button is on stage.
 */
using UnityEngine;

namespace JalneRen
{
    public class UseExtaLifeButton : NMButton
    {
        private FSpacer _spacer;
        private FSprite _heart;
        private NMLabel _labelExtraLife;
        private FLabel _labelHearts;

        private FSpacer _heartsSpacer;
        private FSprite _heart2;
        private FSliceSprite _heartsBackground;
        private long _displayedHeartValue;

        private float _rotationProgress = 0;

        public UseExtaLifeButton()
            :base("Button_Round")
        {
            // This outer spacer wraps the content column and becomes the button's content.
            FSpacer verticalSpacer = new FSpacer(FSpacerType.Vertical);

            _spacer = new FSpacer(FSpacerType.Vertical);

            _heart = new FSprite("Heart_Minus_One");
            _heart.scale = 1.5f;
            _heart.color = Color.red;
            _spacer.AddChild(_heart);

            // Empty sprites act as fixed gaps of two spacings between the column's items.
            FSprite spacer = new FSprite("Empty");
            spacer.height = Defines.GUI_SPACING * 2;
            _spacer.AddChild(spacer);

            string extraLifeStr = TextManager.GetInstance().GetText("EXTRA_LIFE");
            // Line breaks become spaces so the text shows on one line.
            extraLifeStr = extraLifeStr.Replace('\n', ' ');

            _labelExtraLife = new NMLabel(Assets.font, extraLifeStr, Defines.buttonFontSizeSmall);
            _labelExtraLife.shouldDestroyOnRemoveFromStage = false;
            // Kept across stage removal and scaled to fit 70% of the button sprite's width.
            _labelExtraLife.ScaleToFitWidth(sprite.width * 0.7f);
            _spacer.AddChild(_labelExtraLife);

            FSprite spacer2 = new FSprite("Empty");
            spacer2.height = Defines.GUI_SPACING * 2;
            _spacer.AddChild(spacer2);

            _heartsSpacer = new FSpacer(FSpacerType.Horizontal);
            _heartsSpacer.spacing = Defines.GUI_SPACING * 0.5f;

            _heart2 = new FSprite("Heart");
            _heart2.scale = 0.8f;
            _heart2.color = Color.red;
            _heartsSpacer.AddChild(_heart2);

            // Remembers the balance shown so Update redraws only when it changes.
            _displayedHeartValue = Stats.instance.heartsBalance;
            _labelHearts = new FLabel("Font_Small", "x" + Stats.instance.heartsBalance);
            _heartsSpacer.AddChild(_labelHearts);

            _heartsSpacer.UpdatePositions();

            // Backdrop is 3 spacings wider and 1 taller than the hearts row, e.g. spacing 10 makes
            // a 60x30 row 90x40; it is placed behind the row and centered on it.
            _heartsBackground = new FSliceSprite("Shadow", _heartsSpacer.width + Defines.GUI_SPACING * 3f, _heartsSpacer.height + Defines.GUI_SPACING * 1f, 0, 10, 0, 10);
            _heartsBackground.color = Color.white;
            _heartsBackground.alpha = 0.2f;
            _heartsSpacer.AddStaticChild(_heartsBackground);
            _heartsBackground.MoveToBack();

            _heartsBackground.x = _heartsSpacer.x;
            _heartsBackground.y = _heartsSpacer.y;

            _spacer.AddChild(_heartsSpacer);

            _spacer.UpdatePositions();

            verticalSpacer.AddChild(_spacer);

            AddChild(verticalSpacer);

            content = verticalSpacer;
        }

        public string labelExtraLifeStr
        {
            get
            {
                return _labelExtraLife.text;
            }
        }

        public string labelHeartsStr
        {
            get
            {
                return _labelHearts.text;
            }
        }

        public override void HandleAddedToStage ()
        {
            UpdateColors();
            ThemeManager.instance.ThemeSwitched += UpdateColors;
            base.HandleAddedToStage ();
        }

        public override void HandleRemovedFromStage ()
        {
            ThemeManager.instance.ThemeSwitched -= UpdateColors;
            base.HandleRemovedFromStage ();
        }

        private void UpdateColors()
        {
            SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
            _labelExtraLife.color = ThemeManager.instance.buttonTextColor;
            _labelHearts.color = ThemeManager.instance.buttonTextColor;
        }

        public void Reset()
        {
        }

        public void Update()
        {
            if (_displayedHeartValue != Stats.instance.heartsBalance)
            {
                _labelHearts.text = "x" + Stats.instance.heartsBalance;
                // A new count can change the row's width, e.g. from x9 to x10, so the row is laid
                // out again and the backdrop resized.
                _heartsSpacer.UpdatePositions();
                _heartsBackground.width = _heartsSpacer.width + Defines.GUI_SPACING * 3f;
                _heartsBackground.height = _heartsSpacer.height + Defines.GUI_SPACING * 1f;
                _displayedHeartValue = Stats.instance.heartsBalance;
            }

            _rotationProgress += 10 * Core.time;
            // Progress grows 10 per second; integer parts 6 to 9 of every 10 wiggle, so 0.4 s of
            // every second, up to 5 degrees with one swing per 2 units.
            if (((int)_rotationProgress % 10) > 5)
            {
                _labelExtraLife.rotation = Mathf.Sin(_rotationProgress * Mathf.PI * 1.0f) * 5;
            }
            else
            {
                _labelExtraLife.rotation = 0;
            }
            // The added scale runs from 0 to 0.1, so the big heart pulses between 1.5 and 1.6 and
            // the small one between 0.8 and 0.9.
            _heart.scale = 1.5f + Mathf.Abs(Mathf.Cos(_rotationProgress * 0.5f) * 0.1f);
            _heart2.scale = 0.8f + Mathf.Abs(Mathf.Cos(_rotationProgress * 0.5f) * 0.1f);
        }
    }
}
