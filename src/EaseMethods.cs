/*
 * Each field maps a progress t from 0 to 1 to an eased value, some inline and some taken from
 * NMMath, and callers pick a curve by field.
 */
using System;
using UnityEngine;

// Ease curves over 0..1 for NMMath.Lerp_ease and the particle emitters. Fixed stays at the start.
public static class EaseMethods
{
	public static readonly Func<float, float> easeMethodFixed = t => 0f;
	public static readonly Func<float, float> easeMethodLinear = t => t;
	public static readonly Func<float, float> easeMethodInSine = NMMath.EaseInSine;
	public static readonly Func<float, float> easeMethodOutSine = NMMath.EaseOutSine;
	public static readonly Func<float, float> easeMethodInCubic = t => t * t * t;
	public static readonly Func<float, float> easeMethodOutCubic = NMMath.EaseOutCubic;
	public static readonly Func<float, float> easeMethodInQuint = t => t * t * t * t * t;
	public static readonly Func<float, float> easeMethodOutQuint = t => 1f - Mathf.Pow(1f - t, 5f);
	/// <summary>
	/// Max(0, …) keeps the square root defined if t goes slightly past 1.
	/// </summary>
	public static readonly Func<float, float> easeMethodInCirc = t => 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
	/// <summary>
	/// At t = 1 this gives (Back + 1) − Back = 1.
	/// </summary>
	public static readonly Func<float, float> easeMethodInBack = t => (NMMath.Back + 1f) * t * t * t - NMMath.Back * t * t;
	public static readonly Func<float, float> easeMethodOutBack = NMMath.EaseOutBack;
	public static readonly Func<float, float> easeMethodInOutBack = NMMath.EaseInOutBack;
	public static readonly Func<float, float> easeMethodOutBounce = OutBounce;

	/// <summary>
	/// Four parabolic pieces, split at 1/2.75, 2/2.75 and 2.5/2.75; t = 0.5 falls in the second:
	/// (0.5 − 1.5/2.75)² × 7.5625 + 0.75 = 0.765625, and t = 1 gives exactly 1.
	/// </summary>
	private static float OutBounce(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d)
		{
			return n * t * t;
		}
		if (t < 2f / d)
		{
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
