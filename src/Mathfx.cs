using UnityEngine;

/// <summary>
/// Eased blends from start to end as value goes from 0 to 1.
/// </summary>
public static class Mathfx
{
	// Slow at both ends (smoothstep).
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}

	// Fast at first, slowing to a stop (a quarter sine).
	public static float Sinerp(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * 0.5f));
	}

	// Springs past the end, swings back and settles on it at value 1.
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		value = 1.0f - (1.0f - value) * (1.0f - value) * Mathf.Cos(value * Mathf.PI * 2.5f);
		return start + (end - start) * value;
	}
}
