using UnityEngine;

/// <summary>
/// Moves its object between named places on "MoveTo" (a MovementData). The places are Transforms
/// set by the scene, known by their names; the object takes a place's position and local scale.
/// Moving is true from MoveTo, through the delay, until the object arrives.
/// </summary>
public class InterpolatedMovement : MonoBehaviour
{
	public Transform[] places;

	MovementData movement;
	Vector3 fromPosition, toPosition, fromScale, toScale;
	float elapsed;

	public bool Moving
	{
		get { return movement != null; }
	}

	void MoveTo(MovementData data)
	{
		Transform from = data.from == null ? transform : Place(data.from);
		Transform to = Place(data.to);
		fromPosition = from.position;
		fromScale = from.localScale;
		toPosition = to.position;
		toScale = to.localScale;
		elapsed = -data.delay;
		movement = data;
	}

	Transform Place(string placeName)
	{
		foreach (Transform place in places)
		{
			if (place.name == placeName)
				return place;
		}
		return null;
	}

	void Update()
	{
		if (movement == null)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < 0)
			return;
		float t = Mathf.Min(elapsed / movement.time, 1);
		if (movement.movePosition)
			transform.position = t < 1 ? Interpolate(fromPosition, toPosition, t) : toPosition;
		if (movement.moveScale)
			transform.localScale = t < 1 ? Interpolate(fromScale, toScale, t) : toScale;
		if (t >= 1)
			movement = null;
	}

	Vector3 Interpolate(Vector3 start, Vector3 end, float t)
	{
		switch (movement.interpolation)
		{
		case InterpolationType.Sinusoidal:
			return Vector3x.Sinerp(start, end, t);
		case InterpolationType.Hermite:
			return Vector3x.Hermite(start, end, t);
		case InterpolationType.Berp:
			return Vector3x.Berp(start, end, t);
		default:
			return Vector3.Lerp(start, end, t);
		}
	}
}
