/*
 * Builds a full-screen dialog with a fixed header, which holds the title looked up under SKINS and
 * an unlocked/total cannon count, over a scrolling CannonList, plus a close button beside the
 * header. The list raises CannonBought, which refreshes the count, and each HandleUpdate is passed
 * on to the list's scrolling. The close and theme handlers are attached when the dialog reaches
 * the stage and detached when it leaves, and colours are reapplied on every theme switch.
 */
namespace JalneRen
{
    // Full-screen cannon picker for the untabbed shop: a header with the unlocked count over the
    // scrolling CannonList (which selects and buys cannons), and a corner close button.
    public class DialogCannons : DialogBallBlast
    {
        private CannonList _cannonList;
        private FSpacer _unlockedSpacer;
        private FSprite _unlockedBadge;
        private NMLabel _labelUnlocked;

        public DialogCannons() : base("DialogCannons")
        {
            _darkenColor = ThemeManager.instance.dialogColor;
            _darkenAlpha = 0.9f;

            StartContent();
            AddHeader(TextManager.GetInstance().GetText("SKINS"));

            _unlockedSpacer = new FSpacer(FSpacerType.Horizontal, false);
            _unlockedSpacer.spacing = Defines.GUI_SPACING;
            _unlockedBadge = new FSprite("Lock_Tiny_Open");
            _unlockedBadge.y = 3f;
            _unlockedSpacer.AddChild(_unlockedBadge);
            _labelUnlocked = new NMLabel(Assets.font, UnlockedText(), Defines.textFontSize, -1);
            _unlockedSpacer.AddChild(_labelUnlocked);
            _unlockedSpacer.UpdatePositions();
            _content.AddChild(_unlockedSpacer);

            EndContent(DialogModes.Fullscreen);

            // The header block sits at the top, below the safe area; the list scrolls beneath it.
            _content.y = Core.guiHalfHeight - Core.safeAreaTop - _content.halfHeight;
            // The header's top sits safeAreaTop below the screen's top edge, so the list is given
            // the header height plus that inset, which is the whole band the header covers.
            _cannonList = new CannonList(_content.height + Core.safeAreaTop);
            AddChild(_cannonList);
            // The list was added after the header, so the header is brought back in front and
            // stays visible over scrolled items.
            _content.MoveToFront();

            AddCornerCloseButton();
            // Lines the close button up vertically with the centre of the header block.
            _buttonClose.y = _content.y;

            _cannonList.CannonBought += HandleCannonBought;
            UpdateColors();
        }

        public override void HandleAddedToStage()
        {
            // Attached here rather than in the constructor, so a dialog that is removed and shown
            // again is listening again.
            _buttonClose.SignalRelease += HandleButtonRelease;
            ThemeManager.instance.ThemeSwitched += UpdateColors;
            UpdateColors();
            base.HandleAddedToStage();
        }

        public override void HandleRemovedFromStage()
        {
            _buttonClose.SignalRelease -= HandleButtonRelease;
            ThemeManager.instance.ThemeSwitched -= UpdateColors;
            base.HandleRemovedFromStage();
        }

        public override void HandleUpdate()
        {
            base.HandleUpdate();
            _cannonList.UpdateScroll();
        }

        private string UnlockedText()
        {
            return string.Format("{0}/{1}", CannonData.instance.CountUnlockedCannons(), CannonData.instance.GetCannonCount());
        }

        private void HandleCannonBought()
        {
            _labelUnlocked.text = UnlockedText();
            // The new count can change the label's width, so the badge and label are laid out
            // again.
            _unlockedSpacer.UpdatePositions();
        }

        private void HandleButtonRelease(FButton button)
        {
            if (button == _buttonClose)
            {
                _lastPressedButtonData = button.data;
                // Detached at once, so further releases during the slide-out do not call Hide a
                // second time.
                _buttonClose.SignalRelease -= HandleButtonRelease;
                Hide(DialogAnimations.SlideUp);
            }
        }

        private void UpdateColors()
        {
            _unlockedBadge.color = ThemeManager.instance.dialogTextColor;
            _labelUnlocked.color = ThemeManager.instance.dialogTextColor;
            UpdateDialogColor();
        }
    }
}
