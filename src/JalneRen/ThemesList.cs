/*
 * Lays out the themes screen as a vertical stack: a row with the random-theme toggle, then rows of
 * three ThemeView tiles, where a null ThemeInfo becomes a hidden placeholder tile. Scrolling is
 * handled by an RXScroller: touch handlers feed it drag positions, and UpdateScroll, which the
 * owner must call every frame, steps it and moves the list to the negated scroll position. A touch
 * that moves less than 10 units vertically counts as a tap and is hit-tested against every tile.
 * Tapping an unlocked theme that is not the active one selects it; tapping the active theme or a
 * locked one opens a DialogTheme.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JalneRen
{
    /// <summary>
    /// This class implements a scrollable list of themes.
    /// Scrolling is vertical.
    /// </summary>
    public class ThemesList : FSpacer, FSingleTouchableInterface, FCapturedTouchableInterface
    {
        private FButton _buttonRandom;
        private NMLabel _randomLabel;

        private Selector _themeSelector;
        private float _themeSelectorProgress = 0;
        private ThemeView _selectedThemeView;

        protected RXScroller _scroller;
        protected float _scrollSpeed;
        protected float _scrollStartX;
        /// <summary>
        /// Touch y at the start of a touch; compared on release to tell a tap from a drag.
        /// </summary>
        protected float _scrollStartY;
        protected float _scrollPreviousY;
        protected float _boundsMin;
        protected float _boundsMax;

        /// <summary>
        /// Every tile, placeholders included, in creation order; used for hit tests and for finding
        /// the tile of the active theme.
        /// </summary>
        private List<ThemeView> _themeViews = new List<ThemeView>();

        /// <summary>
        /// Constructor of ThemesList.
        /// </summary>
        /// <param name="headerSize">Height of the header (menu + shop labels).</param>
        public ThemesList(float headerSize)
        :base(FSpacerType.Vertical)
        {
            spacing = Defines.GUI_SPACING * 2;

            marginTop = Defines.GUI_SPACING * 4;
            marginBottom = 100;

            AddRandomToggle();

            // Rows start every third index, so with 7 themes the rows begin at 0, 3 and 6, and the
            // last row also asks for indices 7 and 8.
            for (int i = 0; i < ThemeData.instance.GetThemeCount (); i+=3)
            {
                AddRow(this, 
                       ThemeData.instance.GetThemeInfo(i),
                       ThemeData.instance.GetThemeInfo(i + 1),
                       ThemeData.instance.GetThemeInfo(i + 2));
            }
            // Layout must come before AddScroller, which reads the list's height to set the scroll
            // bounds.
            UpdatePositions();

            AddScroller(headerSize);

            // Created after the rows, so UpdateThemeSelector can find the active tile among
            // _themeViews.
            _themeSelector = new Selector();
            _themeSelector.color = ThemeManager.instance.selectionColor;
            UpdateThemeSelector();
        }

        public string randomLabelStr
        {
            get
            {
                if (_randomLabel != null)
                {
                    return _randomLabel.text;
                }
                return string.Empty;
            }
        }

        public override void HandleAddedToStage ()
        {
            // The handler and single touch are tied to the stage, so removing and re-adding the
            // list does not stack subscriptions.
            _buttonRandom.SignalRelease += HandleButtonRelease;

            EnableSingleTouch();

            // Each time the list is shown, it scrolls to the tile holding the selector, if there
            // is one.
            MoveToView(_selectedThemeView);

            base.HandleAddedToStage();
        }

        public override void HandleRemovedFromStage ()
        {
            _buttonRandom.SignalRelease -= HandleButtonRelease;

            DisableSingleTouch();

            base.HandleRemovedFromStage();
        }

        private void HandleButtonRelease(FButton button)
        {
            if (button == _buttonRandom)
            {
                // The setting is flipped and saved right away, then the checkbox sprite is
                // refreshed to match.
                Settings.instance.randomizeTheme = !Settings.instance.randomizeTheme;
                Settings.instance.Save();

                UpdateRandomButton();

                SoundPlayer.instance.PlaySound("Button");
            }
        }

        /// <summary>
        /// Scrolls to the row holding the tile: the row container's y plus 40, clamped to the
        /// scroller bounds; e.g. a row at y 100 with bounds -25 to 25 gives 140, clamped to 25.
        /// </summary>
        private void MoveToView(ThemeView themeView)
        {
            if (themeView != null)
            {
                if (themeView.container != null)
                {
                    Vector2 pos = themeView.container.GetPosition();
                    float nextYPos = pos.y + 40;
                    if (nextYPos < _scroller.boundsMin)
                    {
                        nextYPos = _scroller.boundsMin;
                    }
                    else if (nextYPos > _scroller.boundsMax)
                    {
                        nextYPos = _scroller.boundsMax;
                    }
                    _scroller.SetPos(nextYPos, 0);
                }
            }
        }

        /// <summary>
        /// Add random label with a toggle element into the top of the list.
        /// </summary>
        private void AddRandomToggle()
        {
            FSpacer randomSpacer = new FSpacer(FSpacerType.Horizontal);
            randomSpacer.spacing = Defines.GUI_SPACING * 2;

            _randomLabel = new NMLabel(Assets.font, TextManager.GetInstance().GetText("RANDOM"), Defines.textFontSize);
            _randomLabel.scale = 0.8f;
            _randomLabel.color = ThemeManager.instance.dialogTextColor;
            randomSpacer.AddChild(_randomLabel);

            // The button starts with the on sprite, but UpdateRandomButton below swaps it to match
            // the saved setting.
            _buttonRandom = new FButton("Checkbox_On");
            _buttonRandom.sprite.color = ThemeManager.instance.dialogTextColor;
            randomSpacer.AddChild(_buttonRandom);

            UpdateRandomButton();

            randomSpacer.UpdatePositions();

            AddChild(randomSpacer);
        }

        /// <summary>
        /// Check the randomize settings from the Settings class.
        /// </summary>
        private void UpdateRandomButton()
        {
            // Only the sprite's atlas element is replaced, so the same button and its signal
            // handler stay in place.
            if (Settings.instance.randomizeTheme)
            {
                _buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
            }
            else
            {
                _buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
            }
        }

        /// <summary>
        /// Add row of themes into the container.
        /// </summary>
        /// <param name="spacer">FSpacer of the row.</param>
        /// <param name="themeInfos">List of themes for this row.</param>
        private void AddRow(FSpacer spacer, params ThemeInfo[] themeInfos)
        {
            FSpacer rowSpacer = new FSpacer(FSpacerType.Horizontal);
            rowSpacer.spacing = Defines.GUI_SPACING * 2;

            for (int i = 0; i < themeInfos.Length; i++)
            {
                // Null entries become a hidden tile with this id, which keeps the row's three-slot
                // layout and, having no ThemeInfo, shows the generic preview with no lock.
                string themeId = "DUMMY";
                if (themeInfos[i] != null)
                {
                    themeId = themeInfos[i].themeId;
                }
                ThemeView themeView = new ThemeView(themeId, true);
                rowSpacer.AddChild(themeView);
                _themeViews.Add(themeView);

                if (themeId == "DUMMY")
                {
                    themeView.isVisible = false;
                }

                // The new-badge is shown only for unlocked themes that are neither selected nor
                // ever used.
                if (themeInfos[i] != null && themeInfos[i].unlocked && !themeInfos[i].selected && (themeInfos[i].used <= 0))
                {
                    themeView.AddNewBadge();
                }
            }

            spacer.AddChild(rowSpacer);

            // The row is laid out here; the list's own UpdatePositions later places the rows
            // themselves.
            rowSpacer.UpdatePositions();
        }

        public void UpdateThemeSelector()
        {
            // The selector is detached first so it sits on at most one tile; if no tile matches
            // the active id it stays detached and _selectedThemeView keeps its old value.
            _themeSelector.RemoveFromContainer();

            foreach (ThemeView themeView in _themeViews)
            {
                if (themeView.themeId.Equals(ThemeData.instance.GetActiveThemeId()))
                {
                    themeView.RemoveNewBadge();
                    themeView.AddStaticChild(_themeSelector);
                    _selectedThemeView = themeView;
                    // The first tile whose id matches gets the selector, loses its new-badge and
                    // is reported to ShopUI.
                    ShopUI.Instance.SelectTheme(themeView.themeId);
                    break;
                }
            }
        }

        public void UpdateScroll()
        {
            // While hidden the scroller is not stepped; when visible, e.g. a scroll position of
            // 120 puts the list at y -120.
            if (isVisible)
            {
                _scroller.Update();
                x = 0;
                y = -_scroller.GetPos();
            }
        }

        private void OpenThemeDialog(ThemeInfo themeInfo)
        {
            Dialog dialog = new DialogTheme(themeInfo, DialogThemeModes.Normal);
            dialog.Show(DialogAnimations.SlideDown);
            BallBlastMain.stageTabs.AddChild(dialog);
            dialog.DialogClosed += (d) =>
            {
                d.RemoveFromContainer();
            };
        }

        public bool HandleSingleTouchBegan(FTouch touch)
        {
            // The drag is started even when the list is hidden; only the return value depends on
            // visibility.
            _scroller.BeginDrag(touch.position.y);
            _scrollStartY = touch.position.y;
            return isVisible;
        }

        public void HandleSingleTouchMoved(FTouch touch)
        {
            _scroller.UpdateDrag(touch.position.y);
        }

        /// <summary>
        /// When the list is released without scrolling, the theme that belongs to the touch position will open.
        /// </summary>
        public void HandleSingleTouchEnded(FTouch touch)
        {
            _scroller.EndDrag(touch.position.y);

            Vector2 touchPos = touch.position;

            // A tap needs less than 10 units of vertical travel, e.g. starting at y 200, ending at
            // 206 opens a theme and ending at 215 only scrolls.
            if (Mathf.Abs(_scrollStartY - touch.position.y) < 10)
            {
                foreach (ThemeView themeView in _themeViews)
                {
                    // Tests the touch in the tile's local space against a box centered on the
                    // origin, e.g. a 120-wide tile accepts x from -60 to 60; hidden placeholders
                    // are tested too.
                    if (themeView.GlobalToLocal(touchPos).x > -themeView.width * 0.5f)
                    {
                        if (themeView.GlobalToLocal(touchPos).x < themeView.width * 0.5f)
                        {
                            if (themeView.GlobalToLocal(touchPos).y > -themeView.height * 0.5f)
                            {
                                if (themeView.GlobalToLocal(touchPos).y < themeView.height * 0.5f)
                                {
                                    ThemeInfo themeInfo = ThemeData.instance.GetThemeInfo(themeView.themeId);
                                    // Tiles whose id has no ThemeInfo are ignored and the search
                                    // goes on; the first tile with one is clicked.
                                    if (themeInfo != null)
                                    {
                                        ThemeClick(themeInfo);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void HandleSingleTouchCanceled(FTouch touch)
        {
            // A canceled touch is handled as a release, so it can still open or select a theme if
            // it barely moved.
            HandleSingleTouchEnded(touch);
        }

        /// <summary>
        /// Marks the theme selected and saves before switching; UpdateThemeSelector runs last and
        /// moves the frame to the tile matching the active id at that point.
        /// </summary>
        public void SelectTheme(ThemeInfo themeInfo)
        {
            themeInfo.selected = true;

            ThemeData.instance.Save();

            ThemeManager.instance.SwitchToTheme(themeInfo.themeId, true);

            UpdateThemeSelector();
        }

        public void ThemeClick(ThemeInfo themeInfo)
        {
            if (themeInfo.unlocked)
            {
                if (themeInfo != null)
                {
                    // The tile already holding the selector opens its dialog instead of being
                    // selected again.
                    if (_selectedThemeView != null && _selectedThemeView.themeId.Equals(themeInfo.themeId) && !_selectedThemeView.themeId.Equals("DUMMY"))
                    {
                        OpenThemeDialog(themeInfo);
                    }
                    else
                    {
                        SelectTheme(themeInfo);
                    }
                }
            }
            else
            {
                // Locked themes always open the dialog.
                OpenThemeDialog(themeInfo);
            }
        }

        /// <summary>
        /// Add the scroll functionality.
        /// </summary>
        protected void AddScroller(float headerSize)
        {
            // E.g. guiHalfHeight 480, list height 1400 and header 100 give bounds -220 and 320.
            float boundsMin = Core.guiHalfHeight - height * 0.5f;
            float boundsMax = -Core.guiHalfHeight + height * 0.5f + headerSize;

            // Keeps each bound at least 25 from zero, e.g. a 400-high list gives 280 and -180,
            // which become -25 and 25.
            boundsMin = Mathf.Min(-25, boundsMin);
            boundsMax = Mathf.Max(25, boundsMax);

            _scroller = new RXScroller(0, boundsMin, boundsMax);

            // Scrolling starts at the upper bound, kept within the bounds the scroller stores.
            float scrollInitPos = boundsMax;
            scrollInitPos = Mathf.Min(scrollInitPos, _scroller.boundsMax);
            _scroller.SetPos(scrollInitPos);
        }
    }
}
