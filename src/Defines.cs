/*
 * Holds shared tuning values: font sizes, button text offset, GUI spacing, volumes and three
 * durations; the static fields can be changed at run time, while the const ones are fixed.
 */
using UnityEngine;

public class Defines
{
	public const int DELETE_BEFORE_BUILD_NR = 1;

	public static int textFontSizeHeader = 350;
	public static int textFontSize = 250;
	public static int textFontSizeSmall = 200;
	public static int textFontSizeTiny = 120;
	public static int textFontSizeMicro = 80;

	public static int buttonFontSize = 250;
	public static int buttonFontSizeSmall = 200;
	public static Vector2 buttonTextOffset = new Vector2(0f, 0f);

    public static float GUI_SPACING = 5;
    public const float SOUND_VOLUME = 1.0f;
    public const float MUSIC_VOLUME = 1.0f;

    public const float SHIELD_TIME = 20.0f;
    public const float SPLIT_TIME = 15.0f;
    public const float FREEZE_TIME = 12.0f;
}
