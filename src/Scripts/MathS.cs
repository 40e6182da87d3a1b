/*
 * Clamped interpolation, a triangular ramp, component rounding and an instantiate wrapper.
 */
using UnityEngine;

public static class MathS
{
	/// t clamped to 0..1
	public static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * Mathf.Clamp01(t);
	}
	
	public static Color ColorLerp(Color a, Color b, float t)
	{
		return Color.Lerp(a, b, Mathf.Clamp01(t));
	}
	
	/// 0 at a, 1 at b, 0 again at c
	public static float MedianLerpFast(float a, float b, float c, float v)
	{
		if (v <= a || v >= c) return 0;
		// Rises then falls linearly: with a=0, b=2 and c=6 it gives 0.5 at v=1 and at v=4, and 0
		// outside 0 to 6.
		return v < b ? (v - a) / (b - a) : (c - v) / (c - b);
	}
}

public static class Vector
{
	public static Vector3 MakeInt(Vector3 v)
	{
		return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
	}
}

public static class RuntimeUtil
{
	public static GameObject InstantiateGameObject(GameObject prefab)
	{
		return (GameObject)Object.Instantiate(prefab);
	}
}
