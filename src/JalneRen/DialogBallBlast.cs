/*
 * Build order matters: StartContent creates _content, which AddHeader and AddDummy fill, and
 * EndContent creates _dialogBackground, which AddCornerCloseButton, AddHeaderbackground and
 * AddScroller measure. In Scrolling mode EndContent also makes an RXScroller. Touches that start
 * on the background feed it drags, and each update moves _content and the scroll bar by its
 * position. Touch input is only turned on when the dialog reaches the stage with a scroller, so
 * EndContent must come first.
 */
using UnityEngine;

namespace JalneRen
{
    // The game's dialog frame. Content goes between StartContent and EndContent into a vertical
    // spacer (_content); EndContent lays it out and puts a background and a border behind it:
    // FixedSize fits the content (at least Core.baseDialogWidth wide), Fullscreen covers the GUI,
    // and Scrolling keeps the background within the screen and lets the content be dragged up
    // and down inside it. Colours come from the active theme (UpdateDialogColor).
    public class DialogBallBlast : Dialog, FSingleTouchableInterface
    {
        /// <summary>
        /// Every dialog child created between StartContent and EndContent goes here; it is null
        /// before StartContent.
        /// </summary>
        protected FSpacer _content;
        // The header's row spacer, built by AddHeader.
        protected FSpacer _headerSpacer;
        protected NMLabel _header;
        protected FContainer _headerBar;
        protected FSprite _dialogBackground;
        protected FSliceSprite _border;
        protected FButton _buttonClose;
        protected FSprite _scroller;
        protected float _scrollStartY;
        protected object _lastPressedButtonData;

        private FSprite _headerBarBackground;
        private RXScroller _scroll;
        /// <summary>
        /// The content's y at scroll position 0, where its top lines up with the top of the view.
        /// </summary>
        private float _contentTopY;
        /// <summary>
        /// Stays 0 unless the mode is Scrolling; AddScroller then uses the background height.
        /// </summary>
        private float _viewHeight;

        public DialogBallBlast(string dialogId) : base(dialogId)
        {
        }

        public string headerStr
        {
            get { return _header != null ? _header.text : string.Empty; }
        }

        protected void StartContent()
        {
            // Four spacings of margin on every side and two between rows.
            _content = new FSpacer(FSpacerType.Vertical, false);
            _content.spacing = Defines.GUI_SPACING * 2f;
            _content.marginTop = Defines.GUI_SPACING * 4f;
            _content.marginBottom = Defines.GUI_SPACING * 4f;
            _content.marginLeft = Defines.GUI_SPACING * 4f;
            _content.marginRight = Defines.GUI_SPACING * 4f;
            AddChild(_content);
        }

        protected void AddHeader(string text)
        {
            // Needs StartContent to have run, since the row is added to _content.
            _headerSpacer = new FSpacer(FSpacerType.Horizontal, false);
            _header = new NMLabel(Assets.font, text, Defines.textFontSizeHeader);
            _headerSpacer.AddChild(_header);
            _headerSpacer.UpdatePositions();
            _content.AddChild(_headerSpacer);
        }

        protected void AddDummy(float height)
        {
            AddDummy(height, _content);
        }

        protected NMLabel CreateLabel(string text)
        {
            NMLabel label = new NMLabel(Assets.font, text, Defines.textFontSize);
            label.color = ThemeManager.instance.dialogTextColor;
            return label;
        }

        protected NMLabel CreateSmallLabel(string text)
        {
            NMLabel label = new NMLabel(Assets.font, text, Defines.textFontSizeSmall);
            label.color = ThemeManager.instance.dialogTextColor;
            return label;
        }

        protected NMButton CreateButton(string text)
        {
            NMButton button = NMButton.CreateWithLabel("Button", Assets.font, Defines.buttonFontSize, ThemeManager.instance.buttonTextColor, text, Defines.buttonTextOffset, true);
            button.SetColors(ThemeManager.instance.buttonColor, ThemeManager.instance.buttonColor);
            return button;
        }

