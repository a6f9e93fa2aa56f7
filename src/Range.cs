using UnityEngine;

/// <summary>
/// Two ends of a span of floats; random draws a value between them.
/// </summary>
[System.Serializable]
public class Range
{
	public float min;
	public float max;

	public Range(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float random
	{
		get { return Random.Range(min, max); }
	}
}
