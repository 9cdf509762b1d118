using System;

public static class NMRandom
{
	private static readonly Random _random = new Random();

	// A whole number in [0, max).
	public static int Int(int max)
	{
		return max <= 0 ? 0 : _random.Next(max);
	}

	// A number in [0, max).
	public static float Float(float max)
	{
		return (float)_random.NextDouble() * max;
	}

	// A whole number in [min, max).
	public static int Range(int min, int max)
	{
		return max <= min ? min : _random.Next(min, max);
	}

	public static float Range(float min, float max)
	{
		return min + (float)_random.NextDouble() * (max - min);
	}

	// A number in [-1, 1).
	public static float Neg()
	{
		return (float)_random.NextDouble() * 2f - 1f;
	}

	// -1 or 1, each half of the time.
	public static float PlusMin()
	{
		return _random.Next(2) == 0 ? -1f : 1f;
	}
}
