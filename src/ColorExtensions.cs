/*
 * Shifts a color's HSL lightness by amount, capping only the upper end at 1, then converts back.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Color Darken(Color color, float amount)
    {
        RXColorHSL hsl = RXColor.HSLFromColor(color);
        hsl.l += amount;
        hsl.l = Mathf.Min(hsl.l, 1f);
        return RXColor.ColorFromHSL(hsl);
    }
}
