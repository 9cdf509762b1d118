/*
 * Builds one tile of the themes grid: a preview icon for a theme id, falling back to a generic
 * preview when the atlas has no element for that id. When the theme's ThemeInfo exists and is
 * locked, the icon is dimmed and a lock badge is stacked over it, optionally with a small progress
 * bar toward unlocking. UpdateColors takes lock and badge colors from ThemeManager; the
 * constructor calls it once, and it can be called again later. The owning list adds or removes the
 * new-badge through AddNewBadge and RemoveNewBadge.
 */
using UnityEngine;

namespace JalneRen
{
    /// <summary>
    /// This class implements the Theme shown in the ThemesList.
    /// </summary>
    public class ThemeView : FSpacer
    {
        private FSprite icon;
        private FSprite _lockBadge;
        public string themeId;
        private ThemeInfo _themeInfo;

        private FSprite _progressBarBottom;
        private FWipeSprite _progressBarTop;

        private NewBadge _newBadge;

        /// <summary>
        /// Stays true when the id has no ThemeInfo, such as the placeholder tiles, because only a
        /// locked ThemeInfo sets it to false.
        /// </summary>
        public bool unlocked = true;

        /// <summary>
        /// Constructor of ThemeView.
        /// </summary>
        /// <param name="themeId">Id of the theme used.</param>
        public ThemeView(string themeId, bool addProgressToLock)
        :base(FSpacerType.Vertical)
        {
            this.themeId = themeId;

            _themeInfo = ThemeData.instance.GetThemeInfo(themeId);

            string iconName = "Themes/Previews/Theme_Preview_" + themeId;
            if (!Futile.atlasManager.DoesContainElementWithName(iconName))
            {
                iconName = "Themes/Previews/Theme_Preview";
            }
            icon = new FSprite(iconName);
            AddChild(icon);

            // With no ThemeInfo the tile is just the icon, with no lock, bar or stored lock state.
            if (_themeInfo != null)
            {
                if (_themeInfo.unlocked == false)
                {
                    // Black at 10% alpha leaves only a faint silhouette of the preview behind the
                    // lock.
                    icon.color = Color.black;
                    icon.alpha = 0.1f;

                    FSpacer lockSpacer = new FSpacer(FSpacerType.Vertical);
                    lockSpacer.spacing = Defines.GUI_SPACING * 0.5f;

                    _lockBadge = new FSprite("Lock");
                    lockSpacer.AddChild(_lockBadge);

                    unlocked = false;

                    // The bar is a background sprite plus a wipe sprite whose visible share is the
                    // unlock progress.
                    if (addProgressToLock)
                    {
                        _progressBarBottom = new FSprite("Progress_Bar_Small");
                        _progressBarBottom.y = -16;
                        lockSpacer.AddStaticChild(_progressBarBottom);

                        _progressBarTop = new FWipeSprite("Progress_Bar_Small_Fill");
                        long currentValue = _themeInfo.GetCurrentValue();
                        _progressBarTop.scale = 0.9f;
                        // Share of the unlock goal reached, e.g. currentValue 30 and unlockValue
                        // 120 give 0.25 of the fill shown.
                        _progressBarTop.wipeLeftAmount = (float)currentValue / (float)_themeInfo.unlockValue;
                        lockSpacer.AddStaticChild(_progressBarTop);
                    }

                    lockSpacer.UpdatePositions();
                    AddStaticChild(lockSpacer);

                    // After layout the fill is given the background bar's exact coordinates so the
                    // two bars overlap.
                    if (_progressBarTop != null && _progressBarBottom != null)
                    {
                        _progressBarTop.x = _progressBarBottom.x;
                        _progressBarTop.y = _progressBarBottom.y;
                    }
                }
            }

            UpdatePositions();

            UpdateColors();
        }

        public ThemeInfo themeInfo
        {
            get
            {
                return _themeInfo;
            }
        }

        public void AddNewBadge()
        {
            _newBadge = new NewBadge();
            // Placed at 40% of the tile's current width and height from its center, e.g. a
            // 100-wide tile puts it at x 40, toward the top right.
            _newBadge.x = width * 0.4f;
            _newBadge.y = height * 0.4f;
            AddChild(_newBadge);
        }

        public void RemoveNewBadge()
        {
            if (_newBadge != null)
            {
                // The tween shrinks the badge to scale 0 in 0.2 s and removes it when done; the
                // field is cleared at once, so a second call does nothing and AddNewBadge can
                // create a fresh badge.
                Go.to(_newBadge, 0.2f, new TweenConfig().floatProp("scale", 0f).removeWhenComplete());
                _newBadge = null;
            }
        }

        /// <summary>
        /// Update the colors of the lock which is used in the themes dialog.
        /// </summary>
        public void UpdateColors()
        {
            if (_lockBadge != null)
            {
                _lockBadge.color = ThemeManager.instance.dialogTextColor;
                if (_progressBarBottom != null)
                {
                    // The bottom bar is only made together with the fill bar, so checking one
                    // covers both; its color lies 25% of the way from the dialog color to the
                    // button color.
                    _progressBarBottom.color = Color.Lerp(ThemeManager.instance.dialogColor, ThemeManager.instance.buttonColor, 0.25f);
                    _progressBarTop.color = ThemeManager.instance.dialogTextColor;
                }
            }

            if (_newBadge != null)
            {
                _newBadge.UpdateColors();
            }
        }
    }
}
