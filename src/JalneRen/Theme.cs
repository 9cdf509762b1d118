/*
 * Plain holder for the colors of one color scheme, in public fields that other code fills and
 * reads. The constructor sets none of them, so each field holds Color's default until it is
 * assigned.
 */
using UnityEngine;

namespace JalneRen
{
    public class Theme
    {
        public Theme()
        {
        }

        public Color backgroundColor;
        public Color backgroundBottomColor;
        public Color menuColor;
        public Color dialogColor;
        public Color dialogTextColor;
        public Color bottomBarColor;
        public Color textColor;
        public Color effectsColor;
        public Color unlockEffectColor;
        public Color headerColor;
        public Color buttonColor;
        public Color buttonRetryColor;
        public Color buttonTextColor;
        public Color menuButtonBadgeColor;
        public Color tapToStartColor;
        public Color gameOverHightLightColor;
        public Color shadowColor;
        public Color ballTextColor;
        public Color bulletColor;
        public Color selectionColor;
        public Color progressBackColor;
        public Color progressFillColor;
        public Color newBadgeColor;
        public Color ballColor1;
        public Color ballColor2;
        public Color ballColor3;
        public Color ballColor4;
        public Color ballColor5;
    }
}
