using UnityEngine;

/// <summary>
/// "Fly" true moves the object from its out place to its in place over flyTime, false moves it
/// back; m_IsFlying stays true until it arrives. Places are local positions.
/// </summary>
public class FlyInAndOut : MonoBehaviour
{
	public Vector3 outPosition;
	public Vector3 inPosition;
	public float flyTime = 1.0f;
	public bool m_IsFlying = false;

	Vector3 from;
	Vector3 to;
	float elapsed;

	void Fly(bool flyIn)
	{
		from = flyIn ? outPosition : inPosition;
		to = flyIn ? inPosition : outPosition;
		transform.localPosition = from;
		elapsed = 0;
		m_IsFlying = true;
	}

	void Update()
	{
		if (!m_IsFlying)
			return;
		elapsed += Time.deltaTime;
		if (elapsed >= flyTime)
		{
			transform.localPosition = to;
			m_IsFlying = false;
		}
		else
			transform.localPosition = Vector3x.Sinerp(from, to, elapsed / flyTime);
	}
}