        protected void EndContent(DialogModes mode)
        {
            _content.UpdatePositions();
            // At least Core.baseDialogWidth wide; Fullscreen then replaces both width and height.
            float width = Mathf.Max(Core.baseDialogWidth, _content.width);
            float height = _content.height;
            if (mode == DialogModes.Fullscreen)
            {
                width = guiWidth;
                height = guiHeight;
            }
            else if (mode == DialogModes.Scrolling)
            {
                // The view is capped at the GUI height less the top safe area and eight spacings:
                // with 1334, 44 and 10 the cap is 1210, and 900 of content stays 900 high with no
                // travel.
                height = Mathf.Min(_content.height, guiHeight - Core.safeAreaTop - Defines.GUI_SPACING * 8f);
                _viewHeight = height;
                // Lines the content's top up with the view's top: a 1210 view and 2000 of content
                // put its centre at 605 − 1000 = −395.
                _contentTopY = height * 0.5f - _content.halfHeight;
                _content.y = _contentTopY;
                // The second argument is the view height less the content height, capped at 0,
                // e.g. 1210 − 2000 = −790; content that fits gives 0.
                _scroll = new RXScroller(0f, Mathf.Min(0f, height - _content.height), 0f);
            }
            _dialogBackground = new FSprite("Blank");
            _dialogBackground.width = width;
            _dialogBackground.height = height;
            AddChild(_dialogBackground);
            // Draw order ends up border, then background, then content on top.
            _dialogBackground.MoveBehindOtherNode(_content);
            float borderWidth = Defines.GUI_SPACING;
            // Grown by one border width on each side, so only a frame that wide shows around the
            // background.
            _border = new FSliceSprite("Blank", width + borderWidth * 2f, height + borderWidth * 2f, borderWidth, borderWidth, borderWidth, borderWidth);
            AddChild(_border);
            _border.MoveBehindOtherNode(_dialogBackground);
            UpdateDialogColor();
        }

        protected void AddCornerCloseButton()
        {
            _buttonClose = new FButton("Button_Close");
            // Sits one button size in from the background's top-right corner, so EndContent must
            // run first.
            _buttonClose.x = _dialogBackground.width * 0.5f - _buttonClose.sprite.width;
            _buttonClose.y = _dialogBackground.height * 0.5f - _buttonClose.sprite.height;
            AddChild(_buttonClose);
            UpdateDialogColor();
        }

        // A bar across the top of the background; the header row moves onto it, so it stays in
        // place while scrolling content passes under it.
        protected void AddHeaderbackground()
        {
            _headerBar = new FContainer();
            _headerBarBackground = new FSprite("Blank");
            _headerBarBackground.width = _dialogBackground.width;
            // The header row's height plus four spacings, or just four spacings when AddHeader was
            // not called.
            _headerBarBackground.height = (_headerSpacer != null ? _headerSpacer.height : 0f) + Defines.GUI_SPACING * 4f;
            _headerBar.AddChild(_headerBarBackground);
            _headerBar.y = _dialogBackground.height * 0.5f - _headerBarBackground.height * 0.5f;
            if (_headerSpacer != null)
            {
                // The header row moves out of _content onto the bar and sits at the bar's centre.
                _headerBar.AddChild(_headerSpacer);
                _headerSpacer.x = 0f;
                _headerSpacer.y = 0f;
            }
            // Added after the content, so it draws over content that scrolls beneath.
            AddChild(_headerBar);
            UpdateDialogColor();
        }

        // A thin bar at the right edge that shows which part of the content is in view.
        protected void AddScroller(bool visible)
        {
            _scroller = new FSprite("Blank");
            _scroller.width = Defines.GUI_SPACING;
            float view = _viewHeight > 0f ? _viewHeight : _dialogBackground.height;
            // The thumb shows the visible share: a 1210 view over 2000 of content gives 1210 ×
            // 0.605 ≈ 732; the floor of 1 avoids dividing by zero for empty content.
            _scroller.height = view * Mathf.Min(1f, view / Mathf.Max(_content.height, 1f));
            _scroller.x = _dialogBackground.width * 0.5f - Defines.GUI_SPACING * 1.5f;
            _scroller.alpha = 0.5f;
            // Shown only when asked for and the content is taller than the view.
            _scroller.isVisible = visible && _content.height > view;
            AddChild(_scroller);
            UpdateScrollerPosition();
            UpdateDialogColor();
        }

