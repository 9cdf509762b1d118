using System.Collections.Generic;
using UnityEngine;

public class SplitMeshLine
{
	public Vector2 start;
	public Vector2 end;

	public SplitMeshLine(Vector2 start, Vector2 end)
	{
		this.start = start;
		this.end = end;
	}
}

// A triangle that splits into four at its edge midpoints, Strength levels deep.
public class SplitMeshTriangle
{
	public Vector2 p1;
	public Vector2 p2;
	public Vector2 p3;
	public bool hasSpilted;
	public int Strength;

	private List<SplitMeshTriangle> _splits;

	public SplitMeshTriangle(Vector2 p1, Vector2 p2, Vector2 p3)
	{
		this.p1 = p1;
		this.p2 = p2;
		this.p3 = p3;
	}

	public List<SplitMeshTriangle> GetSplits()
	{
		return _splits ?? new List<SplitMeshTriangle>();
	}

	public void ResetForStrength(int strength)
	{
		Clear();
		if (strength <= 0)
		{
			return;
		}
		Split();
		Strength = strength;
		foreach (SplitMeshTriangle t in _splits)
		{
			t.ResetForStrength(strength - 1);
		}
	}

	// Splits while the terrain under the corners is high enough: the highest corner times percent,
	// plus bias, must be above 0; depth limits the levels. Returns whether this triangle split.
	public bool ResetForStrength(Terrain terrain, int depth, int bias, float percent)
	{
		Clear();
		if (depth <= 0)
		{
			return false;
		}
		float height = Mathf.Max(Height(terrain, p1), Mathf.Max(Height(terrain, p2), Height(terrain, p3)));
		if (Mathf.RoundToInt(height * percent) + bias <= 0)
		{
			return false;
		}
		Split();
		int deepest = 0;
		foreach (SplitMeshTriangle t in _splits)
		{
			t.ResetForStrength(terrain, depth - 1, bias, percent);
			deepest = Mathf.Max(deepest, t.Strength);
		}
		Strength = deepest + 1;
		return true;
	}

	private static float Height(Terrain terrain, Vector2 p)
	{
		return Mathf.Abs(terrain.SampleHeight(new Vector3(p.x, 0f, p.y)));
	}

	private void Clear()
	{
		_splits = null;
		hasSpilted = false;
		Strength = 0;
	}

	private void Split()
	{
		Vector2 m12 = (p1 + p2) * 0.5f;
		Vector2 m23 = (p2 + p3) * 0.5f;
		Vector2 m31 = (p3 + p1) * 0.5f;
		_splits = new List<SplitMeshTriangle>
		{
			new SplitMeshTriangle(p1, m12, m31),
			new SplitMeshTriangle(m12, p2, m23),
			new SplitMeshTriangle(m31, m23, p3),
			new SplitMeshTriangle(m12, m23, m31)
		};
		hasSpilted = true;
	}
}

// A point that counts as equal to another within a thousandth, so shared corners merge in sets.
public struct BiasVector2
{
	private const float Grid = 1000f;

	public Vector2 value;

	public BiasVector2(Vector2 value)
	{
		this.value = value;
	}

	public override bool Equals(object obj)
	{
		if (!(obj is BiasVector2))
		{
			return false;
		}
		BiasVector2 other = (BiasVector2)obj;
		return Key(value.x) == Key(other.value.x) && Key(value.y) == Key(other.value.y);
	}

	public override int GetHashCode()
	{
		return Key(value.x).GetHashCode() * 397 ^ Key(value.y).GetHashCode();
	}

	private static long Key(float v)
	{
		return (long)System.Math.Round(v * Grid);
	}
}
