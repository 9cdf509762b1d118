/*
 * Shows the swipe-to-shoot hint: a label above a bar as wide as the label, with a hand sprite that
 * sweeps side to side along the bar every frame. The sweep phase is Core.tutorialProgress, which
 * this class never resets, so a new instance continues from the current phase. While the label
 * exists it wiggles briefly in a repeating cycle. Colors follow the current theme while on stage.
 * Destroy releases the label, which is otherwise kept across stage removal.
 */
using UnityEngine;

namespace JalneRen
{
    public class Tutorial : FSpacer
    {
        private FSliceSprite _tutorialBar;
        private FSprite _tutorialHand;
        private FSprite _tutorialHandTouch;
        private NMLabel _labelSwipe;

        private float _rotationProgress = 0;

        public Tutorial()
            :base(FSpacerType.Vertical)
        {
            marginTop = Defines.GUI_SPACING * 2;
            marginBottom = Defines.GUI_SPACING * 9;

            marginLeft = Defines.GUI_SPACING;
            marginRight = Defines.GUI_SPACING;

            spacing = Defines.GUI_SPACING * 2;

            _labelSwipe = new NMLabel(Assets.font, TextManager.GetInstance().GetText("SWIPE_TO_SHOOT"), Defines.textFontSize);
            // Kept when removed from stage so it survives re-adding; Destroy turns destruction
            // back on before removing it.
            _labelSwipe.shouldDestroyOnRemoveFromStage = false;
            _labelSwipe.ScaleToFitWidth(Core.guiWidth - Defines.GUI_SPACING * 10);
            AddChild(_labelSwipe);

            FAtlasElement element = Futile.atlasManager.GetElementWithName("Swipe_Bar");
            // The bar matches the label's drawn width, width times scale; only the left and right
            // insets are non-zero.
            _tutorialBar = new FSliceSprite("Swipe_Bar", _labelSwipe.width * _labelSwipe.scale, element.sourceRect.height, 0, 10, 0, 10);
            AddChild(_tutorialBar);

            _tutorialHand = new FSprite("Hand");
            // Both hand sprites are static children, so the spacer does not stack them;
            // HandleUpdate sets their x every frame.
            AddStaticChild(_tutorialHand);

            _tutorialHandTouch = new FSprite("Hand_Touch");
            AddStaticChild(_tutorialHandTouch);

            UpdatePositions();
        }

        public NMLabel labelSwipe
        {
            get
            {
                return _labelSwipe;
            }
        }

        public void Destroy()
        {
            if (_labelSwipe != null)
            {
                _labelSwipe.shouldDestroyOnRemoveFromStage = true;
                _labelSwipe.RemoveFromContainer();
                _labelSwipe = null;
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

        public void UpdateColors()
        {
            if (_labelSwipe != null)
            {
                _labelSwipe.color = ThemeManager.instance.tapToStartColor;
            }
            // Only the bar and the touch hand are recolored; the other hand keeps its sprite
            // color.
            _tutorialBar.color = ThemeManager.instance.menuColor;
            _tutorialHandTouch.color = Color.white;
        }

        public override void HandleUpdate ()
        {
            base.HandleUpdate ();

            Core.tutorialProgress += Core.time * 2;

            // The sine keeps the hand within the bar, e.g. bar 300 and hand 40 wide give a swing
            // of 130 either side of center.
            _tutorialHand.x = Mathf.Sin(Core.tutorialProgress) * (_tutorialBar.width - _tutorialHandTouch.width) * 0.5f;
            _tutorialHandTouch.x = _tutorialHand.x;

            if (_labelSwipe != null)
            {
                _rotationProgress += 3 * Core.time;
                // Progress grows 3 per second; integer parts 7 and 8 of every 9 wiggle, so about
                // 0.67 s of every 3 s, up to 5 degrees with one full swing per unit.
                if (((int)_rotationProgress % 9) > 6)
                {
                    _labelSwipe.rotation = Mathf.Sin(_rotationProgress * Mathf.PI * 2) * 5;
                }
                else
                {
                    _labelSwipe.rotation = 0;
                }
            }
        }
    }
}