        public void UpdateDialogColor()
        {
            ThemeManager theme = ThemeManager.instance;
            if (_dialogBackground != null)
            {
                _dialogBackground.color = theme.dialogColor;
            }
            if (_border != null)
            {
                // The border is the dialog colour 25% toward black; the header bar is 10% toward
                // black.
                _border.color = Color.Lerp(theme.dialogColor, Color.black, 0.25f);
            }
            if (_headerBarBackground != null)
            {
                _headerBarBackground.color = Color.Lerp(theme.dialogColor, Color.black, 0.1f);
            }
            if (_header != null)
            {
                _header.color = theme.headerColor;
            }
            if (_buttonClose != null)
            {
                _buttonClose.SetColors(theme.headerColor, theme.gameOverHightLightColor);
            }
            if (_scroller != null)
            {
                _scroller.color = theme.dialogTextColor;
            }
        }

        override public void HandleAddedToStage()
        {
            base.HandleAddedToStage();
            if (_scroll != null)
            {
                // Touch input is turned on only for scrolling dialogs, while removal always turns
                // it off.
                EnableSingleTouch();
            }
        }

        override public void HandleRemovedFromStage()
        {
            DisableSingleTouch();
            base.HandleRemovedFromStage();
        }

        override public void HandleUpdate()
        {
            base.HandleUpdate();
            if (_scroll != null)
            {
                _scroll.Update();
                // Runs after the base animation step; a scroll position of −790 puts content.y at
                // −395 + 790 = 395, bringing the content's bottom to the view's bottom.
                _content.y = _contentTopY - _scroll.GetPos();
                UpdateScrollerPosition();
            }
        }

        private void UpdateScrollerPosition()
        {
            if (_scroller == null || _scroll == null)
            {
                return;
            }
            float range = -_scroll.boundsMin;
            // 0 at the top and 1 at the bottom; with range 790, position −395 gives 0.5, so y =
            // 605 − 366 − 0.5 × (1210 − 732) = 0, the middle.
            float part = range > 0f ? Mathf.Clamp01(-_scroll.GetPos() / range) : 0f;
            _scroller.y = _viewHeight * 0.5f - _scroller.height * 0.5f - part * (_viewHeight - _scroller.height);
        }

        // Touches on the background drag the content of a scrolling dialog.
        public virtual bool HandleSingleTouchBegan(FTouch touch)
        {
            if (_scroll == null || _dialogBackground == null)
            {
                return false;
            }
            // Touches outside the background's rectangle return false, so this dialog does not
            // take them.
            Vector2 local = GlobalToLocal(touch.position);
            if (Mathf.Abs(local.x - _dialogBackground.x) > _dialogBackground.width * 0.5f || Mathf.Abs(local.y - _dialogBackground.y) > _dialogBackground.height * 0.5f)
            {
                return false;
            }
            _scrollStartY = touch.position.y;
            // Drags are tracked in local y, so the dialog's own position and scale do not change
            // the scroll distance.
            _scroll.BeginDrag(local.y);
            return true;
        }

        public virtual void HandleSingleTouchMoved(FTouch touch)
        {
            if (_scroll != null)
            {
                _scroll.UpdateDrag(GlobalToLocal(touch.position).y);
            }
        }

        public virtual void HandleSingleTouchEnded(FTouch touch)
        {
            if (_scroll != null)
            {
                _scroll.EndDrag(GlobalToLocal(touch.position).y);
            }
        }

        public virtual void HandleSingleTouchCanceled(FTouch touch)
        {
            // A canceled touch ends the drag the same way a lift does.
            if (_scroll != null)
            {
                _scroll.EndDrag(GlobalToLocal(touch.position).y);
            }
        }
    }
}
