using UnityEngine;

/// <summary>
/// Floats the object gently up and down around a base position. "UpdateBasePosition" moves the
/// base: to the position given, or with none, to where the object is now, as a planet's mix'em
/// does while it moves the planet.
/// </summary>
public class FloatAroundBase : MonoBehaviour
{
	// In world units: 0.04 is about 3 pixels on screen, so the object stays on its place.
	public float floatHeight = 0.04f;
	public float floatPeriod = 3f;

	Vector3 basePosition;

	void Awake()
	{
		basePosition = transform.position;
	}

	void UpdateBasePosition()
	{
		basePosition = transform.position;
	}

	void UpdateBasePosition(Vector3 position)
	{
		basePosition = position;
	}

	void Update()
	{
		transform.position = basePosition + Vector3.up * (floatHeight * Mathf.Sin(2 * Mathf.PI * Time.time / floatPeriod));
	}
}
