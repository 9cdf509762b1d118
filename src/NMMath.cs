/*
 * Supplies static float helpers: linear interpolation that can pass t through an easing function,
 * a set of easing curves over t in 0..1, angle conversion, plane distances, a hash-based noise,
 * and hex colour parsing and formatting.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class NMMath
{
	internal const float Back = 1.70158f;

	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	/// <summary>
	/// Neither form clamps t, so values outside 0..1 extrapolate: Lerp(0, 10, 1.5) gives 15.
	/// Lerp_clamp_ease clamps before easing instead.
	/// </summary>
	public static float Lerp_ease(float from, float to, float t, Func<float, float> ease)
	{
		return Lerp(from, to, ease(t));
	}

	public static float Lerp_clamp_ease(float from, float to, float t, Func<float, float> ease)
	{
		return Lerp(from, to, ease(Mathf.Clamp01(t)));
	}

	// Moves value toward target by at most step and stops exactly on it.
	public static float Merge(this float value, float target, float step)
	{
		// Merge(5, 6, 2) returns 6 rather than overshooting to 7. A step that is not negative is
		// assumed.
		if (Mathf.Abs(target - value) <= step)
		{
			return target;
		}
		return value < target ? value + step : value - step;
	}

	// A hump: 0 at t = 0, 1 at t = 0.5, back to 0 at t = 1.
	public static float C_curve(float t)
	{
		return Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
	}

	// An S-curve from 0 to 1.
	public static float Sig_curve(float t)
	{
		return (1f - Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI)) * 0.5f;
	}

	public static float EaseInQuad(float t)
	{
		return t * t;
	}

	public static float EaseInSine(float t)
	{
		return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
	}

	public static float EaseOutSine(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 0.5f);
	}

	public static float EaseOutCubic(float t)
	{
		float u = 1f - t;
		return 1f - u * u * u;
	}

	public static float EaseInOutCubic(float t)
	{
		if (t < 0.5f)
		{
			return 4f * t * t * t;
		}
		// u maps the second half from 1 down to 0. At t = 0.5, u = 1 gives 0.5, matching the first
		// half's 4 * 0.125. At t = 0.75, u = 0.5 gives 0.9375.
		float u = -2f * t + 2f;
		return 1f - u * u * u * 0.5f;
	}

	public static float EaseOutBack(float t)
	{
		float u = t - 1f;
		// Starts at 0 (t = 0, u = -1: 1 - 2.70158 + 1.70158) and ends at 1, rising above 1 shortly
		// before the end by an amount that grows with Back.
		return 1f + (Back + 1f) * u * u * u + Back * u * u;
	}

	public static float EaseInOutBack(this float t)
	{
		float c = Back * 1.525f;
		if (t < 0.5f)
		{
			return (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) * 0.5f;
		}
		float u = 2f * t - 2f;
		return (u * u * ((c + 1f) * u + c) + 2f) * 0.5f;
	}

	public static float EaseOutElastic(float t)
	{
		if (t <= 0f || t >= 1f)
		{
			// The ends are returned exactly, since the formula alone gives slightly more than 1 at
			// t = 1, and t outside 0..1 is clamped.
			return Mathf.Clamp01(t);
		}
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
	}

	public static float DegreesToRadians(float degrees)
	{
		return degrees * Mathf.PI / 180f;
	}

	public static float RadiansToDegrees(float radians)
	{
		return radians * 180f / Mathf.PI;
	}

	public static float calcSquaredDistance(float x1, float y1, float x2, float y2)
	{
		float dx = x2 - x1;
		float dy = y2 - y1;
		return dx * dx + dy * dy;
	}

	public static float calcDistance(float x1, float y1, float x2, float y2)
	{
		return Mathf.Sqrt(calcSquaredDistance(x1, y1, x2, y2));
	}

	public static bool PointIsInsideCircle(Vector2 point, float centerX, float centerY, float radius)
	{
		// Comparing squared distances avoids a square root; a point exactly on the rim counts as
		// inside.
		return calcSquaredDistance(point.x, point.y, centerX, centerY) <= radius * radius;
	}

	// The same number always gives the same value in [0, 1).
	public static float noise(int n)
	{
		// The uint arithmetic wraps modulo 2^32 under C#'s default unchecked context. The low 24
		// bits divided by 2^24 give the result.
		uint x = (uint)n * 747796405u + 2891336453u;
		x = ((x >> (int)((x >> 28) + 4u)) ^ x) * 277803737u;
		x = (x >> 22) ^ x;
		return (x & 0xFFFFFF) / 16777216f;
	}

	// "#rrggbb", "rrggbb", or with a trailing alpha byte "rrggbbaa".
	public static Color HexToColor(string hex)
	{
		hex = hex.Trim();
		if (hex.StartsWith("#"))
		{
			hex = hex.Substring(1);
		}
		else if (hex.StartsWith("0x") || hex.StartsWith("0X"))
		{
			hex = hex.Substring(2);
		}
		// uint.Parse with HexNumber accepts no prefix, hence the stripping above. It throws on
		// text that is not hex and on a value beyond 32 bits.
		uint value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		if (hex.Length <= 6)
		{
			// Six digits or fewer get an opaque alpha byte: "ff8000" becomes 0xff8000ff, giving
			// red 1, green 128/255, blue 0 and alpha 1.
			value = (value << 8) | 0xFF;
		}
		return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}

	// Writes prefix + "rrggbb", adding the alpha byte only when the colour is not opaque.
	public static string ColorToHex(Color color, string prefix)
	{
		string hex = prefix + Byte(color.r) + Byte(color.g) + Byte(color.b);
		// An alpha of 0.5 scales to 127.5 and rounds to 128, so "80" is appended.
		return color.a < 1f ? hex + Byte(color.a) : hex;
	}

	private static string Byte(float channel)
	{
		// Clamping keeps every channel to two hex digits, even for colour values outside 0..1.
		return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("x2");
	}
}
