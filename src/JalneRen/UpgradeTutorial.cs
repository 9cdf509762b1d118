/*
 * Overlays a dimmed screen with a hint label and an arrow under it at a given point, and bobs both
 * up and down every frame. The label is centered on the point's x but pulled left if it would
 * cross the right edge; the arrow keeps the point's x. ListenForUpdate in the constructor starts
 * the motion, with no call needed from the owner.
 */
using UnityEngine;

namespace JalneRen
{
    public class UpgradeTutorial : FContainer
    {
        private Vector2 _pointAt;

        private NMLabel _label;
        private FSprite _arrow;
        private float _arrowProgress;
        private float _arrowY;
        private float _labelY;

        public UpgradeTutorial(Vector2 pointAt)
        {
            _pointAt = pointAt;

            FButton background = new FButton("Blank");
            // Three screens wide and six high, so the dimming covers the view wherever this
            // container sits.
            background.sprite.width = Futile.screen.width * 3;
            background.sprite.height = Futile.screen.height * 6;
            background.sprite.color = Color.black;
            background.alpha = 0.8f;
            AddChild(background);

            _arrow = new FSprite("Arrow");

            _label = new NMLabel(Assets.font, TextManager.GetInstance().GetText("UPGRADE_YOUR_CANNON"), Defines.textFontSizeSmall);
            _label.FitToWidth(Core.guiHalfWidth);
            _label.x = _pointAt.x;
            // E.g. half width 320, label 200 wide at x 300 reaches 400, so x becomes 320 - 100 -
            // spacing.
            if (_label.x + _label.width * 0.5f > Core.guiHalfWidth)
            {
                _label.x = Core.guiHalfWidth - _label.width * 0.5f - Defines.GUI_SPACING;
            }
            _label.y = -Core.guiHalfHeight + Menu.instance.tabHeight + _label.height * 0.5f + _arrow.height;
            AddChild(_label);

            _arrow.x = pointAt.x;
            // Arrow sits under the label with a gap of two spacings.
            _arrow.y = _label.y - _label.height * 0.5f - _arrow.height * 0.5f - Defines.GUI_SPACING * 2;
            AddChild(_arrow);

            _labelY = _label.y;
            _arrowY = _arrow.y;

            ListenForUpdate(Update);
        }

        public void Update()
        {
            _arrowProgress += Core.time * 5;

            // Both move by the same sine, up to 5 units, so they stay aligned.
            _label.y = _labelY + Mathf.Sin(_arrowProgress) * 5;
            _arrow.y = _arrowY + Mathf.Sin(_arrowProgress) * 5;
        }
    }
}
