/*
 * Blends two vectors by running Mathfx's Hermite, Sinerp or Berp on x, y and z separately with the
 * same value. Each axis therefore follows the same easing curve between its own start and end.
 */
using UnityEngine;

/// <summary>
/// Mathfx's eased blends, for each axis of a Vector3.
/// </summary>
public static class Vector3x
{
	public static Vector3 Hermite(Vector3 start, Vector3 end, float value)
	{
		return new Vector3(Mathfx.Hermite(start.x, end.x, value), Mathfx.Hermite(start.y, end.y, value), Mathfx.Hermite(start.z, end.z, value));
	}

	public static Vector3 Sinerp(Vector3 start, Vector3 end, float value)
	{
		return new Vector3(Mathfx.Sinerp(start.x, end.x, value), Mathfx.Sinerp(start.y, end.y, value), Mathfx.Sinerp(start.z, end.z, value));
	}

	public static Vector3 Berp(Vector3 start, Vector3 end, float value)
	{
		return new Vector3(Mathfx.Berp(start.x, end.x, value), Mathfx.Berp(start.y, end.y, value), Mathfx.Berp(start.z, end.z, value));
	}
}
