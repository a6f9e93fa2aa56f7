using UnityEngine;

/// <summary>
/// Colour blends.
/// </summary>
public static class Colorx
{
	// Blends start to end along a quarter sine (fast at first, slowing to a stop); value 1 and
	// above gives end.
	public static Color Slerp(Color start, Color end, float value)
	{
		return Color.Lerp(start, end, Mathfx.Sinerp(0.0f, 1.0f, Mathf.Clamp01(value)));
	}
}
