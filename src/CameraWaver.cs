using UnityEngine;

/// <summary>
/// "Waver" shakes the camera for a moment around where it stands, then puts it back where it was.
/// A fly of the camera's FlyInAndOut comes first: while it flies, the shake stops and leaves the
/// camera to it.
/// </summary>
public class CameraWaver : MonoBehaviour
{
	public float waverTime = 0.6f;
	public float waverSize = 0.15f;

	FlyInAndOut fly;
	Vector3 home;
	float timeLeft;

	void Awake()
	{
		fly = GetComponent(typeof(FlyInAndOut)) as FlyInAndOut;
	}

	void Waver()
	{
		// A waver that comes during another keeps the place that the first one started from.
		if (timeLeft <= 0)
			home = transform.localPosition;
		timeLeft = waverTime;
	}

	void LateUpdate()
	{
		if (timeLeft <= 0)
			return;
		timeLeft -= Time.deltaTime;
		if (fly != null && fly.m_IsFlying)
			timeLeft = 0;
		else if (timeLeft <= 0)
			transform.localPosition = home;
		else
		{
			// The shake dies away as the time runs out.
			float size = waverSize * timeLeft / waverTime;
			transform.localPosition = home + new Vector3(Random.Range(-size, size), Random.Range(-size, size), 0);
		}
	}
}
